// Stand-in helper for the Google Mobile Ads SDK (not its API): the load, show and log steps the banner, interstitial
// and rewarded ads share.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    internal sealed class StandInAd
    {
        private readonly string m_kind;
        private int m_request;

        public StandInAd(string kind, string adUnitId)
        {
            m_kind = kind;
            this.adUnitId = adUnitId;
        }

        public string adUnitId { get; set; }
        public bool loaded { get; private set; }
        public bool destroyed { get; private set; }

        // Answers on the next frame, unless a later load or Destroy superseded the request: a no-fill failure while
        // MobileAds.standInNoFill is set, else loaded.
        public void Load(Action<AdFailedToLoadEventArgs> failed, Action succeeded)
        {
            var id = ++m_request;
            loaded = false;
            Log("load requested");
            StandInNextFrame.Run(() =>
            {
                if (destroyed || id != m_request)
                    return;
                if (MobileAds.standInNoFill)
                {
                    Log("failed to load: No fill");
                    failed(new AdFailedToLoadEventArgs { Message = "No fill" });
                    return;
                }
                Log("loaded");
                loaded = true;
                succeeded();
            });
        }

        // A loaded ad is shown once: each step runs a frame after the one before.
        public void Show(params Action[] steps)
        {
            if (!loaded)
            {
                Log("Show ignored: not loaded");
                return;
            }
            loaded = false;
            Log("show");
            RunFrom(steps, 0);
        }

        private static void RunFrom(Action[] steps, int index)
        {
            if (index < steps.Length)
                StandInNextFrame.Run(() =>
                {
                    steps[index]();
                    RunFrom(steps, index + 1);
                });
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
            Log("destroyed");
        }

        public void Log(string what)
        {
            Debug.Log("[GoogleMobileAds] " + m_kind + " " + adUnitId + ": " + what);
        }
    }
}
