// Stand-in for GoogleMobileAds.Api.MobileAds (Google Mobile Ads SDK): SDK start-up, plus the stand-in's no-fill switch.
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
    }
}
