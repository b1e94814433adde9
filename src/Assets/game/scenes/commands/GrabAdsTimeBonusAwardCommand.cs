/*
 * Grants the ads time bonus. If a bonus is already available it is taken directly; otherwise the
 * player confirms, a rewarded ad is shown and logged, and then the bonus is taken. The award is
 * granted and shown on the grab screen, and the chain resolves with no value. When no rewarded ad
 * is ready, an alert is shown instead, and its text depends on whether an ad is loading.
 */
using System;
using Assets.game.commands;
using DraneTro.Async;
using DraneTro.Localization;
using DraneTro.Unity;

namespace Assets.game.scenes.commands
{
    class GrabAdsTimeBonusAwardCommand
    {
        /// <summary>
        /// Private marker that routes the no-ad case to the Catch handler below.
        /// </summary>
        class NoAdsAvailableException : Exception { }

        readonly Assets.game.logic.analytics.IAnalytics m_analytics = Locator.Resolve<Assets.game.logic.analytics.IAnalytics>();
        readonly Assets.game.logic.adsTimeBonus.AdsTimeBonus m_dailyBonus = Locator.Resolve<Assets.game.logic.adsTimeBonus.AdsTimeBonus>();
        readonly Assets.game.logic.ads.Ads m_ads = Locator.Resolve<Assets.game.logic.ads.Ads>();
        readonly IAppRouter m_router = Locator.Resolve<IAppRouter>();

        public Future Execute()
        {
            return Future.Value()
                .Then(() =>
                {
                    // An available bonus skips both the confirmation and the ad.
                    if (m_dailyBonus.hasBonus.value)
                        return Future.Value();
                    else
                    {
                        return Future.Value()
                            .Then(() => ConfirmAlert())
                            .Then(() =>
                            {
                                // The check runs after the confirmation, so the player is asked
                                // first; throwing here skips Take, the grant and the grab screen.
                                if (!m_ads.IsAdsTimeBonusRewardedReady)
                                    throw new NoAdsAvailableException();
                                else
                                    return m_ads.ShowAdsTimeBonusRewarded();
                            })
                            .Then(() => m_analytics.WatchDailyBonusRewardedAd());
                    }
                })
                .Then(() => m_dailyBonus.Take())
                .Then(award =>
                    new GrantAwardCommand(award).Execute()
                        .Then(() => Future.Value(award)))
                .Then(award =>
                    {
                        var title = Localization.Localize("YOUR_AWARD");
                        return m_router.OpenGrab(title, award, true)
                            .Then(() => Future.Value(award));
                    })
                .Then(() => Future.Value())
                .Catch<NoAdsAvailableException>(ex =>
                {
                    var title = Localization.Localize("NO_ADS_AVAILABLE_TITLE");
                    var desc = m_ads.IsRewardedAdLoading
                            ? Localization.Localize("NO_ADS_AVAILABLE_FAST_DESC")
                            : Localization.Localize("NO_ADS_AVAILABLE_DESC");
                    var button = Localization.Localize("NO_ADS_AVAILABLE_OK");
                    return m_router.Alert(title, desc, true, button);
                });
        }

        /// <summary>
        /// Resolves only when the positive button is pressed; any other button fails the future
        /// with OperationCanceledException, which stops the chain before the ad.
        /// </summary>
        Future ConfirmAlert()
        {
            var title = Localization.Localize("ADSTIMEBONUS_SKIP_POPUP_TITLE");
            var desc = Localization.Localize("ADSTIMEBONUS_SKIP_POPUP_MESSAGE");
            var accept = Localization.Localize("ADSTIMEBONUS_SKIP_POPUP_OK");
            var decline = Localization.Localize("ADSTIMEBONUS_SKIP_POPUP_NO");
            return m_router.Alert(title, desc, true, accept, decline)
                .Then(button =>
                {
                    switch (button)
                    {
                        case AlertButton.Positive:  return Future.Value();
                        default:                    return Future.Error(new OperationCanceledException());
                    }
                });
        }
    }
}
