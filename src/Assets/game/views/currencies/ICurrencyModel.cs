/*
 * One currency display: observable visibility, name and amount, two particle callbacks, and an add
 * click handler.
 */
using DraneTro.Async;
using System;

namespace Assets.game.views.currencies
{
    public interface ICurrencyModel
    {
        IAtom<bool> visible { get; }

        IAtom<string> name { get; }

        IAtom<int> amount { get; }

        Action onParticleDestroyed { get; }
        Action onParticlesStop { get; }

        void OnAddClick();
    }
}
