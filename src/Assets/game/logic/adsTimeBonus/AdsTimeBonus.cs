/*
 * Runs a timed gold bonus that the player may claim once an interval has passed since the last
 * claim. A separate first-time award config applies until the first claim. The last-claim time and
 * the first flag are storage atoms. timeLeft is a derived atom that reads a one-second timer each
 * time it is evaluated, and hasBonus is true when timeLeft reaches zero. Take records the claim,
 * clears the first flag and returns a gold award scaled by the current spin fee.
 */
using System;
using Assets.game.logic.account;
using Assets.game.logic.analytics;
using Assets.game.model.adsTimeBonus;
using Assets.game.model.shared.award;
using DraneTro.Async;
using DraneTro.Storage;
using DraneTro.Unity;

namespace Assets.game.logic.adsTimeBonus {
    public class AdsTimeBonus {
        private readonly AdsTimeBonusDef m_def;
        private readonly IStorage m_storage = Locator.Resolve<IStorage>();
        private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        private readonly IAccount m_account = Locator.Resolve<IAccount>();
        private TimerAtom m_timer;
        private Atom<bool> m_isFirst;
        private Atom<DateTime> m_lastTime;
        
        public AdsTimeBonus(AdsTimeBonusDef def) {
            m_def = def;
            m_timer = new TimerAtom(1.0f);
            m_isFirst = m_storage.BoolValue("dbf", true);
            m_lastTime = m_storage.DateTimeValue("dbl", new DateTime());
            
            // With no saved time, the countdown starts now, so a fresh start waits a full interval
            // unless GrantFirst is called.
            if (!m_storage.HasKey("dbl")) {
                m_lastTime.value = DateTime.Now;
            }

            hasBonus = Atom.Func(() => {
                return timeLeft.value == TimeSpan.Zero;
            });
            
            timeLeft = Atom.Func(() => {
                m_timer.Get();
                var delta = DateTime.Now - m_lastTime.value;
                // The interval comes from the first award until the first claim, then from the
                // default award. Example: a 60-minute interval with 45 minutes since the last
                // claim leaves 15 minutes; at 60 or more minutes it is zero.
                var awardDelta = TimeSpan.FromMinutes(GetAward().intervalMinutes);
                
                if (delta >= awardDelta) {
                    return TimeSpan.Zero;
                }

                return awardDelta - delta;
            });
        }
        
        public IAtom<bool> hasBonus { get; private set; }
        public IAtom<TimeSpan> timeLeft { get; private set; }

        private AdsTimeBonusAwardDef GetAward() {
            return m_isFirst.value ? m_def.firstAward : m_def.defaultAward;
        }
        
        public void GrantFirst() {
            if (!m_isFirst.value) {
                return;
            }
            
            // Moves the last claim to the earliest date so the bonus is available at once. This
            // does nothing after the first claim.
            m_lastTime.value = DateTime.MinValue;
        }

        public Future<AwardDef> Take() {
            return Future.Sync(() => {
                // The award is chosen before the first flag is cleared, so the first claim still
                // pays the first award.
                var award = GetAward();
                
                m_lastTime.value = DateTime.Now;
                
                if (m_isFirst.value) {
                    m_isFirst.value = false;
                }
                
                m_analytics.GrabDailyBonus();
                
                // Gold is the spin fee times awardRoulettePercent, truncated, but at least
                // awardMin. With a fee of 400, 0.25 and a minimum of 50 the award is 100; a fee of
                // 100 gives 25, which is raised to 50.
                var gold = Math.Max(award.awardMin,
                        (int) (m_account.spinGoldFee.value * award.awardRoulettePercent));
                return AwardDef.NewGoldAward(gold);
            });
        }
    }
}
