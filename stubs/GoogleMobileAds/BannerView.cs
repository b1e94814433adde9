// Stand-in for GoogleMobileAds.Api.BannerView (Google Mobile Ads SDK): a banner that loads a frame after LoadAd and is shown or hidden.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        // Stub-only: the banners created and not yet destroyed.
        public static readonly List<BannerView> standInLive = new List<BannerView>();

        private readonly StandInAd m_ad;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        // Stub-only state.
        public bool isShown { get; private set; }

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            m_ad = new StandInAd("Banner", adUnitId);
            standInLive.Add(this);
            m_ad.Log("created, size " + adSize + ", position " + position);
        }

        public void LoadAd(AdRequest request)
        {
            m_ad.Load(e => OnAdFailedToLoad?.Invoke(this, e), () => OnAdLoaded?.Invoke(this, EventArgs.Empty));
        }

        public void Show()
        {
            isShown = true;
            m_ad.Log("shown");
        }

        public void Hide()
        {
            isShown = false;
            m_ad.Log("hidden");
        }

        public void Destroy()
        {
            isShown = false;
            standInLive.Remove(this);
            m_ad.Destroy();
        }
    }
}
