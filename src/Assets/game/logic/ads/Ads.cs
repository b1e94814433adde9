/*
 * Decides whether each ad placement may fire by combining two checks: the ad service must have an
 * ad of that kind loaded, and every AdsEngine rule registered for that placement must pass. The
 * constructor exposes live game numbers (session counts and times, losses, spin fee, purchases) as
 * named variables that rules can compare. It then builds one rule list per placement key from the
 * AdsDef config. Callers read an Is...Ready property and then call the matching Show method, which
 * checks again, records the use so rules can update their state, and returns the service's show
 * future; the roulette ad also grants gold afterwards.
 */
using System;
using DraneTro.Async;
using DraneTro.Logging;
using DraneTro.Unity;
using DraneTro.Ads;
using Assets.game.commands;
using Assets.game.logic.account;
using Assets.game.logic.stats;
using Assets.game.model.ads;
using Assets.game.model.shared.award;
using DraneTro.Purchasing;

namespace Assets.game.logic.ads {
    public class Ads {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(Ads));

        private readonly IAdsService m_adsService = Locator.Resolve<IAdsService>();
        private readonly IAccount m_account = Locator.Resolve<IAccount>();
        private readonly IStore m_store = Locator.Resolve<IStore>();
        private readonly AdsEngine m_engine = new AdsEngine();
        private readonly Stats m_stats = Locator.Resolve<Stats>();

        /// <summary>
        /// Counts defeats reported through OnGameDefeat in this instance only. It starts at zero
        /// whenever the object is created and feeds the game_losses variable.
        /// </summary>
        private int m_gameLosses = 0;

        public Ads(AdsDef def) {
            // Getters are lambdas, so rules read the current value each time they are checked, not
            // the value at construction. A compare rule naming a variable not registered here
            // throws when it is checked.
            m_engine.RegisterVariable("sessions_count", () => m_stats.sessionsCount);
            m_engine.RegisterVariable("sessions_length_minutes", () => (int) m_stats.totalSessionsTimeSpan.TotalMinutes);
            m_engine.RegisterVariable("current_session_seconds", () => (int) m_stats.currentSessionTimeSpan.TotalSeconds);
            m_engine.RegisterVariable("game_losses", () => m_gameLosses);
            m_engine.RegisterVariable("roulette_gold_fee", () => m_account.spinGoldFee.value);
            m_engine.RegisterVariable("bought_items", () =>  m_store.purchasesCount);
            
            // Every key used by the properties and Show methods below must be registered here,
            // because CheckActions throws for unknown keys. A placement whose config lists no
            // actions always passes its rules, and registering the same key twice throws.
            m_engine.RegisterActions(ACTIONS.REWARDED.GAME, def.gameRewarded);
            m_engine.RegisterActions(ACTIONS.REWARDED.GAME_RELIVE, def.gameReliveRewarded);
            m_engine.RegisterActions(ACTIONS.REWARDED.GAME_CLEANING, def.gameCleaningRewarded);
            m_engine.RegisterActions(ACTIONS.REWARDED.ROULETTE, def.rouletteRewarded);
            m_engine.RegisterActions(ACTIONS.INTERSTITIAL.GAME, def.gameInterstitial);
            m_engine.RegisterActions(ACTIONS.BANNER, def.banner);
            m_engine.RegisterActions(ACTIONS.REWARDED.COLLECTION, def.collectionRewarded);
            m_engine.RegisterActions(ACTIONS.REWARDED.DAILYBONUS, def.dailybonusRewarded);
            // No ad is shown for this key. Its rules only decide, in OnGameStarted, whether to
            // preload an interstitial.
            m_engine.RegisterActions(ACTIONS.__CACHE__.INTERSTITIAL, def.cacheInterstitial);
        }

        /// <summary>
        /// Placement keys shared by registration and lookup; the string values are the keys the
        /// engine stores.
        /// </summary>
        private static class ACTIONS {
            public static class INTERSTITIAL {
                public const string GAME = "game_interstitial";
            }

            public static class REWARDED {
                public const string GAME = "game_rewarded";
                public const string GAME_RELIVE = "game_relive_rewarded";
                public const string GAME_CLEANING = "game_cleaning_rewarded";
                public const string ROULETTE = "roulette_rewarded";
                public const string COLLECTION = "collection_rewarded";
                public const string DAILYBONUS = "dailybonus_rewarded";
            }

            public static class __CACHE__ {
                public const string INTERSTITIAL = "__cache__interstitial";
            }

            public const string BANNER = "banner";
        }
        
        /// <summary>
        /// The service check comes first and short-circuits, so the engine rules and their
        /// lock-reason logging run only when a rewarded ad is loaded.
        /// </summary>
        public bool IsGameRewardedReady {
            get {
                return m_adsService.isRewardedAdAvailable && m_engine.CheckActions(ACTIONS.REWARDED.GAME);
            }
        }
        
        public bool IsGameReliveRewardedReady {
            get {
                return m_adsService.isRewardedAdAvailable && m_engine.CheckActions(ACTIONS.REWARDED.GAME_RELIVE);
            }
        }
        
        public bool IsGameCleaningRewardedReady {
            get {
                return m_adsService.isRewardedAdAvailable && m_engine.CheckActions(ACTIONS.REWARDED.GAME_CLEANING);
            }
        }

        public bool IsRouletteRewardedReady {
            get {
                return m_adsService.isRewardedAdAvailable && m_engine.CheckActions(ACTIONS.REWARDED.ROULETTE);
            }
        }

        public bool IsGameInterstitialReady {
            get {
                return m_adsService.isInterstitialAdAvailable && m_engine.CheckActions(ACTIONS.INTERSTITIAL.GAME);
            }
        }

        public bool IsCollectionRewardedReady {
            get {
                return m_adsService.isRewardedAdAvailable && m_engine.CheckActions(ACTIONS.REWARDED.COLLECTION);
            }
        }

        public bool IsAdsTimeBonusRewardedReady {
            get {
                return m_adsService.isRewardedAdAvailable && m_engine.CheckActions(ACTIONS.REWARDED.DAILYBONUS);
            }
        }
        
        /// <summary>
        /// Reports only the service state; no placement rules apply.
        /// </summary>
        public bool IsRewardedAdLoading {
            get {
                return m_adsService.isRewardedAdLoading;
            }
        }
        
        /// <summary>
        /// The reward is 10% of the current spin gold fee, truncated, but at least 20. A fee of 500
        /// gives 50, while a fee of 150 gives 15, which is raised to 20.
        /// </summary>
        public int GetNextGameRewardedAdsReward() {
            return Math.Max(20, (int) (m_account.spinGoldFee.value * 0.1f));
        }

        public void OnGameStarted() {
            // Preloading depends only on the cache rules, not on whether an interstitial is
            // already loaded.
            if (m_engine.CheckActions(ACTIONS.__CACHE__.INTERSTITIAL)) {
                m_adsService.CacheInterstitial();
            }
        }

        public void OnGameDefeat() {
            // Raises game_losses. Compare rules with afterUse set to restart then measure losses
            // since their last use or view.
            ++m_gameLosses;
        }
        
        public void ForceHideBanner() {
            m_adsService.HideBanner(true);
        }
        
        public void CheckBanner() {
            // The banner is shown only when ads are not disabled and the banner rules pass. If the
            // rules pass but no banner is loaded, neither show nor hide is called.
            if (!m_account.adsDisabled.value && m_engine.CheckActions(ACTIONS.BANNER)) {
                if (m_adsService.isBannerAdAvailable) {
                    m_adsService.ShowBanner();
                }
            } else {
                m_adsService.HideBanner(false);
            }
        }

        /// <summary>
        /// Records a view without showing an ad, so compare rules with restart re-base here too;
        /// interval and roulette-fee rules ignore views.
        /// </summary>
        public void ViewGameRewared() {
            m_engine.ViewActions(ACTIONS.REWARDED.GAME);
        }

        public Future ShowGameInterstitial() {
            return Future.Run(() => {
                if (!IsGameInterstitialReady) {
                    throw new InvalidOperationException("!IsGameInterstitialReady");
                }

                m_log.Debug("ShowGameInterstitialAd");
                // Use is recorded before the ad is shown, so rule state such as interval
                // timestamps advances even if showing the ad then fails.
                m_engine.UseActions(ACTIONS.INTERSTITIAL.GAME);

                return m_adsService.ShowInterstitialAd();
            });
        }

        public Future ShowCollectionRewarded() {
            return Future.Run(() => {
                if (!IsCollectionRewardedReady) {
                    throw new InvalidOperationException("!IsCollectionRewardedReady");
                }

                m_log.Debug("ShowCollectionRewarded");
                m_engine.UseActions(ACTIONS.REWARDED.COLLECTION);

                return m_adsService.ShowRewardedAd();
            });
        }
        
        public Future ShowAdsTimeBonusRewarded () {
            return Future.Run(() => {
                if (!IsAdsTimeBonusRewardedReady) {
                    throw new InvalidOperationException("!IsDailyBonusRewarded");
                }

                m_log.Debug("ShowDailyBonusRewarded");
                m_engine.UseActions(ACTIONS.REWARDED.DAILYBONUS);

                return m_adsService.ShowRewardedAd();
            });
        }

        public Future ShowGameRewarded() {
            return Future.Run(() => {
                if (!IsGameRewardedReady) {
                    throw new InvalidOperationException("!IsGameRewardedReady");
                }

                m_log.Debug("ShowGameRewarded");
                m_engine.UseActions(ACTIONS.REWARDED.GAME);

                return m_adsService.ShowRewardedAd();
            });
        }
        
        public Future ShowGameReliveRewarded() {
            return Future.Run(() => {
                if (!IsGameReliveRewardedReady) {
                    throw new InvalidOperationException("!IsGameReliveRewardedReady");
                }

                m_log.Debug("ShowGameReliveRewarded");
                m_engine.UseActions(ACTIONS.REWARDED.GAME_RELIVE);

                return m_adsService.ShowRewardedAd();
            });
        }
        
        public Future ShowGameCleaningRewarded() {
            return Future.Run(() => {
                if (!IsGameCleaningRewardedReady) {
                    throw new InvalidOperationException("!IsGameCleaningRewardedReady");
                }

                m_log.Debug("ShowGameCleaningRewarded");
                m_engine.UseActions(ACTIONS.REWARDED.GAME_CLEANING);

                return m_adsService.ShowRewardedAd();
            });
        }

        /// <summary>
        /// Unlike the other Show methods, this one follows the rewarded ad with a gold grant.
        /// </summary>
        public Future ShowRouletteRewarded() {
            return Future.Run(() => {
                if (!IsRouletteRewardedReady) {
                    throw new InvalidOperationException("!IsRouletteRewardedReady");
                }

                m_log.Debug("ShowRouletteRewarded");
                m_engine.UseActions(ACTIONS.REWARDED.ROULETTE);

                // The chain shows the ad first and grants gold only afterwards, so the shortfall
                // is computed from the balance at that later moment.
                return Future.Value().Then(() => {
                    return m_adsService.ShowRewardedAd();
                }).Then(() => {
                    // Grants exactly the shortfall needed for one spin. With a fee of 300 and 120
                    // gold the award is 180; if gold already covers the fee, the award is 0.
                    var addGold = Math.Max(0, m_account.spinGoldFee.value - m_account.gold.value);
                    return new GrantAwardCommand(AwardDef.NewGoldAward(addGold)).Execute();
                });
            });
        }
    }
}
