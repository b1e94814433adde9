/*
 * Starter pack view model: reactive price text, plus buy and close click handlers.
 */
using DraneTro.Async;

namespace Assets.game.views.starterpack
{
    public interface IStarterpackViewModel
    {
        IAtom<string> price { get; }

        void OnBuyClick();
        void OnCloseClick();
    }
}
