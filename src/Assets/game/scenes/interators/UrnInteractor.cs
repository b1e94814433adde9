/*
 * Exposes whether the game-cleaning rewarded ad is ready, and shows that ad, recording the
 * analytics event only after the ad's future completes.
 */
using DraneTro.Async;
using DraneTro.Unity;
using Assets.game.model.shared.award;
using Assets.game.logic.roulette;
using Assets.game.logic.account;
using Assets.game.logic.analytics;
using Assets.game.logic.ads;

namespace Assets.game.scenes.interators
{
    internal class UrnInteractor
    {
        private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        private readonly Ads m_ads = Locator.Resolve<Ads>();

        public bool canClean
        {
            get
            {
                return m_ads.IsGameCleaningRewardedReady;
            }
        }

        public Future Clean() {
            return m_ads.ShowGameCleaningRewarded().Then(() => {
                m_analytics.WatchGameCleaningRewardedAd();
            });
        }
    }
}
