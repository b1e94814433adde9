/*
 * Parses the ads configuration from RawNode. AdsDef reads nine fixed placement nodes, and each one
 * becomes an AdsItemDef with an award int array and a list of AdsActionDef entries. Each action
 * copies its settings from its node: name and type are read with no fallback value, and every
 * other key falls back to null, 0 or 1 when absent.
 */
using OEPFramework;

namespace Assets.game.model.ads {
    public class AdsActionDef {
        public string name;
        public string type;
        public string comp;
        public string variable;
        public int value;
        public string afterUse;
        public string afterView;
        public int countPerInterval;
        public string serializeAs;
        public float percent;

        /// <summary>
        /// Config keys use snake_case while the fields use camelCase, for example after_use becomes
        /// afterUse.
        /// </summary>
        public AdsActionDef(RawNode config) {
            name = config.GetString("name");
            type = config.GetString("type");
            comp = config.GetString("comp", null);
            variable = config.GetString("variable", null);
            value = config.GetInt("value", 0);
            afterUse = config.GetString("after_use", null);
            afterView = config.GetString("after_view", null);
            // Unlike the other numbers, count_per_interval falls back to 1 rather than 0.
            countPerInterval = config.GetInt("count_per_interval", 1);
            serializeAs = config.GetString("serialize_as", null);
            percent = config.GetFloat("percent", 0);
        }
    }

    public class AdsDef {
        public AdsItemDef cacheInterstitial;
        public AdsItemDef gameRewarded;
        public AdsItemDef gameReliveRewarded;
        public AdsItemDef rouletteRewarded;
        public AdsItemDef gameInterstitial;
        public AdsItemDef banner;
        public AdsItemDef collectionRewarded;
        public AdsItemDef dailybonusRewarded;
        public AdsItemDef gameCleaningRewarded;
        
        public AdsDef(RawNode config) {
            cacheInterstitial = new AdsItemDef(config.GetNode("__cache__interstitial"));
            gameRewarded = new AdsItemDef(config.GetNode("game_rewarded"));
            gameReliveRewarded = new AdsItemDef(config.GetNode("game_relive_rewarded"));
            gameCleaningRewarded = new AdsItemDef(config.GetNode("game_cleaning_rewarded"));
            rouletteRewarded = new AdsItemDef(config.GetNode("roulette_rewarded"));
            gameInterstitial = new AdsItemDef(config.GetNode("game_interstitial"));
            banner = new AdsItemDef(config.GetNode("banner"));
            collectionRewarded = new AdsItemDef(config.GetNode("collection_rewarded"));
            dailybonusRewarded = new AdsItemDef(config.GetNode("dailybonus_rewarded"));
        }
    }

    public class AdsItemDef {
        public AdsActionDef[] actions;
        public int[] award;

        /// <summary>
        /// award is read with no fallback; actions maps every element of the "actions" array to an
        /// AdsActionDef, in array order.
        /// </summary>
        public AdsItemDef(RawNode config) {
            award = config.GetIntArray("award");
            actions = config.GetArray("actions", c => new AdsActionDef(c));
        }
    }
}
