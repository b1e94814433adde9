/*
 * Each test boots the game with GameDriver and plays it through pressed buttons, simulated waits
 * and services resolved from the game. Results are checked on screen, in analytics calls, in live
 * banners and in storage. Tests that span sessions boot once per session on one save folder and
 * pass that folder on through Isolated.Call, so a later boot reads what the earlier one left
 * there.
 */
using System.Linq;
using Assets.game.logic.account;
using Assets.game.logic.ads;
using DraneTro.Ads;
using DraneTro.Storage;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Ads through AdMobAdsService on the GoogleMobileAds stand-in, and the rules of ads.json.
    /// </summary>
    public class AdsTests
    {
        /// <summary>
        /// Two sessions run on one save folder. The first passes first = true and must see the ads
        /// notice; the second passes false and must not. The folder is deleted only after both have
        /// run.
        /// </summary>
        [Fact]
        public void TheStartShowsTheAdsNoticeOnceThenAnInterstitialAndTheBannerFromTheSecondSession()
        {
            // When Isolated.Enter answers true, this call returns at once and the body below is
            // skipped; every test in this class opens with the same guard.
            if (Isolated.Enter(this)) return;
            var dir = MenuDriver.NewSaveDir();
            Isolated.Call(this, nameof(Start), dir, true);
            Isolated.Call(this, nameof(Start), dir, false);
            System.IO.Directory.Delete(dir, true);
        }

        void Start(string dir, bool first)
        {
            var game = GameDriver.Boot(dir, toMainMenu: false); // not disposed: that would delete the save folder
            game.host.Press("playButton");
            game.Wait(1f);
            // The notice box is expected in the first session only.
            Assert.Equal(first, game.Shows("== AlertBox_ads"));
            game.host.Press("positioveButton");
            // The wait allows up to 30 seconds of run time, and on failure the current screen is
            // the assert message.
            Assert.True(EngineRunner.RunUntil(() => game.Shows("== weekbonus"), 30f), game.screen);
            // The interstitial shown during startup is checked through the Startup analytics
            // event, whose step.show_inter_ads parameter must read "viewed".
            Assert.Contains(DevToDev.Analytics.standInCalls, c => c.argument == "Startup" &&
                c.parameters.TryGetValue("step.show_inter_ads", out var how) && (string)how == "viewed");
            // banner rule: from the second session on, unless ads are disabled
            Assert.Equal(!first, BannerView.standInLive.Any(b => b.isShown));
            // Only the first session quits, so the second boot counts as the second session and
            // its banner must be live.
            if (first)
            {
                Application.Quit(); // saves the session count
            }
            else
            {
                // Once ads are disabled on the account, CheckBanner applies the banner rule again,
                // and no live banner may stay shown.
                game.Resolve<IAccount>().DisableAds();
                game.Resolve<Ads>().CheckBanner();
                Assert.False(BannerView.standInLive.Any(b => b.isShown));
            }
        }

        [Fact]
        public void ASpentInterstitialIsLoadedAgain()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.Boot())
            {
                var service = game.Resolve<IAdsService>();
                // The start showed the one it cached: caching again loads a new one.
                Assert.False(service.isInterstitialAdAvailable);
                ServerTests.Await(service.CacheInterstitial());
                Assert.True(service.isInterstitialAdAvailable);
                // With auto caching on, the next one loads once this one closes.
                service.interstitialAutoCaching = true;
                ServerTests.Await(service.ShowInterstitialAd());
                Assert.True(EngineRunner.RunUntil(() => service.isInterstitialAdAvailable, 5f));
            }
        }

        [Fact]
        public void ARewardedAdPaysItsReward()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.Boot())
            {
                var account = game.Resolve<IAccount>();
                var ads = game.Resolve<Ads>();
                Assert.False(ads.IsRouletteRewardedReady); // enough gold for a spin
                // The decrement is gold minus half the fee, which leaves half a spin fee: with 200
                // gold and a fee of 100, it takes 150 and leaves 50. Only then is the roulette
                // rewarded ad ready.
                account.DecrementGold(account.gold.value - account.spinGoldFee.value / 2);
                Assert.True(ads.IsRouletteRewardedReady);
                ServerTests.Await(ads.ShowRouletteRewarded());
                // After the ad, the balance must be exactly one spin fee, which is 100 in that
                // example.
                Assert.Equal(account.spinGoldFee.value, account.gold.value);
            }
        }

        /// <summary>
        /// Five daily bonus ads fill the hourly limit, a failed load is retried after a minute, and
        /// the next session still finds the limit reached.
        /// </summary>
        [Fact]
        public void RewardedAdsKeepToTheirIntervalAcrossSessionsAndAFailedLoadIsRetriedAMinuteLater()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.Boot())
            {
                var ads = game.Resolve<Ads>();
                var service = game.Resolve<IAdsService>();
                // dailybonus_rewarded: 5 an hour, the times kept in the storage
                for (int i = 0; i < 5; i++)
                {
                    // Each show spends the loaded rewarded ad, so every round waits up to 5
                    // seconds for the next one before showing it.
                    Assert.True(EngineRunner.RunUntil(() => ads.IsAdsTimeBonusRewardedReady, 5f));
                    ServerTests.Await(ads.ShowAdsTimeBonusRewarded());
                }
                Assert.True(EngineRunner.RunUntil(() => service.isRewardedAdAvailable, 5f));
                Assert.False(ads.IsAdsTimeBonusRewardedReady);
                // Storage keeps one '|'-separated entry per show under "ads.daily", so there are
                // five after five shows.
                Assert.Equal(5, game.Resolve<IStorage>().GetString("ads.daily", "").Split('|').Length);

                // With no fill the rewarded load fails, and a second later the service must have
                // stopped loading.
                MobileAds.standInNoFill = true;
                ServerTests.Await(ads.ShowCollectionRewarded());
                game.Wait(1f);
                Assert.False(service.isRewardedAdLoading);
                MobileAds.standInNoFill = false;
                // Fill is back, yet 59 seconds after the failure nothing has loaded; at 61 seconds
                // the retry has brought an ad.
                game.Wait(58f);
                Assert.False(service.isRewardedAdAvailable);
                game.Wait(2f);
                Assert.True(service.isRewardedAdAvailable);
                // Storage is saved so that the next session on game.saveDir reads the five show
                // times.
                game.Resolve<IStorage>().Save();
                Isolated.Call(this, nameof(IntervalKeptInTheNextSession), game.saveDir);
            }
        }

        /// <summary>
        /// This boots on the same folder without going to the menu and waits up to 30 seconds for
        /// the currency bar and a loaded rewarded ad. After that, only the interval can keep the
        /// daily bonus ad from being ready.
        /// </summary>
        void IntervalKeptInTheNextSession(string dir)
        {
            using (var game = GameDriver.Boot(dir, toMainMenu: false))
            {
                Assert.True(EngineRunner.RunUntil(() => game.Shows("== Currencies") && game.Resolve<IAdsService>().isRewardedAdAvailable, 30f));
                Assert.False(game.Resolve<Ads>().IsAdsTimeBonusRewardedReady);
            }
        }
    }
}
