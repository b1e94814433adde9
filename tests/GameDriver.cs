using System;
using System.IO;
using DraneTro.Unity;
using UnityEngine;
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
            this.saveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Starts the game and waits on the preloader. With <paramref name="toMainMenu"/>, answers the first start's
        /// questions (anonymous play, the ads notice) and waits until the main menu is up.
        /// </summary>
        public static GameDriver Boot(string saveDir = null, bool toMainMenu = true)
        {
            var driver = new GameDriver(saveDir);
            GoogleMobileAds.Api.RewardBasedVideoAd.Instance.OnAdRewarded += (sender, reward) => driver.rewardedAds++;
            ServerTests.KeepOffTheSettingsAddress();
            driver.host.Boot(driver.saveDir);
            driver.Wait(3f);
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
}
