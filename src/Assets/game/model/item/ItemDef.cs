/*
 * Parses item definitions. ItemRepoDef splits the config into knives, characters and boxes, and
 * ReadItemDefs turns every child key of each group into an ItemDef named by that key. ItemDef gets
 * its rarity through ItemUtils.GetRarity and falls back to a none price when no price node exists.
 * ItemUtils maps rarity strings to enum values and back.
 */
using System;
using Assets.game.model.shared.award;
using Assets.game.model.shared.price;
using OEPFramework;

namespace Assets.game.model.item {
    public class ItemDef {
        public readonly string key;
        public ItemRarity rarity;
        public string icon;
        public PriceDef price;
        public bool visibleInCollection;
        public bool visibleInRoulette;
        public bool droppableFromRoulette;
        public bool droppableFromChest;
        public bool droppableFromGoldenChest;

        /// <summary>
        /// Leaves key null, since the readonly key is set only in the other constructor.
        /// </summary>
        public ItemDef() { }

        public ItemDef(string key, RawNode config) {
            this.key = key;
            icon = config.GetString("icon");
            // An absent rarity means common; any string other than common, rare or epic throws
            // ArgumentException.
            rarity = ItemUtils.GetRarity(config.GetString("rarity", "common"));
            price = config.CheckKey("price") ? new PriceDef(config.GetNode("price")) : PriceDef.NewNone();
            // Collection visibility, roulette visibility and roulette drop default to true; both
            // chest drops default to false.
            visibleInCollection = config.GetBool("collection_visible", true);
            visibleInRoulette = config.GetBool("roulette_visible", true);
            droppableFromRoulette = config.GetBool("roulette_drop", true);
            droppableFromChest = config.GetBool("chest_drop", false);
            droppableFromGoldenChest = config.GetBool("golden_chest_drop", false);
        }
    }

    public class ItemRepoDef {
        public ItemDef[] knives;
        public ItemDef[] characters;
        public ItemDef[] boxes;

        public ItemRepoDef(RawNode config) {
            knives = ReadItemDefs(config.GetNode("knives"));
            characters = ReadItemDefs(config.GetNode("characters"));
            boxes = ReadItemDefs(config.GetNode("boxes"));
        }

        private static ItemDef[] ReadItemDefs(RawNode config) {
            var dictionary = config.dictionary;

            // The array is sized to the child count and filled in dictionary enumeration order;
            // each child node is fetched again by its key.
            var defs = new ItemDef[dictionary.Count];
            var i = 0;
            foreach (var pair in dictionary) {
                defs[i++] = new ItemDef(pair.Key, config.GetNode(pair.Key));
            }
            return defs;
        }
    }

    public static class ItemUtils {

        public static ItemRarity GetRarity(this string rarityStr) {
            switch (rarityStr) {
                case "common":
                    return ItemRarity.Common;
                case "rare":
                    return ItemRarity.Rare;
                case "epic":
                    return ItemRarity.Epic;
                default:
                    throw new ArgumentException(rarityStr, "rarityStr");
            }
        }

        /// <summary>
        /// Inverse of GetRarity; an enum value outside the three named cases throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string GetRarityKey(this ItemRarity rarity) {
            switch (rarity) {
                case ItemRarity.Common:
                    return "common";
                case ItemRarity.Rare:
                    return "rare";
                case ItemRarity.Epic:
                    return "epic";
                default:
                    throw new ArgumentOutOfRangeException("Undefined rarity " + rarity, "rarity");
            }
        }

        /// <summary>
        /// Returns the same cached array on every call, so a write into it changes what every later
        /// caller sees; Enum.GetValues orders it by underlying value.
        /// </summary>
        public static ItemRarity[] AllItemRarities {
            get { return m_allitemRarities; }
        }

        private static readonly ItemRarity[] m_allitemRarities = (ItemRarity[])Enum.GetValues(typeof(ItemRarity));
    }
}
