/*
 * Parses starterpack offers into a dictionary keyed by config key, in which each
 * StarterpackItemDef holds its awards and two timing values.
 */
using System.Collections.Generic;
using Assets.game.model.shared.award;
using OEPFramework;

namespace Assets.game.model.starterpack {
    public class StarterpackDef {
        public Dictionary<string, StarterpackItemDef> items;

        public StarterpackDef(RawNode config) {
            items = config.GetDictionary("items", (key, conf) => new StarterpackItemDef(key, conf));
        }
    }

    public class StarterpackItemDef {
        public readonly string key;
        public bool enabled;
        public string name;
        public AwardDef[] awards;
        public int intervalMinutes;
        public int intervalActiveMinutes;

        public StarterpackItemDef(string key, RawNode config) {
            this.key = key;
            enabled = config.GetBool("enabled", true);
            name = config.GetString("name");
            awards = config.GetArray("awards", conf => new AwardDef(conf));
            // Starterpack uses intervalMinutes as the repeat cycle and intervalActiveMinutes as
            // the active window at its start, both in minutes; enabled defaults to true.
            intervalMinutes = config.GetInt("interval_minutes");
            intervalActiveMinutes = config.GetInt("interval_active_minutes");
        }
    }
}
