/*
 * Exercises the roulette page from the menu (paying for spins with gold, a video or tickets, the
 * wheel's cells, the award screen) and the account's spin rules directly. The direct tests call
 * IAccount.SpinRoulette through Spin and expect its result to be delivered during the call. Fixed
 * Random seeds make the first spin's outcome and the odds sampling repeatable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.game;
using Assets.game.logic.account;
using Assets.game.logic.roulette;
using Assets.game.model.shared.award;
using Assets.game.views.roulette;
using Assets.game.views.storeGrab;
using DraneTro.Switchers;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The roulette page (spins with gold, an ad or tickets, the wheel, the award screen) and the rules under it: fee
    /// steps, category odds, the first-spin override.
    /// </summary>
    public class RouletteTests
    {
        [Fact]
        public void GoldSpin_TakesTheFee_GivesTheKnightFirst_ThenAnAdTopsUpTheMissingGold()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                var errors = ShopDriver.Errors();
                // With both common characters owned, the wheel's filler must skip the common character entries.
                game.Account().AddAward(AwardDef.NewCharacterAward("character_police"));
                // The fixed seed keeps the spin's outcome the same on every run.
                UnityEngine.Random.InitState(3);
                game.Press("rouletteButton");
                // The first gold fee is 150, leaving 200 - 150 = 50 after the spin.
                Assert.Contains("goldFeeText: 150", game.screen);

                game.Press("playGoldButton");
                Assert.Equal(50, game.Account().gold.value);
                game.Wait(8f);
                var grab = game.Top<StoreGrabView>();
                Assert.Equal("Your reward", grab.m_title.text);
                // The first spin is expected to award the knight character, so the award screen
                // shows the knight's sprite.
                Assert.EndsWith("character_knight", grab.m_knifeImage.sprite.name);
                Assert.True(game.Account().HasCharacter("character_knight"));
                game.Press("grabButton");
                // The next fee is 300. The player holds 50, so the screen asks for 50 plus a video
                // worth the missing 250.
                Assert.Contains("goldFeeText: 50 + video for 250", game.screen);

                // Short of gold: a one-time explanation, then the ad pays the missing 250 and the spin takes 300.
                game.Press("playGoldButton");
                Assert.Contains("Not enough gold? Watch a video", game.screen);
                game.Press("positioveButton");
                game.Wait(8f);
                // 50 + 250 from the ad - 300 leaves 0, so the gold afterwards equals whatever gold
                // the spin won. The fee has stepped to 500.
                Assert.Equal(500, game.Account().spinGoldFee.value);
                Assert.Equal(Won(game, "gold"), game.Account().gold.value);
                Assert.Empty(errors);
            }
        }

        [Fact]
        public void TicketSpin_TakesTheTicketFee_TooFewTicketsOffersTheStore()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                game.Press("rouletteButton");
                game.Press("playTicketButton");
                game.Wait(8f);
                // 5 tickets - 5 fee + whatever tickets the spin won.
                Assert.Equal(5 - 5 + Won(game, "ticket"), game.Account().tickets.value);
                game.Press("grabButton");
                Assert.Contains("ticketFeeText: 10", game.screen);

                game.Press("playTicketButton");
                // The second ticket fee is 10, and the test expects the balance to be short of it.
                // The alert's confirm button leads to a store offer priced 0.99 USD.
                Assert.Contains("Not enough tickets", game.screen);
                game.Press("positioveButton");
                Assert.Contains("price: 0.99 USD", game.screen);
            }
        }

        /// <summary>
        /// The amount of that currency on the award screen, or 0 when the award is something else.
        /// </summary>
        static int Won(GameDriver game, string currency)
        {
            var award = game.Top<StoreGrabView>().model;
            // Drops the first character of the amount text before parsing it, so a text such as
            // x250 yields 250.
            return award.currencyIcon.value == currency ? int.Parse(award.currencyAmount.value.Substring(1)) : 0;
        }

        [Fact]
        public void Wheel_ShowsItsCellsAgainWhenTheRouletteComesBack()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                game.Press("rouletteButton");
                Assert.Equal(6, Cells(game));
                game.Press("homeButton");
                game.Press("playButton");
                game.Wait(2f);
                game.Back();
                game.Wait(2f);
                // A week-bonus screen may appear on return. It is closed only when shown, so the
                // roulette button can be reached.
                if (game.Shows("== weekbonus"))
                {
                    game.Back();
                }
                game.Press("rouletteButton");
                Assert.Equal(6, Cells(game));
            }
        }

        static int Cells(GameDriver game)
        {
            // Counts the roller item views under the roulette's roller. Both checks expect 6, so
            // coming back must not drop or duplicate cells.
            return game.Top<RouletteView>().m_roller.GetComponentsInChildren<RouletteRollerItemView>().Length;
        }

        [Fact]
        public void Fees_StepUpWithEachSpinAndStopAtTheLastEntry()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.Boot())
            {
                var account = game.Account();
                // The large grants keep every fee payable through all six spins of each kind.
                account.AddAward(AwardDef.NewGoldAward(10000));
                account.AddAward(AwardDef.NewTicketAward(100));
                var gold = new List<int>();
                var tickets = new List<int>();
                for (int i = 0; i < 6; i++)
                {
                    gold.Add(account.spinGoldFee.value);
                    var before = account.gold.value;
                    var reward = Spin(account, SpinType.Gold);
                    // Each gold spin must change the balance by exactly minus its fee, plus the
                    // prize when the prize is gold.
                    Assert.Equal(before - gold[i] + (reward.type == AwardType.Gold ? reward.amount : 0), account.gold.value);
                    tickets.Add(account.spinTicketsFee.value);
                    Spin(account, SpinType.Tickets);
                }
                // Gold fees step 150, 300, 500, 800, 1200 and then repeat the last one. Ticket
                // fees stop at 15 from the third spin on.
                Assert.Equal(new[] { 150, 300, 500, 800, 1200, 1200 }, gold);
                Assert.Equal(new[] { 5, 10, 15, 15, 15, 15 }, tickets);
            }
        }

        [Fact]
        public void Odds_CategoriesAreDrawnByTheirCountsLeftInTheCycle()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.Boot())
            {
                var categories = game.Resolve<Roulette>().GetCategories();
                // The category counts add up to 16, and each probability is its count over 16.
                Assert.Equal(16, categories.Sum(c => c.count));
                Assert.All(categories, c => Assert.Equal(c.count / 16f, c.probability, 5));

                // The app's category switcher picks by those chances (once the first-spin knight is owned): gold
                // holds 4 of 16.
                game.Account().AddAward(AwardDef.NewCharacterAward("character_knight"));
                UnityEngine.Random.InitState(7);
                var switcher = game.Resolve<ISwitcher<RouletteCategory>>(Defines.ServiceNames.Switcher.ROULETTE_CATEGORY);
                var gold = Enumerable.Range(0, 4000).Count(i => switcher.Switch(categories).name == "gold");
                // Gold holds 4 of 16, so about 0.25 of 4000 seeded draws should be gold.
                Assert.InRange(gold / 4000f, 0.23f, 0.27f);

                // A spin uses one win of its category: as the next spin sees it, that one has count-1 of the 15 left,
                // the others count of 15.
                game.Account().AddAward(AwardDef.NewGoldAward(150));
                Spin(game.Account(), SpinType.Gold);
                game.Resolve<Roulette>().Refresh();
                // After one spin, 15 wins remain in the cycle. Exactly one category, the one that
                // was drawn, reads (count - 1) / 15, and all the others read count / 15.
                Assert.Equal(1, categories.Count(c => Math.Abs(c.probability - (c.count - 1) / 15f) < 1e-5f));
                Assert.Equal(categories.Length - 1, categories.Count(c => Math.Abs(c.probability - c.count / 15f) < 1e-5f));
            }
        }

        static AwardDef Spin(IAccount account, SpinType type)
        {
            AwardDef reward = null;
            // The reward is captured in the Then callback, and the assertion requires it to have
            // been set before SpinRoulette returned.
            account.SpinRoulette(type).Then(r => { reward = r; });
            Assert.NotNull(reward);
            return reward;
        }
    }
}
