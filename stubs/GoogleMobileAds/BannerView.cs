// Stand-in for GoogleMobileAds.Api.BannerView (Google Mobile Ads SDK): a banner that loads a frame after LoadAd and is shown or hidden.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        // Stub-only: the banners created and not yet destroyed.
        public static readonly List<BannerView> standInLive = new List<BannerView>();

        private readonly string m_adUnitId;
        private int m_request;
        private bool m_destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        // Stub-only state.
        public bool isLoaded { get; private set; }
        public bool isShown { get; private set; }

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            m_adUnitId = adUnitId;
            standInLive.Add(this);
            Log("created, size " + adSize + ", position " + position);
        }

        public void LoadAd(AdRequest request)
        {
            var id = ++m_request;
            MobileAds.AnswerLoad(() => !m_destroyed && id == m_request, Log,
                e => OnAdFailedToLoad?.Invoke(this, e),
                () =>
                {
                    isLoaded = true;
                    OnAdLoaded?.Invoke(this, EventArgs.Empty);
                });
        }

        public void Show()
        {
            isShown = true;
            Log("shown");
        }

        public void Hide()
        {
            isShown = false;
            Log("hidden");
        }

        public void Destroy()
        {
            m_destroyed = true;
            isShown = false;
            isLoaded = false;
            standInLive.Remove(this);
            Log("destroyed");
        }

        private void Log(string what)
        {
            Debug.Log("[GoogleMobileAds] Banner " + m_adUnitId + ": " + what);
        }
    }
}
