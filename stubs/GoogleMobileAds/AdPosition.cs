// Stand-in for GoogleMobileAds.Api.AdPosition (Google Mobile Ads SDK): where a banner sits on screen.
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top
    }
}
