// Stand-in for GoogleMobileAds.Api.Reward (Google Mobile Ads SDK): the event data of a paid rewarded ad.
using System;

namespace GoogleMobileAds.Api
{
    public class Reward : EventArgs
    {
    }
}
