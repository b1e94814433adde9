/*
 * Parses a collection set. ItemSetDef reads the name, the preview, the award and the "set" array,
 * and turns each entry of that array into an ItemSetTypeDef that pairs an item key with a type.
 */
using System;
using OEPFramework;
using Assets.game.model.shared.award;

namespace Assets.game.model.itemSet {
    public class ItemSetDef {
        public string key;
        public string name;
        public string preview;
        public ItemSetTypeDef[] items;
        public AwardDef reward;

        public ItemSetDef() { }

        public ItemSetDef(string key, RawNode config) {
            this.key = key;
            name = config.GetString("name");
            preview = config.GetString("preview");
            // Each element of "set" becomes one ItemSetTypeDef, in array order.
            items = config.GetArray("set", raw => new ItemSetTypeDef(raw));
            reward = new AwardDef(config.GetNode("award"));
        }
    }

    public class ItemSetTypeDef {
        public string key;
        public ItemSetType type;

        public ItemSetTypeDef(RawNode config) {
            key = config.GetString("key");
            type = StringToType(config.GetString("type"));
        }

        /// <summary>
        /// Accepts exactly "knife", "box" and "char"; any other string, including "character" or
        /// null, throws ArgumentException.
        /// </summary>
        private ItemSetType StringToType(string s) {
            switch (s) {
                case "knife":
                    return ItemSetType.KNIFE;
                case "box":
                    return ItemSetType.BOX;
                case "char":
                    return ItemSetType.CHAR;
                default:
                    throw new ArgumentException("Тип " + s + " не потдерживается в сетах коллекций. Используйте только knife или box");
            }
        }
    }
}
