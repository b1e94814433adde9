/*
 * These tests play the bonus screens through GameDriver and check screen dumps with regexes and
 * gold on IAccount. A new save starts with 200 gold, as 200 + 50 = 250 and 200 + 75 = 275 show. To
 * reach the next day or the end of a timer, a test writes a time into storage, sends an
 * application pause and boots a new session on the same folder through Isolated.Call.
 */
using System;
using Assets.game.logic.account;
using Assets.game.logic.adsTimeBonus;
using Assets.game.logic.weekBonus;
using Assets.utils;
using DraneTro.Storage;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The week (daily login) bonus and the ads time bonus: as a player takes them, then their day and timer rules.
    /// </summary>
    public class BonusTests
    {
        /// <summary>
        /// On the first start, day 1 pays 50 for 250 gold. No bonus comes until the next day, when
        /// day 2 pays 100 for 350.
        /// </summary>
        [Fact]
        public void WeekBonus_OfferedOnTheFirstStartOfADay_OneGrabADay_TheNextDayOffersTheNextAward()
        {
            if (Isolated.Enter(this)) return;
            var dir = MenuDriver.NewSaveDir();
            var game = GameDriver.Boot(dir);
            // \s+ lets the fields of one day be split by line breaks in the screen dump.
            Assert.Matches(@"dayText: Day 1\s+today: Today\s+amount: x50", game.screen);
            Assert.Matches(@"dayText: Day 2\s+tomorrow: Tomorrow\s+amount: x100", game.screen);
            // The first press shows the award popup with x50; gold is checked only after the
            // second press.
            game.Press("grabButton");
            Assert.Contains("title: Daily bonus!", game.screen);
            Assert.Contains("amountText: x50", game.screen);
            game.Press("grabButton");
            Assert.Equal(250, game.Resolve<IAccount>().gold.value);
            Assert.Contains("goldAmount: 250", game.screen);

            // Until tomorrow the screen counts down and the menu offers nothing.
            MenuDriver.Call(MenuDriver.Service("Assets.game.IAppRouter"), "OpenWeekBonus");
            game.Wait(1f);
            // The bonus was just grabbed, so the countdown to the next one shows 23h 59m.
            Assert.Matches(@"label: Next bonus in\s+timeLeft: 23h 59m", game.screen);
            Assert.DoesNotContain("[grabButton]", game.screen);
            game.Back();
            game.Press("playButton");
            game.Back();
            game.Wait(2f);
            // Back on the main menu the bonus button stays, but the week bonus screen does not
            // come up again.
            Assert.Contains("[bonusButton]", game.screen);
            Assert.DoesNotContain("== weekbonus", game.screen);

            // Setting dailyBonusNextBonusTime one minute in the past, in "localstorage", makes the
            // next boot find the next bonus due.
            game.Resolve<IStorage>("localstorage").SetString("dailyBonusNextBonusTime", DateTimeUtils.Stringify(DateTime.Now.AddMinutes(-1)));
            EngineRunner.SendApplicationPause(true);
            Isolated.Call(this, nameof(WeekBonusNextDay), dir);
        }

        void WeekBonusNextDay(string dir)
        {
            using (var game = GameDriver.Boot(dir, toMainMenu: false))
            {
                Assert.True(EngineRunner.RunUntil(() => game.Shows("== weekbonus"), 30f), game.screen);
                game.Wait(1f);
                Assert.Matches(@"dayText: Day 1\s+taken: Taken", game.screen);
                Assert.Matches(@"dayText: Day 2\s+today: Today\s+amount: x100", game.screen);
                game.Press("grabButton");
                Assert.Contains("amountText: x100", game.screen);
                game.Press("grabButton");
                Assert.Equal(350, game.Resolve<IAccount>().gold.value);

                // Past the last day's award no bonus comes again.
                var bonus = game.Resolve<WeekBonus>();
                // With currentDay set to daysCount, activating the next bonus leaves no time to a
                // next one and nothing to grab.
                bonus.currentDay.value = bonus.daysCount;
                bonus.ActivateNextBonus();
                Assert.Null(bonus.timeToNextBonus.value);
                Assert.False(bonus.canGetNextBonus.value);
            }
        }

        /// <summary>
        /// Before the 30-minute timer ends, a video skips the wait and pays 75. With no video left,
        /// the game says so. Once the timer has passed, the gift pays 37 with no video asked.
        /// </summary>
        [Fact]
        public void AdsTimeBonus_AnAdSkipsTheWait_NoVideoSaysSo_WhenTheTimerEndsTheGiftNeedsNoAd()
        {
            if (Isolated.Enter(this)) return;
            var dir = MenuDriver.NewSaveDir();
            var game = GameDriver.BootToMenu(dir);
            // In a new save the timer is still running and shows only seconds.
            Assert.Matches(@"timeLeftText: \d+s", game.screen);
            // The first video is loaded already; no other comes.
            MobileAds.standInNoFill = true;
            game.Press("bonusButton");
            Assert.Contains("message: Watch a video to get your bonus now?", game.screen);
            game.Press("positioveButton");
            Assert.Contains("title: Your reward", game.screen);
            Assert.Contains("amountText: x75", game.screen);
            game.Press("grabButton");
            Assert.Equal(275, game.Resolve<IAccount>().gold.value);
            // The timer restarts after the reward, so 29 minutes and some seconds remain.
            Assert.Matches(@"timeLeftText: 29m \d+s", game.screen);

            game.Press("bonusButton");
            game.Press("positioveButton");
            // standInNoFill is still set, so no second video loads and the no-video alert shows.
            Assert.Contains("title: No videos", game.screen);
            game.Press("positioveButton");

            // "dbl" is set 31 minutes back, past the 30 minutes the timer showed, so the next
            // session finds the timer ended.
            game.Resolve<IStorage>().SetString("dbl", DateTimeUtils.Stringify(DateTime.Now.AddMinutes(-31)));
            EngineRunner.SendApplicationPause(true);
            Isolated.Call(this, nameof(AdsTimeBonusTimerEnded), dir);
        }

        /// <summary>
        /// GrantFirst gives the free gift at once, and the test checks that it survives a restart
        /// on the same folder.
        /// </summary>
        [Fact]
        public void AdsTimeBonus_AGrantedFirstBonusIsStillThereAfterARestart()
        {
            if (Isolated.Enter(this)) return;
            var dir = MenuDriver.NewSaveDir();
            var game = GameDriver.BootToMenu(dir);
            Assert.DoesNotContain("gift: Free gold!", game.screen);
            game.Resolve<AdsTimeBonus>().GrantFirst();
            EngineRunner.SendApplicationPause(true);
            Isolated.Call(this, nameof(AdsTimeBonusGranted), dir);
        }

        void AdsTimeBonusGranted(string dir)
        {
            using (var game = GameDriver.BootToMenu(dir))
            {
                Assert.Contains("gift: Free gold!", game.screen);
            }
        }

        void AdsTimeBonusTimerEnded(string dir)
        {
            using (var game = GameDriver.BootToMenu(dir))
            {
                // With the timer over, the gift is on the menu and the bonus button pays it with
                // no alert box: 275 + 37 = 312.
                Assert.Contains("gift: Free gold!", game.screen);
                game.Press("bonusButton");
                Assert.DoesNotContain("== AlertBox", game.screen);
                Assert.Contains("amountText: x37", game.screen);
                game.Press("grabButton");
                Assert.Equal(312, game.Resolve<IAccount>().gold.value);
            }
        }

    }
}
