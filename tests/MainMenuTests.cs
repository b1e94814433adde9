using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.game;
using Assets.game.app;
using Assets.game.logic.account;
using DraneTro.Async;
using DraneTro.Purchasing;
using DraneTro.Storage;
using DraneTro.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI.Extensions;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The main menu's jobs as a player runs them: the hub, home, PvP lock, starter pack, settings, rate-us, alerts.
    /// </summary>
    public class MainMenuTests
    {
        [Fact]
        public void Hub_FooterAndSwipesTurnPages_HeaderPlusOpensTheStore_BackAsksToLeave()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                Assert.Contains("goldAmount: 200", game.screen);
                Assert.Contains("ticketAmount: 5", game.screen);
                foreach (var (button, page) in new[] { ("shopButton", 0), ("setsButton", 1), ("collectionButton", 3), ("rouletteButton", 4), ("homeButton", 2) })
                {
                    game.Press(button);
                    Assert.Equal(page, game.Page());
                }
                var camera = UnityEngine.Object.FindObjectOfType<Animator>();
                var panorama = camera.GetFloat("ABState");
                game.host.Swipe(+1);
                game.Wait(1f);
                Assert.Equal(3, game.Page());
                // The focus went to that page: the collection turns the menu's camera to its close view.
                Assert.True(camera.GetFloat("ABState") > panorama);
                game.host.Swipe(-1);
                game.Wait(1f);
                Assert.Contains("[bonusButton]", game.screen);

                game.Press("addTicketsButton");
                Assert.Equal(0, game.Page());

                game.Back();
                Assert.Contains("Do you really want to quit?", game.screen);
                game.Press("positioveButton");
                Assert.DoesNotContain("== AlertBox", game.screen);
                game.Back();
                game.Press("negativeButton");
                Assert.True(EngineRunner.quitRequested);
            }
        }

        [Fact]
        public void Home_ShowsQuestBonusCountdownStarterPack_PlayOpensTheLevelMap()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                Assert.Contains("questTitle: Quest 1/4", game.screen);
                Assert.Contains("questText: Earn 100 gold", game.screen);
                Assert.Contains("questNumber: 0/100", game.screen);
                Assert.Matches(@"\[bonusButton\]\s+timeLeftText: \d+s", game.screen);
                Assert.Matches(@"\[starterpackButton\][^\[]+starterpackTimeLeft: (1h 0m|59m \d+s)", game.screen);
                Assert.Contains("[pvpButton]", game.screen);

                game.Press("playButton");
                Assert.Contains("== levelsMap", game.screen);
            }
        }

        [Fact]
        public void PvpLock_ShowsItsRequirement()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                game.Press("pvpButton");
                Assert.Contains("requirementText: Collect all sets to unlock PvP: 0/4", game.screen);
                game.Press("closeButton");
                Assert.DoesNotContain("== pvpLock", game.screen);
            }
        }

        [Fact]
        public void StarterPack_UnpaidPurchaseEndsInTheError_PaidLandsItsAwardsAndTheOfferGoes()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                game.Press("starterpackButton");
                Assert.Contains("priceText: 1.99 USD", game.screen);
                game.Press("buyButton");
                Assert.Contains("Something went wrong: PaymentDeclined", game.screen);
                game.Press("closeButton");
                var account = game.Resolve<IAccount>();
                Assert.False(account.HasKnife("knife_pirate"));
                Assert.Contains("[starterpackButton]", game.screen);

                StandInStore.MarkPaid("game.starterpack");
                game.Press("starterpackButton");
                game.Press("buyButton");
                while (game.host.Press("grabButton"))
                {
                    game.Wait(1f);
                }
                Assert.True(account.HasKnife("knife_pirate") && account.HasCharacter("character_pirate") && account.HasBox("box_pirate"), game.screen);
                Assert.DoesNotContain("[starterpackButton]", game.screen);
            }
        }

        [Fact]
        public void Settings_MuteLanguageAuthorsRestoreAndQuestSkip_MuteStaysAfterARestart()
        {
            if (Isolated.Enter(this)) return;
            var dir = MenuDriver.NewSaveDir();
            var game = GameDriver.BootToMenu(dir);
            game.Press("settingsButton");
            game.Press("soundButton");
            game.Press("effectsButton");
            Assert.Contains("soundText: Off", game.screen);
            Assert.Contains("effectsText: Off", game.screen);

            game.Press("langButton");
            Assert.Contains("langText: Русский", game.screen);
            Assert.Contains("socialText: Не подключено", game.screen);
            game.Back();
            Assert.DoesNotContain("== settings", game.screen);
            game.Press("settingsButton");
            game.Press("langButton");
            Assert.Contains("langText: English", game.screen);

            game.Press("authorsButton");
            Assert.Contains("== authors", game.screen);
            game.Back();
            game.Press("restoreButton");
            Assert.Contains("message: Purchases restored: 0", game.screen);
            game.Press("positioveButton");

            game.Press("skipQuestButton");
            Assert.Contains("Complete this quest now for 100 gold?", game.screen);
            game.Press("positioveButton");
            game.Wait(5f);
            Assert.Contains("questTitle: Quest 2/4", game.screen);
            Assert.Equal(100, game.Resolve<IAccount>().gold.value);

            EngineRunner.SendApplicationPause(true);
            Isolated.Call(this, nameof(SettingsAfterRestart), dir);
        }

        void SettingsAfterRestart(string dir)
        {
            using (var game = GameDriver.BootToMenu(dir))
            {
                game.Press("settingsButton");
                Assert.Contains("soundText: Off", game.screen);
                Assert.Contains("effectsText: Off", game.screen);
                Assert.Contains("questTitle: Quest 2/4", game.screen);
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
                Assert.True(storage.HasKey("Ach_1") && local.HasKey("dailyBonusCurrentDay"));
                game.Press("settingsButton");
                game.Press("resetAccountButton");
                Assert.Contains("All your progress will be deleted and the game will close.", game.screen);
                game.Press("positioveButton");
                Assert.True(EngineRunner.quitRequested);
                Assert.False(storage.HasKey("Ach_1") || local.HasKey("dailyBonusCurrentDay"));
                Assert.DoesNotContain("dailyBonus", File.ReadAllText(Path.Combine(game.saveDir, "PlayerPrefs.json")));
            }
        }

        [Fact]
        public void RateUs_AfterTheFifthResult_FewerStarsOnlyReport_CancelCountsAgain_FiveStarsOpenTheStoreForGood()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                var rateUs = MenuDriver.Service("Assets.game.logic.rateUs.RateUs");
                Func<bool> shouldShow = () => (bool)MenuDriver.Get(rateUs, "shouldShowRateUs");
                Action levelsDone = () =>
                {
                    for (var i = 0; i < 5; i++)
                    {
                        MenuDriver.Call(rateUs, "OnNewLevelComplete");
                    }
                };
                levelsDone();
                Assert.True(shouldShow());

                game.OpenRateUs();
                game.Back();
                Assert.Contains("== rateUs", game.screen);
                Assert.False(game.host.Press("rateUsButton"));
                game.Press("star3");
                Assert.Matches(@"\[star3\]\s+on: \*", game.screen);
                game.Press("rateUsButton");
                Assert.DoesNotContain("== rateUs", game.screen);
                Assert.Null(EngineRunner.lastOpenedUrl);
                Assert.True(shouldShow());

                game.OpenRateUs();
                game.Press("cancelButton");
                Assert.False(shouldShow());
                levelsDone();
                game.OpenRateUs();
                game.Press("star5");
                game.Press("rateUsButton");
                Assert.Equal(game.Resolve<AppSettings>().storeUrl, EngineRunner.lastOpenedUrl);
                levelsDone();
                Assert.False(shouldShow());
            }
        }

        [Fact]
        public void Alerts_ANonCancellableAlertIgnoresBack_TheNoTicketAlertOffersTheStore()
        {
            if (Isolated.Enter(this)) return;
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

    /// <summary>
    /// Helpers of the main menu's tests: boots to the home page past the first start's week bonus, reads the hub's
    /// page, and reaches the game's internal classes by name.
    /// </summary>
    static class MenuDriver
    {
        public static string NewSaveDir()
        {
            return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        }

        public static void WaitFor(this GameDriver game, string text)
        {
            Assert.True(EngineRunner.RunUntil(() => game.Shows(text), 10f), "no " + text + " on:\n" + game.screen);
            game.Wait(0.5f);
        }

        public static int Page(this GameDriver game)
        {
            return game.host.canvas.GetComponentsInChildren<HorizontalScrollSnap>().Single().CurrentPage;
        }

        /// <summary>
        /// An unobserved failed future, as a failing game chain leaves it: the app's error handler gets it.
        /// </summary>
        public static void Fail(this GameDriver game, object exception)
        {
            var error = exception as Exception ?? (Exception)Activator.CreateInstance(typeof(GameLoop).Assembly.GetType((string)exception), true);
            Future.Error(error);
            game.Wait(1f);
        }

        /// <summary>
        /// What the level result does when the rate-us counter asks for it.
        /// </summary>
        public static void OpenRateUs(this GameDriver game)
        {
            var command = typeof(GameLoop).Assembly.GetType("Assets.game.scenes.commands.ShowRateUsCommand");
            Call(Activator.CreateInstance(command, Service("Assets.game.IAppRouter")), "Execute");
            game.Wait(1f);
        }

        public static object Service(string typeName)
        {
            var type = typeof(GameLoop).Assembly.GetType(typeName);
            return typeof(Locator).GetMethod("Resolve", Type.EmptyTypes).MakeGenericMethod(type).Invoke(null, null);
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
        }

        public static object Get(object target, string property)
        {
            return target.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
        }
    }
}
