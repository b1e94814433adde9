using DraneTro.Async;

namespace DraneTro.Ads
{
    /// <summary>
    /// Banner, interstitial and rewarded ads. Show futures complete when the ad closes (a rewarded ad only after
    /// its reward was paid) and fail when no ad can be shown.
    /// </summary>
    public interface IAdsService
    {
        bool isInitialized { get; }

        Future Initialize();

        #region Banner

        bool isBannerAdAvailable { get; }

        bool isBannerShown { get; }

        void ShowBanner();

        void HideBanner(bool destroy);

        #endregion

        #region Interstitial

        bool interstitialAutoCaching { get; set; }

        bool isInterstitialAdAvailable { get; }

        Future CacheInterstitial();

        Future ShowInterstitialAd();

        #endregion

        #region Rewarded

        bool isRewardedAdAvailable { get; }

        bool isRewardedAdLoading { get; }

        Future ShowRewardedAd();

        #endregion
    }
}
