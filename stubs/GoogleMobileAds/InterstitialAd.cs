// Stand-in for GoogleMobileAds.Api.InterstitialAd (Google Mobile Ads SDK): loads a frame after LoadAd; shown, it opens and closes over the next frames.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private readonly string m_adUnitId;
        private int m_request;
        private bool m_loaded;
        private bool m_destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string adUnitId)
        {
            m_adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            var id = ++m_request;
            m_loaded = false;
            MobileAds.AnswerLoad(() => !m_destroyed && id == m_request, Log,
                e => OnAdFailedToLoad?.Invoke(this, e),
                () =>
                {
                    m_loaded = true;
                    OnAdLoaded?.Invoke(this, EventArgs.Empty);
                });
        }

        public bool IsLoaded()
        {
            return m_loaded;
        }

        // An interstitial is shown once: it opens next frame and closes the frame after.
        public void Show()
        {
            if (!m_loaded || m_destroyed)
            {
                Log("Show ignored: not loaded");
                return;
            }
            m_loaded = false;
            Log("show");
            StandInNextFrame.Run(() =>
            {
                Log("opening");
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                StandInNextFrame.Run(() =>
                {
                    Log("closed");
                    OnAdClosed?.Invoke(this, EventArgs.Empty);
                });
            });
        }

        public void Destroy()
        {
            m_destroyed = true;
            m_loaded = false;
            Log("destroyed");
        }

        private void Log(string what)
        {
            Debug.Log("[GoogleMobileAds] Interstitial " + m_adUnitId + ": " + what);
        }
    }
}
