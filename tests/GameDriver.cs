using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.game.app;
using DraneTro.Async;
using DraneTro.Unity;
using UnityEngine;
using UnityEngine.UI.Extensions;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Boots the game through the host (GameLoop, the real Resources data) in a fresh save folder and plays it as a
    /// player would: presses buttons by name, the back key, waits. Use inside an isolated test.
    /// </summary>
    public sealed class GameDriver : IDisposable
    {
        public readonly GameHost host = new GameHost();
        public readonly string saveDir;

        GameDriver(string saveDir)
        {
            this.saveDir = saveDir ?? MenuDriver.NewSaveDir();
        }

        /// <summary>
        /// Starts the game and waits <paramref name="wait"/> seconds on the preloader. With <paramref name="toMainMenu"/>,
        /// answers the first start's questions (anonymous play, the ads notice) and waits until the main menu is up.
        /// </summary>
        public static GameDriver Boot(string saveDir = null, bool toMainMenu = true, float wait = 3f)
        {
            var driver = new GameDriver(saveDir);
            GoogleMobileAds.Api.RewardBasedVideoAd.Instance.OnAdRewarded += (sender, reward) => driver.rewardedAds++;
            ServerTests.KeepOffTheSettingsAddress();
            driver.host.Boot(driver.saveDir);
            driver.Wait(wait);
            if (toMainMenu)
            {
                driver.ToMainMenu();
            }
            return driver;
        }

        /// <summary>
        /// Boots to the main menu and closes the week bonus that the first start of a day offers over it.
        /// </summary>
        public static GameDriver BootToMenu(string saveDir = null)
        {
            var driver = Boot(saveDir);
            if (driver.Shows("== weekbonus"))
            {
                driver.Back();
            }
            return driver;
        }

        /// <summary>
        /// The rewarded ads watched since the boot.
        /// </summary>
        public int rewardedAds { get; private set; }

        public void ToMainMenu()
        {
            // The sign-in question and the ads notice come on the first start only.
            if (Shows("[authButton]") && host.Press("playButton"))
            {
                Wait(1f);
            }
            if (Shows("== AlertBox_ads") && host.Press("positioveButton"))
            {
                Wait(1f);
            }
            // The week bonus may already cover the menu.
            Assert.True(EngineRunner.RunUntil(() => Shows("== MainScrollView") || Shows("== weekbonus"), 30f), "no main menu:\n" + screen);
            Wait(1f);
        }

        public string screen
        {
            get { return host.Screen(); }
        }

        public bool Shows(string text)
        {
            return screen.Contains(text);
        }

        /// <summary>
        /// Presses the button and lets a second of frames run.
        /// </summary>
        public void Press(string name, int index = 0)
        {
            Assert.True(host.Press(name, index), "no active button " + name + " on:\n" + screen);
            Wait(1f);
        }

        public void Back()
        {
            host.Back();
            Wait(1f);
        }

        public void Wait(float seconds)
        {
            host.Frames(seconds);
        }

        public T Resolve<T>()
        {
            return Locator.Resolve<T>();
        }

        public T Resolve<T>(string name)
        {
            return Locator.Resolve<T>(name);
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(saveDir, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// Helpers of the tests that drive the game: a new save folder, the hub's page, the rate-us counter, and the game's
    /// internal classes reached by name.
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

        /// <summary>
        /// The game's rate-us counter (an internal service), told of that many more levels completed.
        /// </summary>
        public static object RateUs(int levelsDone)
        {
            var rateUs = Service("Assets.game.logic.rateUs.RateUs");
            for (var i = 0; i < levelsDone; i++)
            {
                Call(rateUs, "OnNewLevelComplete");
            }
            return rateUs;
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
