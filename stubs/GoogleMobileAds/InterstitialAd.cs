// Stand-in for GoogleMobileAds.Api.InterstitialAd (Google Mobile Ads SDK): loads a frame after LoadAd; shown, it opens and closes over the next frames.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private readonly StandInAd m_ad;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string adUnitId)
        {
            m_ad = new StandInAd("Interstitial", adUnitId);
        }

        public void LoadAd(AdRequest request)
        {
            m_ad.Load(e => OnAdFailedToLoad?.Invoke(this, e), () => OnAdLoaded?.Invoke(this, EventArgs.Empty));
        }

        public bool IsLoaded()
        {
            return m_ad.loaded;
        }

        // An interstitial is shown once: it opens next frame and closes the frame after.
        public void Show()
        {
            m_ad.Show(
                () =>
                {
                    m_ad.Log("opening");
                    OnAdOpening?.Invoke(this, EventArgs.Empty);
                },
                () =>
                {
                    m_ad.Log("closed");
                    OnAdClosed?.Invoke(this, EventArgs.Empty);
                });
        }

        public void Destroy()
        {
            m_ad.Destroy();
        }
    }
}
