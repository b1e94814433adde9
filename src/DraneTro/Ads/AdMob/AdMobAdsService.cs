using System;
using UnityEngine;
using GoogleMobileAds.Api;
using DraneTro.Unity;
using Timer = DraneTro.Async.Timer;
using Future = DraneTro.Async.Future;
using Completer = DraneTro.Async.Completer;
using DraneTro.Logging;

namespace DraneTro.Ads.AdMob
{
    public sealed class AdMobAdsService : IAdsService
    {
        static readonly ILog m_log = LogManager.GetLogger(typeof(AdMobAdsService));

        const int REWARDED_RELOAD_AFTER_FAIL_DELAY_SEC = 60;
        const int INTERSTITIAL_RELOAD_AFTER_FAIL_DELAY_SEC = 60;

        readonly string m_appId;
        readonly AdMobAdUnitIDs m_adUnitIDs;
        readonly bool m_testMode;

        bool m_isInitialized;

        BannerView m_bannerView;
        InterstitialAd m_interstitialAd;
        RewardBasedVideoAd m_rewardedAd;

        Completer m_interstitialCompleter;
        Completer m_rewardedCompleter;
        Completer m_interstitialCacheCompleter;

        public AdMobAdsService(string appId, AdMobAdUnitIDs adUnitIDs, bool testMode)
        {
            m_appId     = appId;
            m_adUnitIDs = adUnitIDs;
            m_testMode  = testMode;
        }

        #region IAdsService
        public bool interstitialAutoCaching { get; set; }
        public bool isInterstitialAdAvailable
        {
            get
            {
                return isInitialized
                    && m_interstitialAd != null
                    && m_interstitialAd.IsLoaded();
            }
        }
        public bool isRewardedAdAvailable
        {
            get
            {
                return isInitialized
                    && m_rewardedAd != null
                 && m_rewardedAd.IsLoaded();
            }
        }
        public bool isRewardedAdLoading
        {
            get
            {
                return isInitialized 
                    && m_rewardedAd != null;
            }
        }
        public bool isBannerAdAvailable
        {
            get
            {
                return isInitialized;
            }
        }
        public bool isBannerShown
        {
            get
            {
                return isInitialized 
                    && m_bannerView != null;
            }
        }
        public bool isInitialized
        {
            get
            {
                return m_isInitialized;
            }
        }
        
        public Future Initialize()
        {
            return Future.Run(() => {
                if (isInitialized)
                {
                    return;
                }

                m_isInitialized = true;

                m_log.DebugFormat("Initialize: testMode = {0}", m_testMode);

                MobileAds.Initialize(m_appId);

                LoadRewarded();

                if (interstitialAutoCaching)
                {
                    LoadInterstitial();
                }
            });
        }
        public void HideBanner(bool destroy)
        {
            if (!isInitialized)
            {
                return;
            }

            m_log.Debug("HideBanner");

            if (destroy)
            {
                DestroyBanner();
            }
            else if (m_bannerView != null)
            {
                m_bannerView.Hide();
            }
        }
        public void ShowBanner()
        {
            if (!isBannerAdAvailable)
            {
                throw new AdsInvalidOperationException("Banner ad not available");
            }

            LoadBanner();

            m_log.Debug("ShowBanner");

            m_bannerView.Show();
        }
        
        void CancelAllAds(string sender)
        {
            if (m_interstitialCompleter != null)
            {
                string msg = string.Format("Interstitial ad cancelled by {0} ads", sender);
                m_interstitialCompleter.CompleteException(new AdsCancelledExcepttion(msg));
                m_interstitialCompleter = null;
            }

            if (m_rewardedCompleter != null)
            {
                string msg = string.Format("Rewarded ad cancelled by {0} ads", sender);
                m_rewardedCompleter.CompleteException(new AdsCancelledExcepttion(msg));
                m_rewardedCompleter = null;
            }
        }

        public Future ShowInterstitialAd()
        {
            return Future.Run(() => {
                if (!isInterstitialAdAvailable)
                {
                    throw new AdsInvalidOperationException("Interstitial ad not available");
                }

                CancelAllAds("Interstitial");

                m_log.Debug("ShowInterstitialAd");

                m_interstitialCompleter = new Completer();
                
                m_interstitialAd.Show();

                return m_interstitialCompleter.future;
            });
        }
        public Future ShowRewardedAd()
        {
            return Future.Run(() => {
                if (!isRewardedAdAvailable)
                {
                    throw new AdsInvalidOperationException("Rewarded ad not available");
                }

                CancelAllAds("Rewarded");

                m_log.Debug("ShowRewardedAd");

                m_rewardedCompleter = new Completer();
                
                m_rewardedAd.Show();

                return m_rewardedCompleter.future;
            });
        }
        public Future CacheInterstitial()
        {
            return Future.Run(() => {
                if (!isInitialized)
                {
                    throw new AdsInvalidOperationException("AdsService not initialized");
                }

                m_log.Debug("CacheInterstitial");

                if (isInterstitialAdAvailable)
                {
                    return Future.Value();
                }

                if (m_interstitialCacheCompleter != null)
                {
                    throw new AdsInvalidOperationException("Interstitial already caching");
                }

                m_interstitialCacheCompleter = new Completer();

                LoadInterstitial();

                return m_interstitialCacheCompleter.future;
            });
        }
        #endregion

        #region BANNER
        void LoadBanner()
        {
            if (m_bannerView != null)
            {
                return;
            }

            m_log.Debug("LoadBanner");

            string id = GetPlatformDependant(m_adUnitIDs.banner, 
                                             "ca-app-pub-3940256099942544/6300978111",
                                             "ca-app-pub-3940256099942544/2934735716");
            
            m_bannerView = new BannerView(id, AdSize.SmartBanner, AdPosition.Top);
            
            m_bannerView.OnAdLoaded += OnBannerLoaded;
            m_bannerView.OnAdFailedToLoad += OnBannerFailedToLoad;
            m_bannerView.OnAdOpening += OnBannerOpening;
            m_bannerView.OnAdClosed += OnBannerViewClosed;
            m_bannerView.OnAdLeavingApplication += OnBannerViewLeavingApplication;

            AdRequest request = new AdRequest.Builder().Build();

            m_bannerView.LoadAd(request);
        }
        void DestroyBanner()
        {
            if (m_bannerView == null)
            {
                return;
            }

            m_log.Debug("DestroyBanner");

            m_bannerView.OnAdLoaded -= OnBannerLoaded;
            m_bannerView.OnAdFailedToLoad -= OnBannerFailedToLoad;
            m_bannerView.OnAdOpening -= OnBannerOpening;
            m_bannerView.OnAdClosed -= OnBannerViewClosed;
            m_bannerView.OnAdLeavingApplication -= OnBannerViewLeavingApplication;

            m_bannerView.Destroy();
            m_bannerView = null;
        }
        #endregion

        #region INTERSTITIAL
        void LoadInterstitial()
        {
            DestroyInterstitial();

            m_log.Debug("LoadInterstitial");

            string id = GetPlatformDependant(m_adUnitIDs.interstitial, 
                                             "ca-app-pub-3940256099942544/1033173712", 
                                             "ca-app-pub-3940256099942544/4411468910");
            
            m_interstitialAd = new InterstitialAd(id);
            
            m_interstitialAd.OnAdLeavingApplication += OnInterstitialLeavingApplication;
            m_interstitialAd.OnAdFailedToLoad       += OnInterstitialFailedToLoad;
            m_interstitialAd.OnAdOpening            += OnInterstitialOpening;
            m_interstitialAd.OnAdClosed             += OnInterstitialClosed;
            m_interstitialAd.OnAdLoaded             += OnInterstitialAdLoaded;

            AdRequest request = new AdRequest.Builder().Build();

            m_interstitialAd.LoadAd(request);
        }
        void DestroyInterstitial()
        {
            if (m_interstitialAd == null)
            {
                return;
            }

            m_log.Debug("DestroyInterstitial");

            m_interstitialAd.OnAdLeavingApplication -= OnInterstitialLeavingApplication;
            m_interstitialAd.OnAdFailedToLoad       -= OnInterstitialFailedToLoad;
            m_interstitialAd.OnAdOpening            -= OnInterstitialOpening;
            m_interstitialAd.OnAdClosed             -= OnInterstitialClosed;
            m_interstitialAd.OnAdLoaded             -= OnInterstitialAdLoaded;

            m_interstitialAd.Destroy();
            m_interstitialAd = null;
        }
        #endregion

        #region REWARDED
        void LoadRewarded()
        {
            if (m_rewardedAd == null)
            {
                m_rewardedAd = RewardBasedVideoAd.Instance;

                m_rewardedAd.OnAdLoaded += HandleRewardBasedVideoLoaded;
                m_rewardedAd.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
                m_rewardedAd.OnAdOpening += HandleRewardBasedVideoOpened;
                m_rewardedAd.OnAdStarted += HandleRewardBasedVideoStarted;
                m_rewardedAd.OnAdRewarded += HandleRewardBasedVideoRewarded;
                m_rewardedAd.OnAdClosed += HandleRewardBasedVideoClosed;
                m_rewardedAd.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
            }

            m_log.Debug("LoadRewarded");

            string id = GetPlatformDependant(m_adUnitIDs.rewarded, 
                                             "ca-app-pub-3940256099942544/5224354917",
                                             "ca-app-pub-3940256099942544/1712485313");

            AdRequest request = new AdRequest.Builder().Build();

            m_rewardedAd.LoadAd(request, id);
        }
        void DestroyRewarded()
        {
            if (m_rewardedAd == null)
            {
                return;
            }

            m_log.Debug("DestroyRewarded");

            m_rewardedAd.OnAdLoaded -= HandleRewardBasedVideoLoaded;
            m_rewardedAd.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
            m_rewardedAd.OnAdOpening -= HandleRewardBasedVideoOpened;
            m_rewardedAd.OnAdStarted -= HandleRewardBasedVideoStarted;
            m_rewardedAd.OnAdRewarded -= HandleRewardBasedVideoRewarded;
            m_rewardedAd.OnAdClosed -= HandleRewardBasedVideoClosed;
            m_rewardedAd.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication;

            m_rewardedAd = null;
        }
        #endregion

        #region Handlers
        void CompleteInterstitial()
        {
            if (m_interstitialCompleter == null)
            {
                return;
            }

            m_log.DebugFormat("CompleteInterstitial");

            m_interstitialCompleter.Complete();
            m_interstitialCompleter = null;

            if (interstitialAutoCaching)
            {
                LoadInterstitial();
            }
        }
        void CompleteRewarded(bool finished)
        {
            if (m_rewardedCompleter == null)
            {
                return;
            }

            m_log.DebugFormat("CompleteRewarded: finished = {0}", finished);

            if (finished)
            {
                m_rewardedCompleter.Complete();
            }
            else
            {
                string msg = "Rewarded ad cancelled by user";
                m_rewardedCompleter.CompleteException(new AdsCancelledExcepttion(msg));
            }

            m_rewardedCompleter = null;

            LoadRewarded();
        }
        void CompleteInterstitialCaching(bool finished, string error)
        {
            if (m_interstitialCacheCompleter == null)
            {
                return;
            }

            m_log.DebugFormat("CompleteInterstitialCaching: finished = {0}", finished);

            var completer = m_interstitialCacheCompleter;
            m_interstitialCacheCompleter = null;

            if (finished)
            {
                completer.Complete();
            }
            else
            {
                completer.CompleteException(new AdsInvalidOperationException(error));
            }
        }

        string GetPlatformDependant(string release, string testAndroid, string testIos)
        {
            if (!m_testMode)
            {
                return release;
            }

#if UNITY_ANDROID
            return testAndroid;
#elif UNITY_IPHONE
            return testIos;
#else
            return "unexpected_platform";
#endif
        }
        #endregion

        #region AdMob events

        #region RewardVideo
        public void HandleRewardBasedVideoLoaded(object sender, EventArgs e)
        {
            Engine.RunOnGameThread(() => {
                m_log.Debug("HandleRewardBasedVideoLoaded");
            });
        }
        public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs e)
        {
            Engine.RunOnGameThread(() => {
                m_log.WarnFormat("HandleRewardBasedVideoFailedToLoad: reason = {0}", e.Message);

                DestroyRewarded();

                Timer.Delayed(REWARDED_RELOAD_AFTER_FAIL_DELAY_SEC, () => {
                    LoadRewarded();
                });
            });
        }
        public void HandleRewardBasedVideoOpened(object sender, EventArgs e)
        {
            Engine.RunOnGameThread(() => {
                m_log.Debug("HandleRewardBasedVideoOpened");
            });
        }
        public void HandleRewardBasedVideoStarted(object sender, EventArgs e)
        {
            Engine.RunOnGameThread(() => {
                m_log.Debug("HandleRewardBasedVideoStarted");
            });
        }
        public void HandleRewardBasedVideoClosed(object sender, EventArgs e)
        {
            Engine.RunOnGameThread(() => {
                m_log.Debug("HandleRewardBasedVideoClosed");

                CompleteRewarded(false);
            });
        }
        public void HandleRewardBasedVideoRewarded(object sender, Reward e)
        {
            Engine.RunOnGameThread(() => {
                m_log.Debug("HandleRewardBasedVideoRewarded");

                CompleteRewarded(true);
            });
        }
        public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs e)
        {
            Engine.RunOnGameThread(() => {
                m_log.Debug("HandleRewardBasedVideoLeftApplication");
            });
        }
        #endregion

        #region Interstitial

        void OnInterstitialClosed(object sender, EventArgs e)
        {
            Engine.RunOnGameThread(() => {
                m_log.Debug("OnInterstitialClosed");

                CompleteInterstitial();
            });
        }
        void OnInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs e)
        {
            Engine.RunOnGameThread(() => {
                m_log.WarnFormat("OnInterstitialFailedToLoad: reason = {0}", e.Message);
                
                CompleteInterstitialCaching(false, e.Message);
                
                DestroyInterstitial();

                if (interstitialAutoCaching)
                {
                    Timer.Delayed(INTERSTITIAL_RELOAD_AFTER_FAIL_DELAY_SEC, () => {
                        CacheInterstitial();
                    });
                }
            });
        }
        void OnInterstitialLeavingApplication(object sender, EventArgs e)
        {
            Engine.RunOnGameThread(() => {
                m_log.Debug("OnInterstitialLeavingApplication");

                CompleteInterstitial();
            });
        }
        void OnInterstitialAdLoaded(object sender, EventArgs e)
        {
            Engine.RunOnGameThread(() => {
                m_log.Debug("OnInterstitialAdLoaded");

                CompleteInterstitialCaching(true, null);
            });
        }
        void OnInterstitialOpening(object sender, EventArgs e)
        {
            Engine.RunOnGameThread(() => {
                m_log.Debug("OnInterstitialOpening");
            });
        }
        #endregion

        #region Banner
        void OnBannerViewLeavingApplication(object sender, EventArgs e)
        {
            Engine.RunOnGameThread(() => {
                m_log.Debug("OnBannerViewLeavingApplication");
            });
        }
        void OnBannerViewClosed(object sender, EventArgs e)
        {
            Engine.RunOnGameThread(() => {
                m_log.Debug("OnBannerViewClosed");
            });
        }
        void OnBannerOpening(object sender, EventArgs e)
        {
            Engine.RunOnGameThread(() => {
                m_log.Debug("OnBannerOpening");
            });
        }
        void OnBannerFailedToLoad(object sender, AdFailedToLoadEventArgs e)
        {
            Engine.RunOnGameThread(() => {
                m_log.WarnFormat("OnBannerFailedToLoad: reason={0}", e.Message);
            });
        }
        void OnBannerLoaded(object sender, EventArgs e)
        {
            Engine.RunOnGameThread(() => {
                m_log.Debug("OnBannerLoaded");
            });
        }
        #endregion
        #endregion
    }

    public class AdsInvalidOperationException : InvalidOperationException
    {
        public AdsInvalidOperationException(string message) 
            : base(message)
        {
        }
    }

    public class AdsCancelledExcepttion : OperationCanceledException
    {
        public AdsCancelledExcepttion(string message)
           : base(message)
        {
        }
    }
}
