using System;
using Assets.game.logic.adsStore;
using Assets.game.model.shared.award;
using Assets.game.scenes.interators;
using DraneTro.Storage;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The account's rules under the shop: balances, awards, equipping, ad counts, set completion, product types.
    /// </summary>
    public class AccountTests
    {
        [Fact]
        public void Balances_NeverGoNegative_AwardsAdd_ItemsAreOwnedOnce_OnlyOwnedItemsEquip()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.Boot())
            {
                var account = game.Account();
                Assert.Equal(200, account.gold.value);
                Assert.Throws<InvalidOperationException>(() => account.DecrementGold(201));
                Assert.Throws<InvalidOperationException>(() => account.DecrementTicket(6));
                account.DecrementGold(150);
                account.DecrementTicket(5);
                account.AddAward(AwardDef.NewGoldAward(25));
                account.AddAward(AwardDef.NewTicketAward(3));
                Assert.Equal(75, account.gold.value);
                Assert.Equal(3, account.tickets.value);

                account.AddAward(AwardDef.NewKnifeAward("knife_laser"));
                account.AddAward(AwardDef.NewKnifeAward("knife_laser"));
                account.AddAward(AwardDef.NewLevelAward("level_2_1"));
                Assert.Equal(new[] { "knife_default", "knife_laser" }, account.knives.value);
                Assert.Equal(new[] { "level_1_1", "level_2_1" }, account.levels.value);

                Assert.Throws<ArgumentException>(() => account.ActivateKnife("knife_gold"));
                account.ActivateKnife("knife_laser");
                Assert.Equal("knife_laser", account.activeKnife.value);
            }
        }

        [Fact]
        public void AdsStore_CountsWatchedAdsPerItemAndKeepsThem()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.Boot())
            {
                var ads = game.Resolve<AdsStore>();
                ads.Add("knife_dagger", 1);
                Assert.Equal(1, ads.Left("knife_dagger", 2));
                Assert.Equal(2, ads.Left("box_candy", 2));
                ads.Add("knife_dagger", 2);
                Assert.Equal(0, ads.Left("knife_dagger", 2));
                Assert.Equal(3, game.Resolve<IStorage>().GetInt("as.knife_dagger", 0));
            }
        }

        [Fact]
        public void Sets_CompleteWhenEveryItemIsOwned_AndAreGrabbedOnce()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.Boot())
            {
                var sets = game.Resolve<SetsInteractor>();
                var account = game.Account();
                account.AddAward(AwardDef.NewKnifeAward("knife_kitchen"));
                account.AddAward(AwardDef.NewCharacterAward("character_knight"));
                Assert.False(sets.IsCollected("set_starter").value);
                account.AddAward(AwardDef.NewBoxAward("box_wood"));
                Assert.True(sets.IsCollected("set_starter").value);
                Assert.Equal(1, sets.newItemSets.value);

                account.GrabSet("set_starter");
                account.GrabSet("set_starter");
                Assert.Equal(new[] { "set_starter" }, account.grabbedSets.value);
                Assert.True(sets.IsGrabbed("set_starter").value);
                Assert.Equal(0, sets.newItemSets.value);
            }
        }

    }
}
