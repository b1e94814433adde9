// Stand-in for GoogleMobileAds.Api.RewardBasedVideoAd (Google Mobile Ads SDK): the rewarded ad singleton; loads a frame after LoadAd; shown, it opens, pays its reward and closes over the next frames.
using System;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd m_instance;

        private readonly StandInAd m_ad = new StandInAd("Rewarded", null);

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
            m_ad.adUnitId = adUnitId;
            m_ad.Load(e => OnAdFailedToLoad?.Invoke(this, e), () => OnAdLoaded?.Invoke(this, EventArgs.Empty));
        }

        public bool IsLoaded()
        {
            return m_ad.loaded;
        }

        // Watched to the end: opening and started next frame, rewarded the frame after, closed the frame after that.
        public void Show()
        {
            m_ad.Show(
                () =>
                {
                    m_ad.Log("opening");
                    OnAdOpening?.Invoke(this, EventArgs.Empty);
                    OnAdStarted?.Invoke(this, EventArgs.Empty);
                },
                () =>
                {
                    m_ad.Log("rewarded");
                    OnAdRewarded?.Invoke(this, new Reward());
                },
                () =>
                {
                    m_ad.Log("closed");
                    OnAdClosed?.Invoke(this, EventArgs.Empty);
                });
        }
    }
}
