/*
 * Holds the preloader's progress atom, which the view reads each frame.
 */
namespace Assets.game.views.preloader
{
    using DraneTro.Async;

    public class PreloaderViewModel : IPreloaderViewModel
    {
        public IAtom<int> progress { get; set; }
    }
}
