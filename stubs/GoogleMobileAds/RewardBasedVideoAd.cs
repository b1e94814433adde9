// Stand-in for GoogleMobileAds.Api.RewardBasedVideoAd (Google Mobile Ads SDK): the rewarded ad singleton; loads a frame after LoadAd; shown, it opens, pays its reward and closes over the next frames.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd m_instance;

        private string m_adUnitId;
        private int m_request;
        private bool m_loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public static RewardBasedVideoAd Instance
        {
            get { return m_instance ?? (m_instance = new RewardBasedVideoAd()); }
        }

        private RewardBasedVideoAd()
        {
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            m_adUnitId = adUnitId;
            var id = ++m_request;
            m_loaded = false;
            MobileAds.AnswerLoad(() => id == m_request, Log,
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

        // Watched to the end: opening and started next frame, rewarded the frame after, closed the frame after that.
        public void Show()
        {
            if (!m_loaded)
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
                OnAdStarted?.Invoke(this, EventArgs.Empty);
                StandInNextFrame.Run(() =>
                {
                    Log("rewarded");
                    OnAdRewarded?.Invoke(this, new Reward());
                    StandInNextFrame.Run(() =>
                    {
                        Log("closed");
                        OnAdClosed?.Invoke(this, EventArgs.Empty);
                    });
                });
            });
        }

        private void Log(string what)
        {
            Debug.Log("[GoogleMobileAds] Rewarded " + m_adUnitId + ": " + what);
        }
    }
}
