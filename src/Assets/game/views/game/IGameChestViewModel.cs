/*
 * Chest model with an observable title and an unlock click handler.
 */
using DraneTro.Async;

namespace Assets.game.views.game
{
    public interface IGameChestViewModel
    {
        IAtom<string> title { get; }

        void OnUnlockClick();
    }
}
