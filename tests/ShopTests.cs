/*
 * Drives the shop's flows from the main menu with GameDriver, then checks the account's balances
 * and owned items and the screen text. StandInStore.MarkPaid decides whether a billing purchase
 * goes through; an unmarked product ends in PaymentDeclined. ShopDriver adds extension methods on
 * GameDriver. Account resolves IAccount, Top takes the last matching component under the canvas,
 * and Tile finds a collection tile by its model's key. Tap presses a tile and waits a second, and
 * Panels lists the set panels from top to bottom.
 */
using System.Linq;
using Assets.game.logic.account;
using Assets.game.model.shared.award;
using Assets.game.scenes.interators;
using Assets.game.views.collection;
using Assets.game.views.currencies;
using Assets.game.views.sets;
using Assets.game.views.storeGrab;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The shop's jobs from the main menu: the store, buying items, the grab screen, the collection, item sets and
    /// purchase restore.
    /// </summary>
    public class ShopTests
    {
        [Fact]
        public void Store_ListsTicketPacks_UnpaidEndsInTheErrorAlert_PaidLandsTicketsAndTurnsAdsOff()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                game.Press("shopButton");
                Assert.Contains("amount: x50", game.screen);
                Assert.Contains("price: 3.99 USD", game.screen);

                // The product is not yet marked paid, so the purchase is declined and the tickets
                // stay at the starting 5.
                game.Press("buyButton", 2);
                Assert.Contains("Something went wrong: PaymentDeclined", game.screen);
                Assert.Equal(5, game.Account().tickets.value);
                game.Back();

                StandInStore.MarkPaid("game.tickets.50");
                game.Press("buyButton", 2);
                // Once paid, 5 + 50 gives 55 tickets, and the paid purchase also turns ads off.
                Assert.Equal(55, game.Account().tickets.value);
                Assert.True(game.Account().adsDisabled.value);
                var grab = game.Top<StoreGrabView>();
                Assert.Equal("Great purchase!", grab.m_title.text);
                Assert.Equal("x50", grab.m_amountText.text);
                Assert.Contains("icon: ticket", game.screen);

                // Take flies the tickets to the header.
                Assert.True(game.host.Press("grabButton"));
                // A particle count above zero shows the tickets' flight to the header has started.
                Assert.True(game.Top<CurrenciesView>().ticket.m_particles.particleCount > 0);
            }
        }

        [Fact]
        public void BuyItem_WithGoldOrTicketsConfirmsThenTheBalanceFalls_TooLittleGivesTheNotEnoughAlert()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                game.Press("collectionButton");
                game.Press("boxesButton");
                game.Tap("box_wood");
                Assert.Contains("Buy for 200 gold?", game.screen);
                game.Press("negativeButton");
                // Declining keeps the 200 gold. Confirming below spends all 200 on the wood box,
                // leaving 0.
                Assert.Equal(200, game.Account().gold.value);

                game.Tap("box_wood");
                game.Press("positioveButton");
                Assert.Equal(0, game.Account().gold.value);
                Assert.True(game.Account().HasBox("box_wood"));
                game.Press("grabButton");

                // With 5 tickets the pirate box can't be afforded. With 0 gold after the wood box,
                // neither can the kitchen knife, and no tickets are spent either.
                game.Tap("box_pirate");
                Assert.Contains("Not enough tickets", game.screen);
                game.Press("negativeButton");
                game.Press("knivesButton");
                game.Tap("knife_kitchen");
                Assert.Contains("Not enough gold", game.screen);
                Assert.False(game.Account().HasKnife("knife_kitchen"));
                Assert.Equal(5, game.Account().tickets.value);
            }
        }

        [Fact]
        public void BuyChapter_WithTicketsOnTheLevelsMap()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                // The starting 5 tickets plus 20 make 25, exactly the chapter's price, so the
                // purchase leaves 0.
                game.Account().AddAward(AwardDef.NewTicketAward(20));
                game.Press("homeButton");
                game.Press("playButton");
                game.Wait(2f);
                // The first positive press picks the unlock and the second confirms the price.
                // Buying chapter_3 opens its first level, level_3_1.
                game.Press("unlockButton", 2);
                game.Press("positioveButton");
                Assert.Contains("Buy for 25 tickets?", game.screen);
                game.Press("positioveButton");
                Assert.Equal(0, game.Account().tickets.value);
                Assert.Contains("chapter_3", game.Account().chapters.value);
                Assert.Contains("level_3_1", game.Account().levels.value);
            }
        }

        [Fact]
        public void BuyItem_WithAdsCountsEachWatchedAd_TheItemComesWhenTheCountIsReached()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                game.Press("collectionButton");
                game.Tap("knife_dagger");
                // rewardedAds counts the ads shown. One ad is not enough, so the item stays
                // unowned and the tile shows one more to watch.
                Assert.Equal(1, game.rewardedAds);
                Assert.False(game.Account().HasKnife("knife_dagger"));
                Assert.Equal("Watch 1", game.Tile("knife_dagger").m_adsPrice.text);

                game.Tap("knife_dagger");
                // The second ad reaches the count, and the knife is granted with the purchase
                // screen.
                Assert.Equal(2, game.rewardedAds);
                Assert.True(game.Account().HasKnife("knife_dagger"));
                Assert.Contains("Great purchase!", game.screen);
            }
        }

        [Fact]
        public void BuyItem_WithMoneyGoesThroughBilling()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                game.Press("collectionButton");
                game.Press("charactersButton");
                // The tile's price comes from the store's product text.
                Assert.Equal("4.99 USD", game.Tile("character_robot").m_price.text);
                StandInStore.MarkPaid("game.character.robot");
                game.Tap("character_robot");
                Assert.True(game.Account().HasCharacter("character_robot"));
                Assert.True(game.Account().adsDisabled.value);
                Assert.Contains("Great purchase!", game.screen);
            }
        }

        [Fact]
        public void StoreGrab_ShowsTheItemIcon_SelectEquipsIt_TakeCloses()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                game.Press("collectionButton");
                game.Press("boxesButton");
                // This box goes through to the grab screen on a single tap.
                game.Tap("box_candy");
                var grab = game.Top<StoreGrabView>();
                Assert.Equal("Great purchase!", grab.m_title.text);
                Assert.EndsWith("box_candy", grab.m_knifeImage.sprite.name);
                // Alpha 1 means the item image group is visible.
                Assert.Equal(1f, grab.m_knifeGroup.alpha);

                game.Press("selectButton");
                Assert.Equal("box_candy", game.Account().activeBox.value);
                Assert.Contains("label: Selected", game.screen);
                Assert.DoesNotContain("[selectButton]", game.screen);

                game.Press("grabButton");
                Assert.DoesNotContain("== storeGrab", game.screen);
                // Once the grab screen closes, the tile shows the box as active.
                Assert.Equal(KnifeState.Active, game.Tile("box_candy").model.state.value);
            }
        }

        [Fact]
        public void Collection_OwnedNewestFirstThenUnowned_TapEquipsAndThePreviewFollows()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                // The preview's knife objects are replaced with two named game objects so that
                // activeSelf can be checked: index 0 is knife_default and index 1 is knife_pirate.
                var preview = Object.FindObjectOfType<CharacterControl>();
                preview.m_knives = new[] { "knife_default", "knife_pirate" }
                    .Select(k => new CharacterControl.Item { name = k, gameObject = new GameObject(k) }).ToArray();
                game.Account().AddAward(AwardDef.NewKnifeAward("knife_pirate"));
                game.Account().AddAward(AwardDef.NewKnifeAward("knife_kitchen"));

                game.Press("collectionButton");
                var knives = game.Top<CollectionView>().m_knivesView.model.items.value.Select(i => i.key).ToArray();
                // Owned items come first, newest first: kitchen was added after pirate, and
                // default was owned from the start. The unowned items follow.
                Assert.Equal(new[] { "knife_kitchen", "knife_pirate", "knife_default", "knife_dagger", "knife_music",
                    "knife_ninja", "knife_laser", "knife_gold" }, knives);

                game.Tap("knife_pirate");
                Assert.Equal("knife_pirate", game.Account().activeKnife.value);
                // Tapping the pirate knife switches the preview to index 1 and hides index 0.
                Assert.True(preview.m_knives[1].gameObject.activeSelf);
                Assert.False(preview.m_knives[0].gameObject.activeSelf);
            }
        }

        [Fact]
        public void Sets_ClaimableSetComesFirst_ItsBonusIsClaimedOnceAfterTheGrabScreen()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                foreach (var award in new[] { AwardDef.NewKnifeAward("knife_pirate"), AwardDef.NewCharacterAward("character_pirate"), AwardDef.NewBoxAward("box_pirate") })
                {
                    game.Account().AddAward(award);
                }
                // The three pirate items complete one set, so one set is counted as new.
                Assert.Equal(1, game.Resolve<SetsInteractor>().newItemSets.value);

                game.Press("setsButton");
                // The claimable set is listed first.
                Assert.Equal("Pirate set 3/3", game.Panels().First());
                game.Press("grabButton");
                Assert.Equal("x10", game.Top<StoreGrabView>().m_amountText.text);
                // The set is claimed and its tickets land only once the grab screen is closed.
                Assert.Empty(game.Account().grabbedSets.value);
                Assert.Equal(5, game.Account().tickets.value);

                game.Press("grabButton");
                Assert.Equal(new[] { "set_pirate" }, game.Account().grabbedSets.value);
                // The set's 10 tickets land on the starting 5, giving 15, and the set counts as no
                // longer new.
                Assert.Equal(15, game.Account().tickets.value);
                Assert.Equal(0, game.Resolve<SetsInteractor>().newItemSets.value);
                Assert.DoesNotContain("[grabButton]", game.screen);
                // Once claimed, the set moves to the bottom of the list.
                Assert.Equal("Pirate set 3/3", game.Panels().Last());
                Assert.Contains("icon: ticket", game.screen);
            }
        }

        [Fact]
        public void Restore_DisablesAdsAndGrantsEachProduct_KnifeCharacterBoxLevelStarterpack()
        {
            if (Isolated.Enter(this)) return;
            using (var game = GameDriver.BootToMenu())
            {
                // Five products are marked paid, and the restore reports all five.
                foreach (var id in new[] { "game.knife.gold", "game.character.robot", "game.box.gold", "game.level.2_1", "game.starterpack" })
                {
                    StandInStore.MarkPaid(id);
                }
                game.Press("settingsButton");
                game.Press("restoreButton");
                Assert.Contains("Purchases restored: 5", game.screen);

                var account = game.Account();
                Assert.True(account.adsDisabled.value);
                Assert.True(account.HasKnife("knife_gold") && account.HasCharacter("character_robot") && account.HasBox("box_gold"));
                Assert.Contains("level_2_1", account.levels.value);
                // The starter pack grants the pirate knife, character and box.
                Assert.True(account.HasKnife("knife_pirate") && account.HasCharacter("character_pirate") && account.HasBox("box_pirate"));
                // The starter pack's gold is not paid again on a restore.
                Assert.Equal(200, account.gold.value);
            }
        }
    }

    /// <summary>
    /// Helpers of the shop's tests: the account, the topmost view of a type, collection tiles by item key.
    /// </summary>
    static class ShopDriver
    {
        /// <summary>
        /// The exceptions logged from now on (the frame loop logs those thrown in Update and the like).
        /// </summary>
        public static System.Collections.Generic.List<string> Errors()
        {
            // Each call attaches a new handler that adds only LogType.Exception messages to the
            // list it returns. The handler stays attached after the call returns.
            var errors = new System.Collections.Generic.List<string>();
            Application.logMessageReceived += (message, stack, type) =>
            {
                if (type == LogType.Exception)
                {
                    errors.Add(message);
                }
            };
            return errors;
        }

        public static IAccount Account(this GameDriver game)
        {
            return game.Resolve<IAccount>();
        }

        public static T Top<T>(this GameDriver game) where T : Component
        {
            // UI later in the hierarchy is drawn over earlier UI, so the last match is taken as
            // the topmost. If there is no match, Last throws.
            return game.host.canvas.GetComponentsInChildren<T>().Last();
        }

        public static CollectionKnifeView Tile(this GameDriver game, string key)
        {
            // Tiles with no model are skipped. Single throws if no tile, or more than one, has the
            // key.
            return game.Top<CollectionView>().GetComponentsInChildren<CollectionKnifeView>().Single(t => t.model != null && t.model.key == key);
        }

        /// <summary>
        /// Presses the tile of that item on the collection page, as a player taps it.
        /// </summary>
        public static void Tap(this GameDriver game, string key)
        {
            var tile = game.Tile(key);
            // Fails with the item's key instead of invoking a button the player couldn't press.
            Assert.True(tile.m_button.interactable, key + " can't be tapped");
            tile.m_button.onClick.Invoke();
            // Gives the tap's screens and animations a second to settle.
            game.Wait(1f);
        }

        /// <summary>
        /// The set panels from the top of the list down, as "title revealed/total".
        /// </summary>
        public static string[] Panels(this GameDriver game)
        {
            // A higher anchored y sits higher on screen, so sorting y in descending order lists
            // panels from top to bottom, for example "Pirate set 3/3".
            return game.host.canvas.GetComponentsInChildren<SetsPanelView>()
                .OrderByDescending(p => p.rectTransform.anchoredPosition.y)
                .Select(p => p.model.title.value + " " + p.model.revealedTitle.value).ToArray();
        }
    }
}
