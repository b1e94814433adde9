using System;
using System.IO;
using System.Linq;
using Assets.game;
using Assets.game.logic;
using Assets.game.logic.account;
using Assets.game.logic.ads;
using Assets.game.logic.adsTimeBonus;
using Assets.game.logic.itemRepo;
using Assets.game.logic.levelsRepo;
using Assets.game.logic.roulette;
using Assets.game.logic.starterpack;
using Assets.game.logic.storeRepo;
using Assets.game.logic.weekBonus;
using Assets.game.model.adsTimeBonus;
using Assets.game.model.item;
using Assets.game.model.shared.award;
using Assets.game.model.starterpack;
using Assets.game.model.weekBonus;
using DraneTro.Ads;
using DraneTro.Async;
using DraneTro.Config;
using DraneTro.Purchasing.Unity;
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

        static AwardDef Result(Future<AwardDef> future)
        {
            AwardDef result = null;
            future.Then(award => { result = award; });
            Assert.NotNull(result);
            return result;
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
                // An award is saved at once; spending waits for the next save.
                account.DecrementGold(250);
                Assert.Equal(300, SavedProgress().GetInt("gold", 0));
                Assert.Throws<InvalidOperationException>(() => account.DecrementGold(51));
                account.ActivateKnife("knife_pirate");
                Assert.Throws<ArgumentException>(() => account.ActivateKnife("knife_laser"));
                storage.Save();

                var saved = SavedProgress();
                Assert.Equal(50, saved.GetInt("gold", 0));
                Assert.Equal("knife_default|knife_pirate", saved.GetString("k", null));
                Assert.Equal("knife_pirate", saved.GetString("ak", null));
                var file = File.ReadAllText(Path.Combine(Application.persistentDataPath, Locator.Resolve<AppSettings>().progressPath));
                Assert.DoesNotContain("knife_pirate", file);
            }
        }

        [Fact]
        public void Roulette_spin_takes_the_fee_raises_it_and_counts_its_category()
        {
            if (Isolated.Enter(this)) return;
            using (GameDriver.Boot())
            {
                var account = Locator.Resolve<IAccount>();
                var roulette = Locator.Resolve<Roulette>();
                // The first prize is forced to character_knight until it is owned: owned, the odds are the plain ones.
                account.AddAward(AwardDef.NewCharacterAward("character_knight"));
                var categories = roulette.GetCategories();
                var total = categories.Sum(c => c.count);
                Assert.All(categories, c => Assert.Equal((float)c.count / total, c.probability));

                var award = Result(account.SpinRoulette(SpinType.Gold));

                Assert.Equal(200 - 150 + (award.type == AwardType.Gold ? award.amount : 0), account.gold.value);
                Assert.Equal(300, account.spinGoldFee.value);
                roulette.Refresh();
                var won = categories.Single(c => storage.GetInt(roulette.def.key + c.name, 0) == 1);
                Assert.Equal(won.type, award.type.GetAwardTypeKey());
                // (count - won) / (total - spins) for every category.
                Assert.All(categories, c => Assert.Equal((float)(c.count - (c == won ? 1 : 0)) / (total - 1), c.probability));
                var saved = SavedProgress();
                Assert.Equal(1, saved.GetInt("sg", 0));
                Assert.Equal(1, saved.GetInt(roulette.def.key + won.name, 0));
            }
        }

        [Fact]
        public void Ad_rules_let_a_placement_through_and_then_not()
        {
            if (Isolated.Enter(this)) return;
            // Not disposed: the second session starts on its save folder (and deletes it).
            var game = GameDriver.Boot();
            var ads = Locator.Resolve<Ads>();
            var account = Locator.Resolve<IAccount>();
            var service = Locator.Resolve<IAdsService>();

            // roulette_gold_fee_percent: open while gold is short of the spin fee (150) but above 10% of it.
            Assert.False(ads.IsRouletteRewardedReady);
            account.TakeGold(180);
            Assert.True(ads.IsRouletteRewardedReady);
            ads.ShowRouletteRewarded();
            game.Wait(1f);
            Assert.Equal(150, account.gold.value);
            Assert.False(ads.IsRouletteRewardedReady);

            // interval_minutes: five ads time bonus ads an hour, their times kept under "ads.daily".
            for (var i = 0; i < 5; i++)
            {
                Assert.True(ads.IsAdsTimeBonusRewardedReady);
                ads.ShowAdsTimeBonusRewarded();
                game.Wait(1f);
            }
            Assert.True(service.isRewardedAdAvailable);
            Assert.False(ads.IsAdsTimeBonusRewardedReady);

            // compare: the banner waits for the second session (sessions_count >= 2).
            ads.CheckBanner();
            game.Wait(1f);
            Assert.False(service.isBannerShown);
            storage.Save();
            Isolated.Call(this, nameof(SecondSession), game.saveDir);
        }

        void SecondSession(string dir)
        {
            // Nothing to answer now: GameDriver.ToMainMenu would press the menu's own Play.
            using (var game = GameDriver.Boot(dir, toMainMenu: false))
            {
                Assert.True(EngineRunner.RunUntil(() => game.Shows("== Currencies")));
                var ads = Locator.Resolve<Ads>();
                ads.CheckBanner();
                game.Wait(1f);
                Assert.True(Locator.Resolve<IAdsService>().isBannerShown);
                Assert.True(Locator.Resolve<IAdsService>().isRewardedAdAvailable);
                Assert.False(ads.IsAdsTimeBonusRewardedReady);
            }
        }

        [Fact]
        public void Week_bonus_gives_one_award_a_day_for_seven_days()
        {
            if (Isolated.Enter(this)) return;
            using (GameDriver.Boot())
            {
                var local = Locator.Resolve<IStorage>(Defines.ServiceNames.LocalStorage);
                var def = new WeekBonusDef(config.GetRawNode(Defines.Config.WeekBonus));
                var awards = new System.Collections.Generic.List<string>();
                // The main menu has started day 1; each later start finds the day's time passed.
                for (var day = 1; day <= 7; day++)
                {
                    SetTime(local, "dailyBonusNextBonusTime", DateTime.Now.AddMinutes(-1));
                    var bonus = new WeekBonus(def);
                    Assert.Equal(day, bonus.currentDay.value);
                    Assert.True(bonus.canGetNextBonus.value);
                    awards.Add(bonus.GetAwardByDay(day).ToString());
                    bonus.ActivateNextBonus();
                    Assert.False(bonus.canGetNextBonus.value);
                    // The next one a day later; after the last day there is none.
                    if (day < 7)
                        Assert.InRange(bonus.timeToNextBonus.value.Value.TotalHours, 23.9, 24);
                    else
                        Assert.Null(bonus.timeToNextBonus.value);
                }
                Assert.Equal(new[]
                {
                    "[Gold: amount=50]", "[Gold: amount=100]", "[Ticket: amount=3]", "[Gold: amount=150]",
                    "[Knife: knife=knife_dagger]", "[Gold: amount=200]", "[Character: character=character_police]"
                }, awards);
            }
        }

        [Fact]
        public void Ads_time_bonus_pays_a_share_of_the_spin_fee_after_its_interval()
        {
            if (Isolated.Enter(this)) return;
            using (GameDriver.Boot())
            {
                var def = new AdsTimeBonusDef(config.GetRawNode(Defines.Config.AdsTimeBonus));
                var bonus = new AdsTimeBonus(def);
                Assert.False(bonus.hasBonus.value);
                Assert.InRange(bonus.timeLeft.value.TotalSeconds, 1, 60);

                // The first bonus after 1 minute: max(50, 150 * 0.5).
                SetTime(storage, "dbl", DateTime.Now.AddMinutes(-2));
                bonus = new AdsTimeBonus(def);
                Assert.True(bonus.hasBonus.value);
                Assert.Equal(75, Result(bonus.Take()).amount);
                Assert.False(bonus.hasBonus.value);
                Assert.InRange(bonus.timeLeft.value.TotalMinutes, 29.9, 30);

                // Later ones after 30 minutes: max(30, 150 * 0.25).
                SetTime(storage, "dbl", DateTime.Now.AddMinutes(-31));
                bonus = new AdsTimeBonus(def);
                Assert.Equal(37, Result(bonus.Take()).amount);
            }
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
                    SetTime(storage, "spack.at", DateTime.Now.AddMinutes(-minutes));
                    return new Starterpack(def);
                };

                var pack = activatedMinutesAgo(30);
                Assert.True(pack.isCurrentActive);
                Assert.InRange(pack.currentActiveTimeLeft.Value.TotalMinutes, 29.9, 30);
                pack = activatedMinutesAgo(61);
                Assert.False(pack.isCurrentActive);
                Assert.Null(pack.currentActiveTimeLeft);
                pack = activatedMinutesAgo(24 * 60 + 10);
                Assert.True(pack.isCurrentActive);
                Assert.InRange(pack.currentActiveTimeLeft.Value.TotalMinutes, 49.9, 50);
            }
        }

        [Fact]
        public void Rate_us_asks_at_the_fifth_completion_until_rated()
        {
            if (Isolated.Enter(this)) return;
            using (GameDriver.Boot())
            {
                // RateUs is internal to the game.
                var type = typeof(Defines).Assembly.GetType("Assets.game.logic.rateUs.RateUs", true);
                var rateUs = typeof(Locator).GetMethod("Resolve", Type.EmptyTypes).MakeGenericMethod(type).Invoke(null, null);
                Action<string> call = name => type.GetMethod(name).Invoke(rateUs, null);
                Func<int, bool> askedAfter = completions =>
                {
                    for (var i = 0; i < completions; i++)
                        call("OnNewLevelComplete");
                    return (bool)type.GetProperty("shouldShowRateUs").GetValue(rateUs);
                };

                Assert.False(askedAfter(4));
                Assert.True(askedAfter(1));
                Assert.False(askedAfter(1));
                call("OnRateUsCancel");
                Assert.True(askedAfter(5));
                call("OnRateUs");
                Assert.False(askedAfter(5));
                Assert.Equal(-1, storage.GetInt("ru.cc", 0));
            }
        }

        [Fact]
        public void Store_repo_names_the_type_of_every_store_product()
        {
            if (Isolated.Enter(this)) return;
            using (GameDriver.Boot())
            {
                var repo = Locator.Resolve<StoreRepo>();
                Assert.Equal(50, repo.GetAmount("ticket_50"));
                Assert.All(repo.items, item => Assert.Equal("ticket", repo.GetProductType(item.key)));

                var products = Resources.Load<UnityStoreProductsSettings>(Defines.System.UnityStore);
                var types = products.productAliases.Select(repo.GetProductType).ToArray();
                Assert.All(products.productAliases.Zip(types, (alias, type) => alias.StartsWith(type)), Assert.True);
                Assert.Contains("starterpack", types);
                Assert.Throws<ArgumentException>(() => repo.GetProductType("chapter_2"));
            }
        }

        [Fact]
        public void Item_and_level_repos_read_the_configs()
        {
            if (Isolated.Enter(this)) return;
            using (GameDriver.Boot())
            {
                var items = Locator.Resolve<ItemRepo>();
                Assert.Equal(items.GetKnives().Length, items.knivesCount);
                var knight = items.GetItem(AwardDef.NewCharacterAward("character_knight"));
                Assert.Equal("character_knight", knight.key);
                Assert.True(knight.droppableFromRoulette);
                var defaultKnife = items.GetKnife("knife_default");
                Assert.Equal(ItemRarity.Common, defaultKnife.rarity);
                Assert.False(defaultKnife.droppableFromRoulette);
                Assert.Throws<ArgumentException>(() => items.GetBox("knife_default"));
                Assert.Throws<ArgumentException>(() => items.GetItem(AwardDef.NewGoldAward(1)));

                var levels = Locator.Resolve<LevelsRepo>();
                var chapters = levels.GetChapters();
                var first = chapters[0];
                Assert.Equal("chapter_1", first.key);
                Assert.Same(chapters[1], levels.GetNextChapter(first));
                Assert.Equal(new[] { first }, levels.GetPrevChapters(chapters[1]));
                Assert.Null(levels.GetPrevChapter(first));
                Assert.Same(first, levels.GetChapter(first.levels[1]));
                Assert.Same(first.levels[1], levels.GetNextLevelInChapter(first.levels[0]));
                Assert.Null(levels.GetNextLevelInChapter(first.levels.Last()));
                Assert.Equal(first.levels[0].starAwards[0], first.levels[0].GetAwardForStars(3));
            }
        }
    }
}
