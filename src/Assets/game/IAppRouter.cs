/*
 * Declares navigation between the app's scenes and dialogs. Methods that return a Future give
 * callers something to wait on, and the rest return nothing. Loading routes take a
 * ProgressHandler, and OpenLoader passes one into the action it is given.
 */
using Assets.game.model.shared.award;
using DraneTro.Async;
using System;

namespace Assets.game
{
    interface IAppRouter
    {
        bool RouteBack(IAppScene scene);

        Future OpenGrab(string title, AwardDef awardDef, bool overlay = true);
        /// <summary>
        /// The result is an AlertButton; both button labels default to null and the mode defaults
        /// to Default.
        /// </summary>
        Future<AlertButton> Alert(string title, string message, bool cancellable, string positive = null, string negative = null, AlertMode alertMode = AlertMode.Default);
        Future ShowQuestCompleted();
        Future ShowQuestNext();
        void OpenAuthors();
        void OpenSettings();
        void OpenStore();
        void OpenLevelInfo(LevelInfoBundle bundle);
        Future OpenPlayground(ProgressHandler progress, GameBundle bundle);
        void OpenGameResult(GameResultBundle bundle);
        Future OpenMainMenu(ProgressHandler progress);
        void OpenRoulette();
        void OpenCollection();
        /// <summary>
        /// The action receives a ProgressHandler and returns its own Future.
        /// </summary>
        Future OpenLoader(Func<ProgressHandler, Future> action);
        void OpenStarterpack();
        Future<int?> OpenRateUs();
        Future OpenWeekBonus();
        Future OpenLevelsMap(ProgressHandler progress);
        void OpenPvpLock();
        void OpenSets();
    }
}
