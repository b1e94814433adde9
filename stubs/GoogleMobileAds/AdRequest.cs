// Stand-in for GoogleMobileAds.Api.AdRequest (Google Mobile Ads SDK): an ad request, made by its Builder.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
