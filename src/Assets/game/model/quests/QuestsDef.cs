/*
 * Reads quest gold values and a table of extra awards, in which each key of "extra_awards" holds
 * an array of award nodes.
 */
using System.Collections.Generic;
using Assets.game.model.shared.award;
using OEPFramework;

namespace Assets.game.model.quests {
    public class QuestsDef {
        public int awardGold;
        public int skipGold;
        public int skipGoldProgression;
        public Dictionary<string, AwardDef[]> extraAwards = new Dictionary<string, AwardDef[]>();

        public QuestsDef(RawNode config) {
            awardGold = config.GetInt("award_gold");
            skipGold = config.GetInt("skip_gold");
            skipGoldProgression = config.GetInt("skip_gold_progression");

            var cExtraAwards = config.GetNode("extra_awards");
            // Each key's array is copied by index into an AwardDef[]; a key with an empty array
            // maps to an empty array.
            foreach (var pair in cExtraAwards.dictionary) {
                var cAwards = cExtraAwards.GetNode(pair.Key);
                var awards = new AwardDef[cAwards.array.Count];
                for (int i = 0; i < awards.Length; i++) {
                    awards[i] = new AwardDef(cAwards.GetNode(i));
                }
                extraAwards.Add(pair.Key, awards);
            }
        }
    }
}
