/*
 * Bonus model: a ready flag, time-left text and a grab handler.
 */
using DraneTro.Async;

namespace Assets.game.views.mainMenu
{
    public interface IMainMenuBonusViewModel
    {
        IAtom<bool> ready { get; }

        IAtom<string> timeLeft { get; }

        void OnGrab();
    }
}
