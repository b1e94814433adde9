/*
 * Drives the booted game through its main menu by pressing named buttons, swiping, waiting and
 * then checking the text dump in game.screen or the resolved services. Each test body runs only
 * when Isolated.Enter returns false, so a true result skips it. The settings test is the one
 * exception to the using-block pattern: it leaves its first boot open and passes its save
 * directory to SettingsAfterRestart through Isolated.Call, so a second boot of that directory can
 * check what was kept.
 */
using System;
using System.IO;
using Assets.game;
using Assets.game.logic.account;
using DraneTro.Storage;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The main menu's jobs as a player runs them: the hub, home, PvP lock, starter pack, settings, rate-us, alerts.
    /// </summary>
    public class MainMenuTests
    {
        [Fact]
        public void Hub_FooterAndSwipesTurnPages_HeaderPlusOpensTheStore()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                // A fresh account is expected to start with 200 gold and 5 tickets; the quest,
                // roulette and rules tests in this document build their arithmetic on the same
                // figures.
                Assert.Contains("goldAmount: 200", game.screen);
                Assert.Contains("ticketAmount: 5", game.screen);
                // Pages are indexed shop 0, sets 1, home 2, collection 3, roulette 4. Home is
                // pressed last, so the swipes below start from page 2.
                foreach (var (button, page) in new[] { ("shopButton", 0), ("setsButton", 1), ("collectionButton", 3), ("rouletteButton", 4), ("homeButton", 2) })
                {
                    game.Press(button);
                    Assert.Equal(page, game.Page());
                }
                var camera = UnityEngine.Object.FindObjectOfType<Animator>();
                var panorama = camera.GetFloat("ABState");
                // A +1 swipe from home (2) lands on the collection (3). The -1 swipe that follows
                // returns to home, whose bonus button proves the page changed back.
                game.host.Swipe(+1);
                game.Wait(1f);
                Assert.Equal(3, game.Page());
                // The focus went to that page: the collection turns the menu's camera to its close view.
                Assert.True(camera.GetFloat("ABState") > panorama);
                game.host.Swipe(-1);
                game.Wait(1f);
                Assert.Contains("[bonusButton]", game.screen);

                // The header's plus button next to the tickets opens the shop page, index 0.
                game.Press("addTicketsButton");
                Assert.Equal(0, game.Page());
            }
        }

        [Fact]
        public void Home_ShowsQuestBonusCountdownStarterPackAndPvp()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                Assert.Contains("questTitle: Quest 1/4", game.screen);
                Assert.Contains("questText: Earn 100 gold", game.screen);
                Assert.Contains("questNumber: 0/100", game.screen);
                // The bonus countdown is only checked to be some whole number of seconds, because
                // the exact value depends on how long the boot took.
                Assert.Matches(@"\[bonusButton\]\s+timeLeftText: \d+s", game.screen);
                // Either form of the starter pack's countdown is accepted: exactly 1h 0m, or 59
                // minutes and some seconds once a second has passed.
                Assert.Matches(@"\[starterpackButton\][^\[]+starterpackTimeLeft: (1h 0m|59m \d+s)", game.screen);
                Assert.Contains("[pvpButton]", game.screen);
            }
        }

        [Fact]
        public void PvpLock_ShowsItsRequirement()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                game.Press("pvpButton");
                // The requirement counts collected sets against 4, and a fresh account has none.
                Assert.Contains("requirementText: Collect all sets to unlock PvP: 0/4", game.screen);
                game.Press("closeButton");
                Assert.DoesNotContain("== pvpLock", game.screen);
            }
        }

        [Fact]
        public void StarterPack_PaidLandsItsAwardsAndTheOfferGoes()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                game.Press("starterpackButton");
                Assert.Contains("priceText: 1.99 USD", game.screen);
                // The purchase is marked as paid in the test store before the buy button is
                // pressed, so pressing it completes the purchase.
                StandInStore.MarkPaid("game.starterpack");
                game.Press("buyButton");
                // host.Press returns false when no grab button can be pressed, so this loop takes
                // every award screen the pack opens, one after another, waiting a second between
                // them.
                while (game.host.Press("grabButton"))
                {
                    game.Wait(1f);
                }
                var account = game.Resolve<IAccount>();
                Assert.True(account.HasKnife("knife_pirate") && account.HasCharacter("character_pirate") && account.HasBox("box_pirate"), game.screen);
                Assert.DoesNotContain("[starterpackButton]", game.screen);
            }
        }

        [Fact]
        public void Settings_MuteLanguageAuthorsAndQuestSkip_MuteAndLanguageStayAfterARestart()
        {
            if (Isolated.Enter(this)) return;
            // The save directory is created up front and the game is not disposed here, because
            // the same directory has to reach the second boot in SettingsAfterRestart.
            var dir = MenuDriver.NewSaveDir();
            var game = GameDriver.BootToMenu(dir);
            game.Press("settingsButton");
            game.Press("soundButton");
            game.Press("effectsButton");
            Assert.Contains("soundText: Off", game.screen);
            Assert.Contains("effectsText: Off", game.screen);

            // The language button switches between English and Russian. The second press below
            // switches back to English, and the press before the pause leaves the game in Russian
            // for the restart.
            game.Press("langButton");
            Assert.Contains("langText: Русский", game.screen);
            Assert.Contains("socialText: Не подключено", game.screen);
            // Back closes the settings screen, so it has to be opened again before the next
            // language press.
            game.Back();
            Assert.DoesNotContain("== settings", game.screen);
            game.Press("settingsButton");
            game.Press("langButton");
            Assert.Contains("langText: English", game.screen);

            game.Press("authorsButton");
            Assert.Contains("== authors", game.screen);
            game.Back();

            // The quest's price and its rules are in QuestTests; here the settings' own button skips it.
            game.Press("skipQuestButton");
            // positioveButton is the confirm button of the alert the skip raises. The wait gives
            // the completion notices time to play out before the next quest's title is checked.
            game.Press("positioveButton");
            game.Wait(5f);
            Assert.Contains("questTitle: Quest 2/4", game.screen);

            game.Press("langButton");
            // A pause is sent just before the directory is handed to the second boot, so the
            // second boot reads whatever the first one left in that directory.
            EngineRunner.SendApplicationPause(true);
            Isolated.Call(this, nameof(SettingsAfterRestart), dir);
        }

        /// <summary>
        /// Boots again from the first run's directory and expects Russian, both sound toggles off
        /// (shown in Russian), and the quest title, also in Russian, still on quest 2 of 4.
        /// </summary>
        void SettingsAfterRestart(string dir)
        {
            using (var game = GameDriver.BootToMenu(dir))
            {
                game.Press("settingsButton");
                Assert.Contains("langText: Русский", game.screen);
                Assert.Contains("soundText: Выкл", game.screen);
                Assert.Contains("effectsText: Выкл", game.screen);
                Assert.Contains("questTitle: Задание 2/4", game.screen);
            }
        }

        [Fact]
        public void Settings_ResetAccountClearsBothStoragesAndQuits()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                var storage = game.Resolve<IStorage>();
                var local = game.Resolve<IStorage>("localstorage");
                // Both storages must hold a key before the reset, otherwise the later check that
                // the keys are gone would pass without proving anything.
                Assert.True(storage.HasKey("Ach_1") && local.HasKey("dailyBonusCurrentDay"));
                game.Press("settingsButton");
                game.Press("resetAccountButton");
                Assert.Contains("All your progress will be deleted and the game will close.", game.screen);
                game.Press("positioveButton");
                Assert.True(EngineRunner.quitRequested);
                Assert.False(storage.HasKey("Ach_1") || local.HasKey("dailyBonusCurrentDay"));
                // The local storage's key must also be gone from the PlayerPrefs.json file on
                // disk, not only from memory.
                Assert.DoesNotContain("dailyBonus", File.ReadAllText(Path.Combine(game.saveDir, "PlayerPrefs.json")));
            }
        }

        [Fact]
        public void RateUs_AtExactlyTheFifthResult_FewerStarsOnlyReport_CancelCountsAgain_FiveStarsOpenTheStoreForGood()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                // MenuDriver.RateUs is called with a result count. The name of this test ties 5 to
                // the fifth result, and the object it returns exposes shouldShowRateUs, which the
                // lambda reads.
                var rateUs = MenuDriver.RateUs(5);
                Func<bool> shouldShow = () => (bool)MenuDriver.Get(rateUs, "shouldShowRateUs");
                Assert.True(shouldShow());

                game.OpenRateUs();
                // Back does not close the rate-us dialog, and its rate button cannot be pressed
                // until a star is chosen.
                game.Back();
                Assert.Contains("== rateUs", game.screen);
                Assert.False(game.host.Press("rateUsButton"));
                game.Press("star3");
                Assert.Matches(@"\[star3\]\s+on: \*", game.screen);
                // With three stars the dialog closes without opening any URL, and it is still due
                // at the fifth result. It is not due at count 1.
                game.Press("rateUsButton");
                Assert.DoesNotContain("== rateUs", game.screen);
                Assert.Null(EngineRunner.lastOpenedUrl);
                Assert.True(shouldShow());
                MenuDriver.RateUs(1);
                Assert.False(shouldShow());

                game.OpenRateUs();
                // After a cancel, the dialog is due again when the count reaches 5 once more.
                game.Press("cancelButton");
                MenuDriver.RateUs(5);
                Assert.True(shouldShow());
                game.OpenRateUs();
                game.Press("star5");
                game.Press("rateUsButton");
                // Five stars open the configured store URL, and after that the dialog is not due
                // at count 6.
                Assert.Equal(game.Resolve<AppSettings>().storeUrl, EngineRunner.lastOpenedUrl);
                MenuDriver.RateUs(6);
                Assert.False(shouldShow());
            }
        }

        [Fact]
        public void Alerts_ANonCancellableAlertIgnoresBack_TheNoTicketAlertOffersTheStore()
        {
            if (Isolated.Enter(this)) return;
            // This boot stops before the main menu, so the play button raises the ads alert. A
            // Back press leaves that alert on screen.
            using (var game = GameDriver.Boot(toMainMenu: false))
            {
                game.Press("playButton");
                Assert.Contains("== AlertBox_ads", game.screen);
                game.Back();
                Assert.Contains("== AlertBox_ads", game.screen);
                game.ToMainMenu();
                game.Back();

                // Each exception's alert is in AppTests; here the ticket alert's button opens the store.
                game.Fail("Assets.game.NoEnoughtTicketException");
                Assert.Contains("message: Get more tickets in the store.", game.screen);
                game.Press("positioveButton");
                Assert.Equal(0, game.Page());
            }
        }
    }
}
