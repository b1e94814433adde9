/*
 * Tests the account, the stored values and the starter pack through the real rules classes, with
 * services resolved from the Locator after a boot. SavedProgress opens a second JsonFileStorage on
 * the progress file with the app's path and XorCrypt key, so the assertions read what is on disk
 * rather than the live storage. SetTime writes a DateTime value into any storage, which lets the
 * starter pack's activation time be placed in the past.
 */
using System;
using System.IO;
using Assets.game;
using Assets.game.logic;
using Assets.game.logic.account;
using Assets.game.logic.starterpack;
using Assets.game.model.shared.award;
using Assets.game.model.starterpack;
using DraneTro.Config;
using DraneTro.Security.Crypt;
using DraneTro.Storage;
using DraneTro.Storage.Json;
using DraneTro.Unity;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rules layer through the real classes and the real data: the game is booted to its main menu and the services
    /// are taken from the Locator (or built from the config as App builds them, where a test needs a fresh one).
    /// </summary>
    public class RulesTests
    {
        static IStorage storage
        {
            get { return Locator.Resolve<IStorage>(); }
        }

        static IConfig config
        {
            get { return Locator.Resolve<IConfig>(); }
        }

        /// <summary>
        /// The progress file as a later start reads it.
        /// </summary>
        static JsonFileStorage SavedProgress()
        {
            var app = Locator.Resolve<AppSettings>();
            return new JsonFileStorage(Path.Combine(Application.persistentDataPath, app.progressPath), new XorCrypt(app.progressCryptKey));
        }

        static void SetTime(IStorage target, string key, DateTime time)
        {
            target.DateTimeValue(key).value = time;
        }

        [Fact]
        public void Account_awards_spends_and_saves_to_its_encrypted_file()
        {
            if (Isolated.Enter(this)) return;
            using (GameDriver.Boot())
            {
                var account = Locator.Resolve<IAccount>();
                Assert.Equal(200, account.gold.value);

                account.AddAward(AwardDef.NewGoldAward(100));
                account.AddAward(AwardDef.NewKnifeAward("knife_pirate"));
                // The pirate knife is granted twice, but the saved list below holds it only once.
                account.AddAward(AwardDef.NewKnifeAward("knife_pirate"));
                // An award is saved at once; spending waits for the next save.
                account.DecrementGold(250);
                // The saved file still shows 200 + 100 = 300, although the account now holds 50
                // after spending 250.
                Assert.Equal(300, SavedProgress().GetInt("gold", 0));
                // 51 is more than the 50 held, and 6 tickets are more than the 5 held, so both
                // throw. Activating a knife that is not owned throws ArgumentException.
                Assert.Throws<InvalidOperationException>(() => account.DecrementGold(51));
                Assert.Throws<InvalidOperationException>(() => account.DecrementTicket(6));
                account.ActivateKnife("knife_pirate");
                Assert.Throws<ArgumentException>(() => account.ActivateKnife("knife_laser"));
                storage.Save();

                var saved = SavedProgress();
                Assert.Equal(50, saved.GetInt("gold", 0));
                Assert.Equal("knife_default|knife_pirate", saved.GetString("k", null));
                Assert.Equal("knife_pirate", saved.GetString("ak", null));
                var file = File.ReadAllText(Path.Combine(Application.persistentDataPath, Locator.Resolve<AppSettings>().progressPath));
                // The encryption keeps the knife ids out of the raw file text.
                Assert.DoesNotContain("knife_pirate", file);
            }
        }

        [Fact]
        public void Stored_atoms_read_back_what_was_written()
        {
            if (Isolated.Enter(this)) return;
            var target = new JsonFileStorage(Path.Combine(MenuDriver.NewSaveDir(), "atoms.dat"), new XorCrypt("k"));
            var count = target.NullableUIntValue("n");
            count.value = 3;
            // Setting the value back to null must be read as null through a fresh accessor, not as
            // the earlier 3.
            count.value = null;
            Assert.Null(target.NullableUIntValue("n").value);

            var utc = new DateTime(2026, 12, 14, 18, 0, 0, DateTimeKind.Utc);
            SetTime(target, "t", utc);
            var read = target.DateTimeValue("t").value;
            Assert.Equal(utc, read);
            // The value must come back as the same instant and still marked as UTC.
            Assert.Equal(DateTimeKind.Utc, read.Kind);
        }

        [Fact]
        public void Starter_pack_is_offered_for_the_first_hour_of_each_day()
        {
            if (Isolated.Enter(this)) return;
            using (GameDriver.Boot())
            {
                var def = new StarterpackDef(config.GetRawNode(Defines.Config.Starterpack));
                Func<double, Starterpack> activatedMinutesAgo = minutes =>
                {
                    // The activation time is set in local time, minutes before now. A new
                    // Starterpack is then built so it reads that stored time.
                    SetTime(storage, "spack.at", DateTime.Now.AddMinutes(-minutes));
                    return new Starterpack(def);
                };

                var pack = activatedMinutesAgo(30);
                Assert.True(pack.isCurrentActive);
                // Activated 30 minutes ago, the pack is active with about 30 minutes of its hour
                // left. After 61 minutes it is inactive and has no time left.
                Assert.InRange(pack.currentActiveTimeLeft.Value.TotalMinutes, 29.9, 30);
                pack = activatedMinutesAgo(61);
                Assert.False(pack.isCurrentActive);
                Assert.Null(pack.currentActiveTimeLeft);
                // A day plus 10 minutes later the hour starts over: the pack is active again with
                // about 50 minutes left.
                pack = activatedMinutesAgo(24 * 60 + 10);
                Assert.True(pack.isCurrentActive);
                Assert.InRange(pack.currentActiveTimeLeft.Value.TotalMinutes, 49.9, 50);
            }
        }
    }
}
