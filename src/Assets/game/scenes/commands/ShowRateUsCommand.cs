/*
 * Opens the rate-us screen through the given router and reacts to the result. A null rating logs a
 * cancel and reports it to the rate-us logic. Any rating is logged, and a five-star rating also
 * calls OnRateUs and opens the store URL.
 */
using DraneTro.Async;
using DraneTro.Unity;
using UnityEngine;

namespace Assets.game.scenes.commands
{
    class ShowRateUsCommand
    {
        readonly IAppRouter m_router;
        readonly AppSettings m_appSettings = Locator.Resolve<AppSettings>();
        readonly Assets.game.logic.rateUs.RateUs m_rateUs = Locator.Resolve<Assets.game.logic.rateUs.RateUs>();
        readonly Assets.game.logic.analytics.IAnalytics m_analytics = Locator.Resolve<Assets.game.logic.analytics.IAnalytics>();
        
        public ShowRateUsCommand(IAppRouter router)
        {
            m_router = router;
        }

        public Future Execute()
        {
            return Future.Run(() =>
                m_router.OpenRateUs().Then(stars =>
                {
                    // A null rating is handled as a cancel in the else branch.
                    if (stars != null)
                    {
                        m_analytics.RateUsSetRate(stars.Value);

                        // Ratings below five are only logged; they do not call OnRateUs or open
                        // the store.
                        if (stars == 5)
                        {
                            m_rateUs.OnRateUs();
                            Application.OpenURL(m_appSettings.storeUrl);
                        }
                    }
                    else
                    {
                        m_analytics.RateUsCancelled();
                        m_rateUs.OnRateUsCancel();
                    }
                }));
        }
    }
}
