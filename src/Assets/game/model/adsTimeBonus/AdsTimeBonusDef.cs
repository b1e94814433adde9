/*
 * Holds two award settings for the ad time bonus, one read from the "first" node and one from the
 * "default" node, each with an interval in minutes, a minimum award and a roulette percentage.
 */
using OEPFramework;

namespace Assets.game.model.adsTimeBonus {
    public class AdsTimeBonusDef {
        public AdsTimeBonusAwardDef firstAward;
        public AdsTimeBonusAwardDef defaultAward;

        public AdsTimeBonusDef(RawNode config) {
            firstAward = new AdsTimeBonusAwardDef(config.GetNode("first"));
            defaultAward = new AdsTimeBonusAwardDef(config.GetNode("default"));
        }
    }

    public class AdsTimeBonusAwardDef {
        public int intervalMinutes;
        public int awardMin;
        public float awardRoulettePercent;
        
        /// <summary>
        /// All three keys are read with no fallback value.
        /// </summary>
        public AdsTimeBonusAwardDef(RawNode config) {
            intervalMinutes = config.GetInt("interval_minutes");
            awardMin = config.GetInt("award_min");
            awardRoulettePercent = config.GetFloat("award_roulette_percent");
        }
    }
}
