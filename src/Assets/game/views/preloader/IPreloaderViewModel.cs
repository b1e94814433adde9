/*
 * Preloader model with a single observable integer progress.
 */
using DraneTro.Async;

namespace Assets.game.views.preloader
{
    public interface IPreloaderViewModel
    {
        IAtom<int> progress { get; }
    }
}
