// Stand-in for GoogleMobileAds.Api.AdFailedToLoadEventArgs (Google Mobile Ads SDK): the error of a failed ad load.
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
