/*
 * Gathers the game's constants: a login-state key, notification and tutorial ids, and resource
 * paths for audio, UI prefabs and system settings, plus config file names. The Audio and Config
 * classes each register their entries into a list as their static fields initialize, so code can
 * walk every audio path or config name without naming them one by one. Because static initializers
 * run in text order, each list is declared above the fields that fill it.
 */
using System.Collections.Generic;

namespace Assets.game {
    public static class Defines {
        /// <summary>
        /// Unlike the other members, which are static fields, this is a const, so its value is
        /// copied into each using assembly at compile time.
        /// </summary>
        public const string LOGIN_STATE_PREFS_KEY = "login_state";
        
        public static class Notification {
            /// <summary>
            /// The two ids differ, so each notification kind here can be told apart by its number
            /// alone.
            /// </summary>
            public static int AdsTimeBonusId = 1;
            public static int WeekBonusId = 2;
        }

        public static class Tutorial {
            public static string RouletteAds = "rouletteAds";
            public static string SocialLogin = "socialLogin";
        }

        public static class Leaderboards {
            public static string Score = "Score";
        }

        public static class Audio {
            /// <summary>
            /// Records the full path, prefixed with the Audios/ folder, in PATHES and returns the
            /// bare name, so each field holds the short name while PATHES holds the path; e.g.
            /// Reg("MenuTheme") stores "Audios/MenuTheme" and returns "MenuTheme".
            /// </summary>
            private static string Reg(string name) {
                PATHES.Add("Audios/" + name);
                return name;
            }

            /// <summary>
            /// Must stay above the Reg-initialized fields: if it came after them, Reg would run
            /// while the list is still null and the type initializer would throw.
            /// </summary>
            public static List<string> PATHES = new List<string>();

            public static string MENU_THEME = Reg("MenuTheme");
            public static string ROULETTE_THEME = Reg("RouletteTheme");

            public static string LEVEL_TUTORIAL = Reg("LevelTutorial");
            public static string LEVEL_TOWN = Reg("LevelTown");
            public static string LEVEL_PIRATE = Reg("LevelPirate");

            public static string STORE_GRAB = Reg("StoreGrab");

            public static string KNIFE_FLY_SLOW = Reg("KnifeFlySlow");
            public static string KNIFE_FLY_NORMAL = Reg("KnifeFlyNormal");
            public static string KNIFE_FLY_FAST = Reg("KnifeFlyFast");
            public static string KNIFE_FLY_VERYFAST = Reg("KnifeFlyVeryFast");
            public static string KNIFE_GROUND_SUCCESS = Reg("KnifeSuccessGround");
            public static string KNIFE_GROUND_FAIL = Reg("KnifeFailGround");
            public static string KNIFE_THROW = Reg("KnifeThrow");
            public static string PERFECT_FLIP = Reg("PerfectFlip");
            public static string CURRENCY = Reg("Currency");

            /// <summary>
            /// Flight sounds ordered from slow to very fast, so an index 0 to 3 picks one by speed;
            /// it is declared after the four fields so it copies their already-set values rather
            /// than nulls.
            /// </summary>
            public static string[] KNIFE_FLY = new string[]{
                KNIFE_FLY_SLOW, KNIFE_FLY_NORMAL, KNIFE_FLY_FAST, KNIFE_FLY_VERYFAST
            };
        }

        public static class Interactors {
            public static class Chest {
                public static string Wooden = "chestWooden";
                public static string Golden = "chestGolden";
            }
        }


        public static class ServiceNames {
            public static string LocalStorage = "localstorage";

            public static class Switcher {
                public static string ROULETTE_CATEGORY = "categorySwitcher";
                public static string ROULETTE_ITEM = "itemSwitcher";
                public static string ROULETTE_KNIVES = "knivesSwitcher";
                public static string ROULETTE_CHARACTERS = "charactersSwitcher";
                public static string ROULETTE_BOXES = "boxesSwitcher";
            }
        }


        /// <summary>
        /// Within Defines the simple name System refers to this class rather than the namespace, so
        /// framework types there need global::System.
        /// </summary>
        public static class System {
            public static string App = "system/AppSettings";
            public static string HockeyApp = "system/HockeyApp";
            public static string WebConfig = "system/WebConfig";
            public static string Localization = "system/Localization";
            public static string GooglePlay = "system/GooglePlay";
            public static string GameCenter = "system/GameCenter";
            public static string UnityStore = "system/UnityStore";
            public static string QuestSystem = "system/QuestSystem";

            /// <summary>
            /// Unlike the other entries, this is a bare file name with its .json extension rather
            /// than a system/ path.
            /// </summary>
            public static string UnityCloudBuildManifest = "UnityCloudBuildManifest.json";
        }

        // Configs
        public static class Config {
            /// <summary>
            /// Adds the file name to All and returns it unchanged, so each config field and its
            /// entry in All are the same string.
            /// </summary>
            private static string Name(string name) {
                All.Add(name);
                return name;
            }

            /// <summary>
            /// Declared before the fields below for the same initialization-order reason as
            /// Audio.PATHES; after initialization it holds all 17 config file names in declaration
            /// order, without any folder prefix.
            /// </summary>
            public static List<string> All = new List<string>();

            public static string Settings = Name("settings.json");
            public static string items = Name("items.json");
            public static string itemSets = Name("itemSets.json");
            public static string Levels = Name("levels.json");
            public static string Account = Name("Account.json");
            public static string Roulette = Name("roulette.json");
            public static string Chest = Name("chest.json");
            public static string ChestGolden = Name("chest_golden.json");
            public static string Ads = Name("ads.json");
            public static string AdsTimeBonus = Name("adsTimeBonus.json");
            public static string GameQuality = Name("gamequality.json");
            public static string VkPromo = Name("vkpromo.json");
            public static string Starterpack = Name("starterpack.json");
            public static string Quests = Name("quests.json");
            public static string WeekBonus = Name("weekbonus.json");
            public static string Store = Name("Store.json");
            public static string StandaloneInputSettings = Name("StandaloneInputSettings.json");
        }


        /// <summary>
        /// Prefab paths, all under the prefabs/ folder, with each entry's casing kept exactly as
        /// written.
        /// </summary>
        public static class UI {
            public static string Preloader     = "prefabs/preloader";
            public static string Loader        = "prefabs/loader";
            public static string Collection    = "prefabs/collection";
            public static string Sets          = "prefabs/sets";
            public static string MainMenu      = "prefabs/mainmenu";
            public static string Currencies    = "prefabs/Currencies";
            public static string FooterPanel   = "prefabs/FooterPanel";
            public static string MainScrollView= "prefabs/MainScrollView";
            public static string Store         = "prefabs/store";
            public static string StoreGrab     = "prefabs/storeGrab";
            public static string QuestGrab     = "prefabs/questGrab";
            public static string Game          = "prefabs/game";
            public static string GameResult    = "prefabs/gameResult";
            public static string LevelInfo     = "prefabs/levelInfo";
            public static string GamePause     = "prefabs/gamePause";
            public static string GameLose      = "prefabs/gameLose";
            public static string GameDoor      = "prefabs/gameDoor";
            public static string Roulette      = "prefabs/roulette";
            public static string Settings      = "prefabs/settings";
            public static string Authors       = "prefabs/authors";
            public static string AlertBox      = "prefabs/AlertBox";
            public static string AlertBoxAds   = "prefabs/AlertBox_ads";
            public static string VkPromo       = "prefabs/vkpromo";
            public static string VkLeaderboard = "prefabs/vkleaderboard";
            public static string QuestCompleted= "prefabs/questCompleted";
            public static string QuestNext     = "prefabs/questNext";
            public static string RateUs        = "prefabs/rateUs";
            public static string Starterpack   = "prefabs/starterpack";
            public static string WeekBonus     = "prefabs/weekbonus";
            public static string LevelsMap     = "prefabs/levelsMap";
            public static string PvpLock       = "prefabs/pvpLock";
            public static string Chest         = "prefabs/chest";
        }

        public static class AudioTags {
            /// <summary>
            /// Tag strings for grouping sounds; note that EFFECTS holds the singular "effect".
            /// </summary>
            public static string MUSIC   = "music";
            public static string EFFECTS = "effect";
        }
    }
}
