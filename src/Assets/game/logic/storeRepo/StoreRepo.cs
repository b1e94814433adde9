/*
 * Read-only view over the store definition: it exposes the items, looks up an item's amount by key
 * and classifies a product key by its prefix.
 */
using System;
using System.Linq;
using Assets.game.model.store;

namespace Assets.game.logic.storeRepo {
    public class StoreRepo {
        private readonly StoreDef m_def;

        public StoreRepo(StoreDef def) {
            m_def = def;
        }

        public StoreItemDef[] items {
            get { return m_def.items; }
        }

        public int GetAmount(string key) {
            // First throws InvalidOperationException when no item has the key; with duplicate keys
            // the earliest item in the array wins.
            return m_def.items.First(o => o.key == key).amount;
        }

        public string GetProductType(string key) {
            // Prefixes are tested in this order and the first match wins, so "gold_100" yields
            // "gold"; a key that matches none throws ArgumentException, and a null key throws
            // NullReferenceException.
            if (key.StartsWith("ticket")) {
                return "ticket";
            } else if (key.StartsWith("gold")) {
                return "gold";
            } else if (key.StartsWith("knife")) {
                return "knife";
            } else if (key.StartsWith("character")) {
                return "character";
            } else if (key.StartsWith("box")) {
                return "box";
            } else if (key.StartsWith("level")) {
                return "level";
            } else if (key.StartsWith("starterpack")) {
                return "starterpack";
            } else {
                throw new ArgumentException("Invalid key " + key);
            }
        }
    }
}
