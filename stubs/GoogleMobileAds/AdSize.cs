// Stand-in for GoogleMobileAds.Api.AdSize (Google Mobile Ads SDK): banner sizes.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");

        private readonly string m_name;

        private AdSize(string name)
        {
            m_name = name;
        }

        public override string ToString()
        {
            return m_name;
        }
    }
}
