/*
 * Holds settable AdMob unit id strings for banner, interstitial and rewarded ads.
 */
namespace DraneTro.Ads.AdMob
{
	public class AdMobAdUnitIDs
	{
		public AdMobAdUnitIDs()
		{
		}

		public string banner { get; set; }

		public string interstitial { get; set; }

		public string rewarded { get; set; }
	}
}
