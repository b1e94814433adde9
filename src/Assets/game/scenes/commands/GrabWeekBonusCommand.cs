/*
 * Handles GrabWeekBonusCommand. It checks that the week bonus is ready, reads the current day's
 * award and advances to the next bonus. It then grants the award, logs the day to analytics and
 * opens the grab screen. The handler also supplies a typed wrapper for command dispatch.
 */
using System;
using DraneTro.Async;
using DraneTro.Localization;
using DraneTro.Unity;
using Assets.game.commands;
using Assets.game.logic.analytics;
using Assets.game.logic.weekBonus;

namespace Assets.game.scenes.commands
{
    public class GrabWeekBonusCommand: ICommand { }

    [CommandHandler(typeof(GrabWeekBonusCommand))]
    public class GrabWeekBonusCommandHandler: ICommandHandler<GrabWeekBonusCommand>, IHasWrapper
    {
        readonly WeekBonus m_weekBonus = Locator.Resolve<WeekBonus>();
        readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        readonly IAppRouter m_router = Locator.Resolve<IAppRouter>();

        public object CreateWrapper() { return new HandlerWrapper<GrabWeekBonusCommandHandler, GrabWeekBonusCommand>(this); }

        public Future Execute(GrabWeekBonusCommand command)
        {
            return Future.Run(() =>
                {
                    // Throws with the remaining time in the message when the bonus is not ready
                    // yet.
                    if (!m_weekBonus.canGetNextBonus.value)
                        throw new InvalidOperationException("WeekBonus not ready: left " + m_weekBonus.timeToNextBonus.value);
                    // The day is read before ActivateNextBonus, so both the award and the
                    // analytics use the day being claimed rather than the next one.
                    var lastDay = m_weekBonus.currentDay.value;
                    var award = m_weekBonus.GetAwardByDay(lastDay);
                    // Bonus state advances before the grant runs, and nothing here undoes it if a
                    // later step fails.
                    m_weekBonus.ActivateNextBonus();
                    return
                        Future.Value()
                            .Then(() => new GrantAwardCommand(award).Execute())
                            .Then(() => m_analytics.GrabWeekBonus(lastDay))
                            .Then(() =>
                                {
                                    var title = Localization.Localize("DAILYBONUS_REWARD_TITLE");
                                    return m_router.OpenGrab(title, award, true);
                                });
                });
        }
    }
}
