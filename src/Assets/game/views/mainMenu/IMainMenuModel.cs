/*
 * Main menu model: a bonus sub-model, the best score, quest title, text, number, progress and
 * close flag, the starterpack countdown and active flag, and click handlers for play, leaderboard,
 * VK, PvP, quest skip and starterpack.
 */
using DraneTro.Async;

namespace Assets.game.views.mainMenu
{
    public interface IMainMenuModel
    {
        IMainMenuBonusViewModel bonus { get; }

        IAtom<int> bestScore { get; }

        IAtom<string> questTitle { get; }

        IAtom<string> questText { get; }

        IAtom<string> questNumber { get; }

        IAtom<float> questProgress { get; }

        IAtom<bool> questCanClose { get; }

        IAtom<string> starterpackTimeLeft { get; }

        IAtom<bool> starterpackActive { get; }

        void OnPlayClick();

        void OnLeaderBoardClick();

        void OnVkClick();

        void OnPvpClick();

        void OnSkipQuestClick();

        void OnStarterpackClick();
    }
}
