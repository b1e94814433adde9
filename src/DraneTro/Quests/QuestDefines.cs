/*
 * Collects the string keys that quest settings are matched against: property IDs passed to
 * QuestSystem.IncrementProperty, a dynamic variable name for RegisterDynamicVariable, tags for
 * ResetQuests, and filter names compared with each quest's filters.
 */
namespace DraneTro.Quests
{
    public static class QuestDefines
    {
        public static class Properties
        {
            public static string GameLosses = "game_losses";
            public static string Score = "score";
            public static string Flips = "flips";
            public static string Gold = "gold";
        }

        /// <summary>
        /// Name under which a callback can be registered and then referenced by a quest's total.
        /// </summary>
        public static class DynamicVariables
        {
            public static string BetterScore = "betterscore";
        }

        public static class Tags
        {
            public static string EndOfGame = "game";
            public static string EndOfPerfectFlipsRow = "perfect_flips_row";
            public static string EndOfSingleSpeedFlipsRow = "slow_flips_row";
        }

        public static class Filters
        {
            public static string SoCloseFlip = "nearly_flip";
            public static string PerfectFlip = "perfect_flip";
            public static string SlowSpeed = "slow_speed";
            public static string NormalSpeed = "normal_speed";
            public static string FastSpeed = "fast_speed";
            public static string VeryFastSpeed = "veryfast_speed";
        }
    }
}
