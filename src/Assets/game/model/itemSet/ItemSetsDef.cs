/*
 * Builds one ItemSetDef per top-level config key, with that key as the set key, into an array
 * sized to the key count and filled in dictionary enumeration order.
 */
using OEPFramework;

namespace Assets.game.model.itemSet {
    public class ItemSetsDef {
        public ItemSetDef[] sets;

        public ItemSetsDef(RawNode config) {
            var dictionary = config.dictionary;
            sets = new ItemSetDef[dictionary.Count];
            var i = 0;
            foreach (var pair in dictionary) {
                sets[i++] = new ItemSetDef(pair.Key, config.GetNode(pair.Key));
            }
        }
    }
}
