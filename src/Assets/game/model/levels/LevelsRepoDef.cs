/*
 * Parses the level tree: LevelsRepoDef reads the chapters array, each ChapterDef reads its levels
 * array, and each LevelDef holds star time thresholds and star awards. A chapter without a price
 * node gets a none price, and bundle and audio may be null.
 */
using OEPFramework;

namespace Assets.game.model.levels {
    public class ChapterDef {
        public string key;
        public string name;
        public string bundle;
        public string audio;
        public int starsToNext;
        public shared.price.PriceDef price;

        public LevelDef[] levels;

        public ChapterDef(RawNode config) {
            key = config.GetString("key");
            name = config.GetString("name");
            bundle = config.GetString("bundle", null);
            audio = config.GetString("audio", null);
            starsToNext = config.GetInt("stars_to_next");
            price = config.CheckKey("price") ? new shared.price.PriceDef(config.GetNode("price")) : shared.price.PriceDef.NewNone();
            levels = config.GetArray("levels", c => new LevelDef(c));
        }
    }

    public class LevelDef {
        public string key;
        public string scene;
        public float[] starTimes;
        public int[] starAwards;
        public int reward;

        public LevelDef(RawNode config) {
            key = config.GetString("key");
            scene = config.GetString("scene");
            reward = config.GetInt("reward");
            starTimes = config.GetFloatArray("star_times");
            starAwards = config.GetIntArray("star_awards");
        }

        /// <summary>
        /// starTimes is ordered best first: index 0 holds the three-star time and index 1 the
        /// two-star time.
        /// </summary>
        public float timeForThreeStars {
            get { return starTimes[0]; }
        }

        public float timeForTwoStars {
            get { return starTimes[1]; }
        }

        /// <summary>
        /// Awards are also ordered best first: 3 stars read index 0, 2 stars read 1, 1 star reads
        /// 2, and 0 stars read 3, which needs four entries; a count above 3 gives a negative index
        /// and throws.
        /// </summary>
        public int GetAwardForStars(int starCount) {
            return starAwards[3 - starCount];
        }
    }

    public class LevelsRepoDef {
        public ChapterDef[] chapters;

        public LevelsRepoDef(RawNode config) {
            chapters = config.GetArray("chapters", c => new ChapterDef(c));
        }
    }
}
