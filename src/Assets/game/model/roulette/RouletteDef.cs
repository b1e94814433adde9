/*
 * Parses roulette definitions. A RouletteDef has categories, and each category has items. Each
 * item takes its type from its category, and its name is prefixed with the category name. The
 * parameterless constructors start with empty arrays rather than null.
 */
using System;
using OEPFramework;

namespace Assets.game.model.roulette {
    [Serializable]
    public class RouletteCategoryDef {
        public string name;
        public string type;
        public string[] rarities;
        public int count;
        public RouletteItemDef[] items;

        public RouletteCategoryDef() {
            items = new RouletteItemDef[0];
        }

        public RouletteCategoryDef(RawNode config) {
            name = config.GetString("name");
            type = config.GetString("type");
            count = config.GetInt("count");
            // count and rarities are stored as read; nothing here checks count against the items
            // array.
            rarities = config.GetStringArray("rarities");

            var itemsNode = config.GetNode("items");
            items = new RouletteItemDef[itemsNode.array.Count];
            for (int i = 0; i < items.Length; i++) {
                // Passes the category name and type down, so each item carries them without a
                // reference back to its category.
                items[i] = new RouletteItemDef(itemsNode.GetNode(i), name, type);
            }
        }
    }

    [Serializable]
    public class RouletteDef {
        public string key;
        public RouletteCategoryDef[] categories;

        public RouletteDef() {
            categories = new RouletteCategoryDef[0];
        }

        public RouletteDef(RawNode config) {
            key = config.GetString("key");

            var categoriesNode = config.GetNode("categories");
            categories = new RouletteCategoryDef[categoriesNode.array.Count];
            for (int i = 0; i < categories.Length; i++) {
                categories[i] = new RouletteCategoryDef(categoriesNode.GetNode(i));
            }
        }
    }

    [Serializable]
    public class RouletteItemDef {
        public string name;
        public string type;
        public string amountType;
        public float amount;
        public float amountMin;
        public float amountMax;
        public string rarity;
        public float probability;
        public float probabilityDecrease;

        public RouletteItemDef() { }

        public RouletteItemDef(RawNode config, string namePrefix, string type) {
            this.type = type;
            // Example: in category "gold", an item without a name is named "goldd".
            name = namePrefix + config.GetString("name", "d");
            amountType = config.GetString("amount_type", "single");
            // amount and probability default to 1; amount_min, amount_max and probability_decrease
            // default to 0.
            amount = config.GetFloat("amount", 1);
            amountMin = config.GetFloat("amount_min", 0);
            amountMax = config.GetFloat("amount_max", 0);
            rarity = config.GetString("rarity");
            probability = config.GetFloat("probability", 1);
            probabilityDecrease = config.GetFloat("probability_decrease", 0);
        }
    }
}
