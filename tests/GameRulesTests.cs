/*
 * Checks the level rules on live game objects: a fan's push on a body built by hand, star
 * thresholds and best-result saving played through the real boot, gold for newly earned stars,
 * chapter unlocking from the map, and the pause mask on a bare level scene. Each test first
 * re-enters itself through Isolated.Enter. It then either boots with LevelScene.Boot and drives
 * the game by button names and printed screen text, or builds objects itself and steps frames with
 * EngineRunner. Account data is seeded straight through IAccount before the map or level opens, so
 * the screen shows the case under test.
 */
using Assets.game.logic.account;
using Assets.game.model.shared.award;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rules the level jobs rest on: star thresholds and the best result kept, star rewards, chapter unlocks and the
    /// pause mask.
    /// </summary>
    public class GameRulesTests
    {
        [Fact]
        public void AFanThatIsOnBlowsThePlayerUpStrongestAtItsBase()
        {
            if (Isolated.Enter(this)) return;
            var fan = new GameObject("Fan").AddComponent<PhysFan>();
            fan.gameObject.AddComponent<BoxCollider>();
            // The fan's bounds come from this scale on a unit BoxCollider, so -5 is the base the
            // tests push at and 0 is the middle.
            fan.transform.localScale = new Vector3(4f, 10f, 4f);
            fan.fan = new GameObject("Propeller");
            fan.directionWind = PhysFan.DirectionType.Up;
            // A straight curve from 0 to 1; the last assertion compares the push at the base with
            // the push at the middle against it.
            fan.softStrength = new AnimationCurve { keys = new[] { new Keyframe { time = 0f, value = 0f }, new Keyframe { time = 1f, value = 1f } } };
            // Tagged "Player", as the character built in LevelScene is.
            var player = new GameObject("Player") { tag = "Player" };
            var body = player.AddComponent<Rigidbody>();
            var collider = player.AddComponent<BoxCollider>();
            EngineRunner.Frame(); // Start reads the fan's bounds: y from -5 to 5
            // Places the player at a height, calls the fan's trigger handler once by reflection
            // and returns the change in vertical velocity. No frame runs between the two reads, so
            // the change comes from that call alone.
            System.Func<float, float> push = height =>
            {
                player.transform.position = new Vector3(0f, height, 0f);
                var before = body.velocity.y;
                MenuDriver.Call(fan, "OnTriggerStay", collider);
                return body.velocity.y - before;
            };
            // With active not yet set, the fan adds nothing even at its base.
            Assert.Equal(0f, push(-5f));
            fan.active = true;
            Assert.True(push(0f) > 0f);
            // The third argument is a precision of 3 decimal places.
            Assert.Equal(2f * push(0f), push(-5f), 3);
        }

        [Fact]
        public void StarsDropAtEachThresholdAndTheBestStarsAndTimeAreKept()
        {
            if (Isolated.Enter(this)) return;
            // LevelScene.Boot has already grabbed any week bonus, so nothing covers the map.
            using (var game = LevelScene.Boot())
            {
                // level_1_1: three stars under 20 s, two under 40 s, else one.
                var level = LevelScene.PlayFirstLevel(game);
                // The clock is GameControl.time; just under 20 s the screen still shows three
                // stars.
                Assert.True(EngineRunner.RunUntil(() => level.game.time >= 19.9f));
                Assert.Contains("stars: 3", game.screen);
                Assert.True(EngineRunner.RunUntil(() => level.game.time >= 20f));
                // A short wait lets the view redraw after the clock crosses the threshold.
                game.Wait(0.1f);
                Assert.Contains("stars: 2", game.screen);
                Assert.True(EngineRunner.RunUntil(() => level.game.time >= 39.9f));
                Assert.Contains("stars: 2", game.screen);
                Assert.True(EngineRunner.RunUntil(() => level.game.time >= 40f));
                game.Wait(0.1f);
                Assert.Contains("stars: 1", game.screen);
                Assert.Contains("timeBar: 0\n", game.screen);
                // Entering the door ends the level and saves the result, one star after more than
                // 40 s.
                level.Enter(level.door);
                var account = game.Resolve<IAccount>();
                Assert.Equal(1, account.GetDataForLevel("level_1_1").stars);
                // replayButton on the result starts the level again; five seconds gives three
                // stars and a time under 10 s, which replaces the one-star result.
                level = LevelScene.Play(game, "replayButton");
                game.Wait(5f);
                level.Enter(level.door);
                var best = account.GetDataForLevel("level_1_1");
                Assert.Equal(3, best.stars);
                Assert.True(best.seconds < 10);

                // Slower and with fewer stars: nothing is saved.
                level = LevelScene.Play(game, "replayButton");
                // About 25 s gives two stars, fewer than the saved three, so the asserts below
                // expect neither field to change.
                game.Wait(25f);
                level.Enter(level.door);
                Assert.Equal(3, account.GetDataForLevel("level_1_1").stars);
                Assert.Equal(best.seconds, account.GetDataForLevel("level_1_1").seconds);
            }
        }

        [Fact]
        public void OnlyStarsNotEarnedBeforePayTheirGold()
        {
            if (Isolated.Enter(this)) return;
            using (var game = LevelScene.Boot())
            {
                // level_1_1's star gold: 30 for the third star, 20 for the second, 10 for the first.
                var account = game.Resolve<IAccount>();
                // A saved one-star result means the first star's 10 gold was already paid.
                account.SaveDataForLevel("level_1_1", new LevelData { stars = 1, seconds = 100 });
                var level = LevelScene.PlayFirstLevel(game);
                level.Enter(level.door);
                // Three stars now: 30 + 20 = 50 for the two new ones.
                Assert.Contains("starsReward: +50\n  label: New stars!", game.screen);
                var gold = account.gold.value;
                LevelScene.Play(game, "replayButton");
                // The account's gold is checked only after the result is left through
                // replayButton, and shows the 50 by then.
                Assert.Equal(gold + 50, account.gold.value);
            }
        }

        [Fact]
        public void AChapterWithAnEarlierLevelNotDoneIsBoughtAndCountsTheStarsOfAllEarlierChapters()
        {
            if (Isolated.Enter(this)) return;
            using (var game = LevelScene.Boot())
            {
                var account = game.Resolve<IAccount>();
                // level_1_3 is left without a result, so chapter 2 is not open for free.
                account.AddLevel("level_1_2");
                account.SaveDataForLevel("level_1_1", new LevelData { stars = 3, seconds = 10 });
                account.SaveDataForLevel("level_1_2", new LevelData { stars = 3, seconds = 10 });
                // Tops the balance up to exactly 500, the price, so it reads 0 after the purchase.
                account.AddAward(AwardDef.NewGoldAward(500 - account.gold.value));
                LevelScene.OpenMap(game);
                // Six stars are enough for chapter 2, but level 3 has no result: the chapter is bought.
                Assert.Contains("allLevelsDone: off\n  enoughStars: on\n  descriptionText: Stars: 6/6", game.screen);
                // Index 1 of unlockButton is the one for chapter 2 here, as the asserts that
                // follow show.
                game.Press("unlockButton", 1);
                Assert.Contains("title: Unlock chapter", game.screen);
                Assert.Contains("positiveText: Unlock for 500", game.screen);
                // The first confirm leads to a purchase question; the second pays.
                game.Press("positioveButton");
                Assert.Contains("message: Buy for 500 gold?", game.screen);
                game.Press("positioveButton");
                Assert.True(account.HasChapter("chapter_2"));
                // Buying adds the skipped level_1_3 as well as the new chapter's first level.
                Assert.True(account.HasLevel("level_1_3") && account.HasLevel("level_2_1"));
                Assert.Equal(0, account.gold.value);
                game.Wait(1f);

                // Chapter 3 counts the stars of chapters 1 and 2 against chapter 2's nine.
                foreach (var key in new[] { "level_1_3", "level_2_1", "level_2_2", "level_2_3" })
                {
                    // One star each: 6 from chapter 1 plus 4 gives the 10 printed below.
                    account.AddLevel(key);
                    account.SaveDataForLevel(key, new LevelData { stars = 1, seconds = 100 });
                }
                // Back leaves the map so that OpenMap can press playButton again and the map
                // redraws with the new data.
                game.Back();
                LevelScene.OpenMap(game);
                Assert.Contains("nameText: Pirate Bay\n  allLevelsDone: off\n  enoughStars: on\n  descriptionText: Stars: 10/9", game.screen);
            }
        }

        [Fact]
        public void EachPauseReasonStopsTheClockUntilItIsClearedAndOnlyGameplayStopsTheHammer()
        {
            if (Isolated.Enter(this)) return;
            // No boot: a LevelScene built directly gives a GameControl with its character and
            // hammer.
            var level = new LevelScene();
            var hammer = level.game.m_characterControl.m_hammer;
            EngineRunner.RunSeconds(1f);
            var time = level.game.time;
            Assert.True(time > 0.9f);

            // Two reasons are set, so clearing one of them leaves the clock held by the other.
            level.game.SetPaused(GameControl.PauseMask.Gameplay, true);
            level.game.SetPaused(GameControl.PauseMask.Chest, true);
            EngineRunner.RunSeconds(1f);
            Assert.Equal(time, level.game.time);
            Assert.False(hammer.enabled);

            // Clearing Gameplay alone brings the hammer back while Chest still holds the clock.
            level.game.SetPaused(GameControl.PauseMask.Gameplay, false);
            EngineRunner.RunSeconds(1f);
            Assert.True(hammer.enabled);
            Assert.True(level.game.IsPaused(GameControl.PauseMask.Chest));
            Assert.Equal(time, level.game.time);

            // Death was never set; clearing it with Chest in one mask leaves no reason at all.
            level.game.SetPaused(GameControl.PauseMask.Chest | GameControl.PauseMask.Death, false);
            EngineRunner.RunSeconds(1f);
            Assert.False(level.game.IsPaused());
            Assert.True(level.game.time > time + 0.9f);
        }
    }
}
