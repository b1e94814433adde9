/*
 * Reads the weekly bonus settings: two intervals given in whole seconds, where a missing key gives
 * zero and 3600 gives one hour, plus the types list and the award definitions.
 */
using System;
using Assets.game.model.shared.award;
using OEPFramework;

namespace Assets.game.model.weekBonus
{
	public class WeekBonusDef
	{
		public TimeSpan firstInterval;
		public TimeSpan interval;
		public string[] types;
		public AwardDef[] awards;

		public WeekBonusDef(RawNode config)
		{
			this.firstInterval = TimeSpan.FromSeconds(config.GetInt("interval_first", 0));
			this.interval = TimeSpan.FromSeconds(config.GetInt("interval", 0));
			this.types = config.GetStringArray("types");
			this.awards = config.GetArray("awards", (c) => new AwardDef(c));
		}
	}
}
