// Stand-in for GoogleMobileAds.Api.MobileAds (Google Mobile Ads SDK): SDK start-up, plus the stand-in's no-fill switch.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class MobileAds
    {
        // Stub-only: while true, every ad load fails a frame later with a "No fill" error.
        public static bool standInNoFill;

        public static void Initialize(string appId)
        {
            Debug.Log("[GoogleMobileAds] Initialize: appId = " + appId);
        }

        // Answers a load request on the next frame, unless it was superseded: a no-fill failure while standInNoFill is
        // set, else loaded.
        internal static void AnswerLoad(Func<bool> stillWanted, Action<string> log, Action<AdFailedToLoadEventArgs> failed, Action loaded)
        {
            log("load requested");
            StandInNextFrame.Run(() =>
            {
                if (!stillWanted())
                    return;
                if (standInNoFill)
                {
                    log("failed to load: No fill");
                    failed(new AdFailedToLoadEventArgs { Message = "No fill" });
                    return;
                }
                log("loaded");
                loaded();
            });
        }
    }
}
