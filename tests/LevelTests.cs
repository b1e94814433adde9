/*
 * Plays the level flow from a booted game: the map and its chapters, the level info panel, a full
 * run through coins, checkpoint, chests, hint and door, death and relive, and the result panel
 * with its rewards and rating prompt. LevelScene.Boot hooks scene loading. Whenever a scene named
 * "Level-..." loads, a new LevelScene builds by hand the objects the game's level code looks for
 * and stores itself in LevelScene.current. Play clears current, presses a button and waits for a
 * new one to appear with the loader gone. Tests feed trigger enter and exit calls through
 * LevelScene.Enter and Exit and read results from the printed screen, often cut up with Section,
 * and from IAccount.
 */
using System;
using System.Linq;
using System.Reflection;
using Assets.game.logic.account;
using GoogleMobileAds.Api;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The level jobs as a player runs them: the map, level info, playing, losing and the result, from the start of
    /// the game, with the level scene's objects built by <see cref="LevelScene"/>.
    /// </summary>
    public class LevelTests
    {
        [Fact]
        public void MapShowsRevealedChaptersWithTheirLevelsAndOpensTheNextChapterForFree()
        {
            if (Isolated.Enter(this)) return;
            using (var game = LevelScene.Boot())
            {
                LevelScene.OpenMap(game);
                Assert.Contains("nameText: Training Grounds", game.screen);
                Assert.Contains("descriptionText: Stars: 0/6", game.screen);
                // Index 2 is the second level, still locked because the first has no result.
                game.Press("levelButton", 2);
                Assert.Contains("toast: Finish the previous level first", game.screen);
                Assert.DoesNotContain("== levelInfo", game.screen);

                var account = game.Resolve<IAccount>();
                account.AddLevel("level_1_2");
                account.AddLevel("level_1_3");
                // Seeded results: 15 s prints as 0:15 and 75 s as 1:15. The stars add up to 3 + 2
                // + 1 = 6, the six chapter 2 asks for.
                account.SaveDataForLevel("level_1_1", new LevelData { stars = 3, seconds = 15 });
                account.SaveDataForLevel("level_1_2", new LevelData { stars = 2, seconds = 75 });
                account.SaveDataForLevel("level_1_3", new LevelData { stars = 1, seconds = 200 });
                // Back and OpenMap again redraw the map with the seeded data.
                game.Back();
                LevelScene.OpenMap(game);
                Assert.Contains("num: 1\n    time: 0:15\n    star: ★\n    star: ★\n    star: ★", game.screen);
                Assert.Contains("num: 2\n    time: 1:15\n    star: ★\n    star: ★\n    star: ☆", game.screen);
                Assert.Contains("allLevelsDone: on\n  enoughStars: on\n  descriptionText: Stars: 6/6", game.screen);

                // With every level done and enough stars, the unlock takes a single confirm and no
                // gold.
                game.Press("unlockButton", 1);
                Assert.Contains("title: Chapter unlocked!", game.screen);
                game.Press("positioveButton");
                Assert.True(account.HasChapter("chapter_2") && account.HasLevel("level_2_1"));
                // Chapter 2's first level is numbered 4, after chapter 1's three.
                Assert.Contains("nameText: Old Town\n  [levelButton]\n    num: 4\n    star: ☆", game.screen);
            }
        }

        [Fact]
        public void LevelInfoShowsTheStarsTheirGoldAndTheRewardAndPlayOpensTheLevel()
        {
            if (Isolated.Enter(this)) return;
            using (var game = LevelScene.Boot())
            {
                // A two-star result, so the two lower tiers show as earned.
                game.Resolve<IAccount>().SaveDataForLevel("level_1_1", new LevelData { stars = 2, seconds = 30 });
                LevelScene.OpenMap(game);
                game.Press("levelButton", 1);
                // StartsWith fixes the exact order of the lines from the title down to the play
                // button.
                var info = Section(game.screen, "levelInfo");
                Assert.StartsWith("  title: Level 1\n  star: ★\n  star: ★\n  star: ★\n  gold: +30\n"
                    + "  star: ★\n  star: ★\n  star: ☆\n  label: Earned\n"
                    + "  star: ★\n  star: ☆\n  star: ☆\n  label: Earned\n"
                    + "  reward: +20\n  [playButton]", info);

                // Play returns only once the level scene has loaded and its objects are built.
                var level = LevelScene.Play(game);
                Assert.Equal("Level-1-1", SceneManager.GetActiveScene().name);
                Assert.Contains("== game", game.screen);
                Assert.DoesNotContain("== levelInfo", game.screen);
                Assert.True(level.game.time > 0f);
            }
        }

        [Fact]
        public void PlayingRunsTheClockCollectsCoinsSavesCheckpointsOpensChestsAndHintsAndEndsAtTheDoor()
        {
            if (Isolated.Enter(this)) return;
            using (var game = LevelScene.Boot())
            {
                var level = LevelScene.PlayFirstLevel(game);
                var music = DraneTro.Audio.Audio.GetPlayer("LevelTutorial");
                Assert.True(music.isPlaying);
                game.Wait(9f);
                // The slider runs from 1 at 0 s down to 0 at 40 s, the two-star limit. At 9 s it
                // reads (40 - 9) / 40 = 0.775, checked within 0.01 of the current time.
                var bar = UnityEngine.Object.FindObjectOfType<Assets.game.views.game.GameView>().m_timeSlider.value;
                Assert.InRange(bar, (40f - level.game.time) / 40f - 0.01f, (40f - level.game.time) / 40f + 0.01f);
                Assert.Contains("stars: 3", game.screen);

                // Two coins show as checkpoint gold at once; the gold amount catches up after a
                // second.
                level.Enter(level.coins[0]);
                level.Enter(level.coins[1]);
                Assert.Contains("checkpointGold: +2", game.screen);
                game.Wait(1f);
                Assert.Contains("goldAmount: 2", game.screen);

                // The checkpoint hides its root and moves the death's spawn point to its own spawn
                // position.
                level.Enter(level.checkpoint);
                Assert.False(level.checkpoint.m_root.activeSelf);
                Assert.Equal(level.checkpoint.GetSpawnPosition(), level.death.spawnPoint.position);

                // An open chest holds the clock.
                level.Enter(level.chest);
                var stopped = level.game.time;
                game.Wait(1f);
                Assert.Equal(stopped, level.game.time);
                Assert.Contains("chestTitle: Wooden chest", game.screen);
                // Unlocking costs a rewarded ad, counted by GameDriver's OnAdRewarded hook.
                game.Press("unlockButton");
                Assert.Equal(1, game.rewardedAds);
                Assert.False(level.chest.m_root.activeSelf);
                Assert.DoesNotContain("chestTitle", game.screen);
                Assert.Contains("== chest", game.screen);
                game.Press("grabButton");
                Assert.DoesNotContain("== chest", game.screen);
                // The clock runs again only after the player leaves the chest's trigger and its
                // close delay has passed.
                level.Exit(level.chest);
                game.Wait(1.5f);
                Assert.True(level.game.time > stopped);

                // The hint sign shows its text while the player stands in it and hides it after
                // leaving and the delay.
                level.Enter(level.query);
                Assert.Contains("hintTitle: Checkpoints\n  hintText: Touch a flag to save your progress in the level.", game.screen);
                level.Exit(level.query);
                game.Wait(1.5f);
                Assert.DoesNotContain("hintTitle", game.screen);

                // The pause panel shows the 2 gold collected and its three buttons while the clock
                // is held.
                game.Press("pauseButton");
                stopped = level.game.time;
                var pause = Section(game.screen, "gamePause");
                Assert.Contains("amount: 2", pause);
                Assert.Contains("[resumeButton]", pause);
                Assert.Contains("[replayButton]", pause);
                Assert.Contains("[exitButton]", pause);
                game.Wait(2f);
                Assert.Equal(stopped, level.game.time);
                game.Press("resumeButton");
                Assert.DoesNotContain("== gamePause", game.screen);
                Assert.True(level.game.time > stopped);

                // The time is truncated, so the saved seconds may be this value or one more.
                var seconds = (int)level.game.time;
                level.Enter(level.door);
                var account = game.Resolve<IAccount>();
                var saved = account.GetDataForLevel("level_1_1");
                Assert.Equal(3, saved.stars);
                Assert.InRange(saved.seconds, seconds, seconds + 1);
                // Finishing the level opens the next one.
                Assert.True(account.HasLevel("level_1_2"));
                Assert.Contains("== gameResult", game.screen);
                game.Wait(0.5f);
                // The opening parenthesis keeps "== gameResult" from matching.
                Assert.DoesNotContain("== game(", game.screen);
                Assert.False(music.isPlaying);
            }
        }

        [Fact]
        public void DeathShowsTheLosePanelLateReliveBringsTheCharacterBackAndLeavingWarnsOfTheBackpack()
        {
            if (Isolated.Enter(this)) return;
            using (var game = LevelScene.Boot())
            {
                var level = LevelScene.PlayFirstLevel(game);
                level.Enter(level.coins[0]);
                level.Enter(level.checkpoint);
                // Moved away from the checkpoint, so the relive can be seen to bring the character
                // back to its spawn.
                level.death.transform.position = new Vector3(50f, -20f, 0f);
                // The lose panel shows up between 1 and 2.5 s after death, with the clock held
                // from the moment of death.
                level.death.ActiveDeath();
                var stopped = level.game.time;
                game.Wait(1f);
                Assert.DoesNotContain("== gameLose", game.screen);
                game.Wait(1.5f);
                Assert.Contains("== gameLose", game.screen);
                Assert.Equal(stopped, level.game.time);

                // Relive costs a rewarded ad and puts the character at the checkpoint's spawn
                // position.
                game.Press("reliveButton");
                Assert.Equal(1, game.rewardedAds);
                Assert.DoesNotContain("== gameLose", game.screen);
                Assert.False(level.death.characterIsDeath);
                Assert.Equal(level.checkpoint.GetSpawnPosition(), level.death.transform.position);
                Assert.True(level.game.time > stopped);

                level.death.ActiveDeath();
                game.Wait(2.5f);
                // After the second death, replay from the lose panel asks first; negativeButton
                // then starts a new level scene.
                game.Press("replayButton");
                Assert.Contains("title: Leave the level?", game.screen);
                var replayed = LevelScene.Play(game, "negativeButton");
                Assert.NotSame(level, replayed);
                Assert.DoesNotContain("== gameLose", game.screen);
                // The replayed level starts without the coin taken before.
                Assert.Contains("checkpointGold: +0", game.screen);

                replayed.death.ActiveDeath();
                game.Wait(2.5f);
                // Quit from the lose panel goes back to the main menu and closes the level's
                // views.
                game.Press("quitButton");
                Assert.True(EngineRunner.RunUntil(() => game.Shows("== MainScrollView"), 10f), game.screen);
                Assert.DoesNotContain("== gameLose", game.screen);
                Assert.DoesNotContain("== game(", game.screen);
            }
        }

        [Fact]
        public void ResultGrantsStarGoldAndTheBackpackWithARepeatedItemOnceTakeOrDoubleTakeAndPromptsForRatingWhenDue()
        {
            if (Isolated.Enter(this)) return;
            using (var game = LevelScene.Boot())
            {
                var account = game.Resolve<IAccount>();
                var level = LevelScene.PlayFirstLevel(game);
                level.Enter(level.coins[0]);
                level.Enter(level.coins[1]);
                // Two wooden chests: each drops the music knife, not owned yet.
                level.goldenChest.cheastType = Chest.CheastMode.Wooden;
                level.Enter(level.chest);
                game.Press("unlockButton");
                game.Press("grabButton");
                level.Exit(level.chest);
                game.Wait(1.5f);
                // The second is unlocked after stepping out, within the close delay: the game runs on all the same.
                level.Enter(level.goldenChest);
                level.Exit(level.goldenChest);
                game.Press("unlockButton");
                game.Press("grabButton");
                // The clock runs again after the grab even though the player left the trigger
                // before unlocking.
                var stopped = level.game.time;
                game.Wait(1.5f);
                Assert.True(level.game.time > stopped);
                level.Enter(level.door);
                var result = Section(game.screen, "gameResult");
                // +60 is all three stars' gold, 30 + 20 + 10, since level_1_1 had no result.
                Assert.StartsWith("  title: Level 1\n  starsReward: +60\n  label: New stars!\n", result);
                Assert.Contains("amount: 2\n", result);
                // The 62 in total is the 60 star gold plus the 2 coins.
                Assert.Contains("amount: +62", result);
                // Splitting on a text found n times gives n + 1 parts, so the knife shows once
                // although two chests dropped it.
                Assert.Equal(2, result.Split("image: <knife_music>").Length);
                Assert.Equal(3, UnityEngine.Object.FindObjectOfType<Assets.game.views.gameResult.GameResultView>().m_starCount.value);

                var gold = account.gold.value;
                // Pressed twice on the host with no frame between; the gold still rises by 62 only
                // once.
                game.host.Press("takeButton");
                game.host.Press("takeButton");
                game.Wait(1f);
                Assert.Equal(gold + 62, account.gold.value);
                Assert.True(account.HasKnife("knife_music"));
                Assert.Contains("== levelsMap", game.screen);

                // The level's gold counts for the first quest, which completes back on the menu.
                game.Back();
                game.WaitFor("== questCompleted");
                game.WaitFor("== questGrab");
                game.Press("grabButton");

                // A second run with the third coin and the golden chest, the chest that gives
                // box_police.
                level = LevelScene.PlayFirstLevel(game);
                level.Enter(level.coins[2]);
                level.Enter(level.goldenChest);
                Assert.Contains("chestTitle: Golden chest", game.screen);
                game.Press("unlockButton");
                game.Press("grabButton");
                level.Enter(level.door);
                // Three stars again, so no star gold is paid.
                Assert.Contains("starsReward: +0", game.screen);
                Assert.DoesNotContain("New stars!", game.screen);
                // Five levels done since the last answer to the rating prompt.
                MenuDriver.Call(MenuDriver.RateUs(0), "OnRateUsCancel");
                MenuDriver.RateUs(5);
                gold = account.gold.value;
                // The double take costs the fourth ad after the three chests; the one coin of this
                // run comes to +2.
                game.Press("doubleTakeButton");
                Assert.Equal(4, game.rewardedAds);
                Assert.Equal(gold + 2, account.gold.value);
                Assert.True(account.HasBox("box_police"));
                Assert.Contains("== rateUs", game.screen);
            }
        }

        /// <summary>
        /// The lines printed under one view of the screen.
        /// </summary>
        internal static string Section(string screen, string view)
        {
            // Finds the view's header, starts on the next line and stops before the next "\n== ",
            // keeping the newline; without a later header it runs to the end. For "== a\n  x:
            // 1\n== b" and view "a": start 5, end 11, giving "  x: 1\n".
            var start = screen.IndexOf("== " + view, StringComparison.Ordinal);
            Assert.True(start >= 0, "no " + view + " on:\n" + screen);
            start = screen.IndexOf('\n', start) + 1;
            var end = screen.IndexOf("\n== ", start, StringComparison.Ordinal);
            return end < 0 ? screen.Substring(start) : screen.Substring(start, end - start + 1);
        }
    }

    /// <summary>
    /// Plays a level scene's part: level scenes are engine scenes and load empty, so when one loads this builds the
    /// objects the game's code looks for around a GameControl (the character with its hammer and death, a
    /// checkpoint, two chests, a hint sign, coins and the door).
    /// </summary>
    sealed class LevelScene
    {
        /// <summary>
        /// Set by the scene-loaded handler in Boot and read by Play.
        /// </summary>
        public static LevelScene current;

        public GameControl game;
        public CharacterDeath death;
        public Collider player;
        public Checkpoint checkpoint;
        public Chest chest;
        public Chest goldenChest;
        public Query query;
        public Coin[] coins;
        public Door door;

        /// <summary>
        /// Boots the game to the main menu and takes the week bonus if it is up, so it does not open again.
        /// </summary>
        public static GameDriver Boot(string saveDir = null)
        {
            // Subscribed before the boot so that every later level load is caught.
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                if (scene.name.StartsWith("Level-", StringComparison.Ordinal))
                {
                    // Built after the scene loads, so its objects go into the level scene.
                    current = new LevelScene();
                }
            };
            var game = GameDriver.Boot(saveDir);
            // Two grabs are pressed here to take the week bonus.
            if (game.Shows("== weekbonus"))
            {
                game.Press("grabButton");
                game.Press("grabButton");
            }
            return game;
        }

        /// <summary>
        /// Play on the home page.
        /// </summary>
        public static void OpenMap(GameDriver game)
        {
            game.Press("playButton");
            Assert.Contains("== levelsMap", game.screen);
        }

        /// <summary>
        /// The map, its first level and Play on the level's info: the level, once loaded.
        /// </summary>
        public static LevelScene PlayFirstLevel(GameDriver game)
        {
            OpenMap(game);
            game.Press("levelButton", 1);
            return Play(game);
        }

        /// <summary>
        /// Play on the level info (or another button that starts the level), then waits for the level.
        /// </summary>
        public static LevelScene Play(GameDriver game, string button = "playButton")
        {
            // Cleared first so the wait sees only the level loaded by this press.
            current = null;
            game.Press(button);
            Assert.True(EngineRunner.RunUntil(() => current != null && !game.Shows("== loader"), 10f), game.screen);
            return current;
        }

        internal LevelScene()
        {
            // The hammer and the death both take this camera.
            var camera = New<Camera>("Main Camera", null);
            game = New<GameControl>("GameControl", null);
            game.m_checkpoints = game.gameObject.AddComponent<CheckpointSystem>();
            game.m_chestSystem = game.gameObject.AddComponent<ChestSystem>();

            var character = New<CharacterControl>("Character", null);
            // One empty array shared by the three item lists.
            character.m_characters = character.m_knives = character.m_boxes = new CharacterControl.Item[0];
            character.gameObject.tag = "Player";
            player = character.gameObject.AddComponent<BoxCollider>();
            var hammer = New<HammerController>("Hammer", character.transform);
            hammer.gameObject.AddComponent<Rigidbody>();
            hammer.mainCamera = camera;
            hammer.hammerCollider = New<BoxCollider>("Head", hammer.transform);
            // The hammer's joint is tied to a Rigidbody added on the character.
            hammer.GetComponent<ConfigurableJoint>().connectedBody = character.gameObject.AddComponent<Rigidbody>();
            character.m_hammer = hammer;
            game.m_characterControl = character;

            death = character.gameObject.AddComponent<CharacterDeath>();
            death.m_gameControl = game;
            death.characterControl = character;
            death.cam = camera;
            death.hammerController = hammer;
            death.character_IK = New<FullBodyBipedIK>("IK", character.transform).gameObject;
            death.character_IK.AddComponent<LookAtIK>();
            death.character_IK.AddComponent<Animator>();
            death.hammerGO = New<HammerGO>("HammerModel", hammer.transform);
            death.hammerGO.hammerPalka = New<Transform>("Handle", death.hammerGO.transform).gameObject;
            death.hammerGO.handL = New<Transform>("HandL", death.hammerGO.transform).gameObject;
            death.hammerGO.handR = New<Transform>("HandR", death.hammerGO.transform).gameObject;
            // Each public Rigidbody or Collider field of CharacterDeath gets its own child object
            // with that component, named after the field.
            foreach (var field in typeof(CharacterDeath).GetFields().Where(f => f.FieldType == typeof(Rigidbody) || f.FieldType == typeof(Collider)))
            {
                field.SetValue(death, New(field.FieldType, field.Name, character.transform));
            }

            checkpoint = New<Checkpoint>("Checkpoint", null);
            checkpoint.gc = game;
            checkpoint.idCheckpoint = 1;
            checkpoint.m_root = New<Transform>("Root", checkpoint.transform).gameObject;
            checkpoint.m_flag = New<Transform>("Flag", checkpoint.m_root.transform).gameObject;
            checkpoint.m_spawnPoint = New<Transform>("Spawn", checkpoint.transform).gameObject;
            checkpoint.transform.position = new Vector3(30f, 5f, 0f);

            chest = NewChest(1, Chest.CheastMode.Wooden);
            goldenChest = NewChest(2, Chest.CheastMode.Golden);

            query = New<Query>("Query", null);
            query.gameControl = game;
            query.id = 2;

            // Three coins, named Coin1 to Coin3.
            coins = Enumerable.Range(1, 3).Select(i => New<Coin>("Coin" + i, null)).ToArray();

            door = New<Door>("Door", null);
            door.m_gameControl = game;
        }

        Chest NewChest(int id, Chest.CheastMode type)
        {
            var newChest = New<Chest>("Chest" + id, null);
            newChest.gameControl = game;
            newChest.body = newChest.GetComponent<Rigidbody>();
            newChest.id = id;
            newChest.cheastType = type;
            newChest.m_root = New<Transform>("Root", newChest.transform).gameObject;
            return newChest;
        }

        static T New<T>(string name, Transform parent) where T : Component
        {
            return (T)New(typeof(T), name, parent);
        }

        /// <summary>
        /// Transform is special-cased because every GameObject already has one and AddComponent
        /// cannot add another; a null parent leaves the object at the scene root.
        /// </summary>
        static Component New(Type type, string name, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return type == typeof(Transform) ? go.transform : go.AddComponent(type);
        }

        /// <summary>
        /// The physics' part: the player's collider enters or leaves the object's trigger, and a frame runs.
        /// </summary>
        public void Enter(Component trigger)
        {
            Send(trigger, "OnTriggerEnter");
        }

        public void Exit(Component trigger)
        {
            Send(trigger, "OnTriggerExit");
        }

        void Send(Component trigger, string message)
        {
            // Calls the handler directly, public or not, with the player's collider, then runs one
            // frame so the game can react.
            trigger.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Invoke(trigger, new object[] { player });
            EngineRunner.Frame();
        }
    }
}
