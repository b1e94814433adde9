
/*
 * Holds a level's star count and time in seconds as "stars:seconds" text; Parse reverses
 * Stringify, so "3:42" gives 3 stars and 42 seconds.
 */
namespace Assets.game.logic.account {
    public class LevelData {
        public int stars;
        public int seconds;

        public string Stringify() {
            return $"{stars}:{seconds}";
        }

        /// <summary>
        /// Input without a colon throws IndexOutOfRangeException, and a non-integer part throws
        /// FormatException.
        /// </summary>
        public static LevelData Parse(string str) {
            var parts = str.Split(':');
            return new LevelData {
                stars = int.Parse(parts[0]),
                seconds = int.Parse(parts[1]),
            };
        }
    }
}
