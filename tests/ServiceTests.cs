using System;
using System.IO;
using Assets.game.logic.adsTimeBonus;
using DraneTro.Async;
using HockeyApp;
using SimpleAndroidNotifications;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Reminder notifications, analytics, crash reports.
    /// </summary>
    public class ServiceTests
    {
        [Fact]
        public void PausingOrQuittingSchedulesTheBonusRemindersAndResumingCancelsThem()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.Boot())
            {
                // Read once and checked again after each pause and resume, so this is the
                // collection the manager keeps changing.
                var scheduled = NotificationManager.Instance.standInScheduled;
                Assert.Empty(scheduled);
                EngineRunner.SendApplicationPause(true);
                var adsBonusLeft = game.Resolve<AdsTimeBonus>().timeLeft.value;
                Assert.Equal("Your free gold is ready!", scheduled[1].Message);
                // The delay may exceed the ads bonus time, read just after the pause, by at most
                // one second.
                Assert.InRange(scheduled[1].Delay, adsBonusLeft, adsBonusLeft + TimeSpan.FromSeconds(1));
                // The first day's bonus is waiting: the reminder comes after 30 minutes.
                Assert.Equal("Your first daily bonus is waiting!", scheduled[2].Message);
                Assert.Equal(TimeSpan.FromMinutes(30), scheduled[2].Delay);

                EngineRunner.SendApplicationPause(false);
                Assert.Empty(scheduled);

                game.Press("grabButton");
                Application.Quit();
                Assert.Equal("Your daily bonus is waiting!", scheduled[2].Message);
                // Once the daily bonus is taken, the next one is about a day away. The range
                // allows for the time that passes during the test.
                Assert.InRange(scheduled[2].Delay, TimeSpan.FromHours(23.9), TimeSpan.FromHours(24));
                // After the quit, only these two reminders are queued.
                Assert.Equal(2, scheduled.Count);
            }
        }

        [Fact]
        public void AnEventTheGameReportsReachesBothAnalyticsSdksWithItsParameters()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.Boot())
            {
                var devToDev = DevToDev.Analytics.standInCalls;
                var appMetrica = AppMetrica.standInEvents;
                // Cleared after boot, so only the events of the press below are checked.
                devToDev.Clear();
                appMetrica.Clear();
                game.Press("grabButton"); // the week bonus
                Assert.Contains(devToDev, c => c.argument == "GrabWeekBonus" && (int)c.parameters["day"] == 1);
                Assert.Contains(appMetrica, e => e.message == "GrabWeekBonus" && (int)e.parameters["day"] == 1);
            }
        }

        [Fact]
        public void AnUnhandledExceptionIsReportedToTheCrashReporter()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.Boot())
            {
                // A failed future with no handler. The wait lets the frame loop report it to the
                // crash reporter and the error alert.
                Future.Error(new InvalidDataException("boom")); // a failure nothing handles
                game.Wait(1f);
                Assert.Contains(CrashReporter.reports, r => r.condition.Contains("boom"));
                Assert.Contains("Something went wrong: boom", game.screen);
            }
        }
    }
}
