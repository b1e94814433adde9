/*
 * Shows the ticket store as one item model per StoreRepo entry, each with an amount label, a
 * localized real-money price and a buy action. Buying runs a purchase command that grants a single
 * ticket award of the item's amount, and analytics count the purchase only when the result is
 * Full. Opening the store is reported to analytics when the scene is built. The view may be placed
 * under a given parent transform.
 */
using System.Linq;
using Assets.game.logic.analytics;
using Assets.game.logic.storeRepo;
using Assets.game.model.shared.award;
using Assets.game.model.shared.price;
using Assets.game.scenes.commands;
using Assets.game.scenes.helpers;
using Assets.game.views.store;
using DraneTro.Async;
using DraneTro.Localization;
using DraneTro.Unity;
using OEPFramework;
using UnityEngine;

namespace Assets.game.scenes.store
{
    internal sealed class StoreScene : SingleViewScene<StoreView, IStoreViewModel>
    {
        private readonly StoreRepo m_storeRepo = Locator.Resolve<StoreRepo>();
        private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        private readonly RawNode m_settings;
        private readonly PriceHelper m_priceHelper = new PriceHelper();
        
        public StoreScene(Transform parent = null)
        {
            SetHeader(new HeaderState
            {
                back = false,
                gold = true,
                ticket = true,
                settings = true,
                footer = true,
            });
            // A null parent falls back to UIViews.root.
            CreateView(Defines.UI.Store, new StoreViewModel
            {
                items = m_storeRepo.items
                    .Select(item => CreateItemModel(item))
                    .ToArray()
            }, parent);
            m_analytics.OpenStore();
        }

        private IStoreItemModel CreateItemModel(Assets.game.model.store.StoreItemDef def)
        {
            return new StoreItemModel
            {
                amount = Atom.Func(() => Localization.Localize("AWARD_AMOUNT", "num", def.amount)),
                price = Atom.Func(() => m_priceHelper.GetLocalizedPrice(def.key, PriceDef.NewReal())),
                onBuy = () => BuyTickets(def),
            };
        }
        
        private void BuyTickets(Assets.game.model.store.StoreItemDef def)
        {
            Future
                .Value()
                .Then(() =>
                {
                    string itemKey = def.key;
                    PriceDef productPrice = PriceDef.NewReal();
                    // For example, an item with amount 50 grants one ticket award of 50.
                    var awards = new AwardDef[] { AwardDef.NewTicketAward(def.amount) };
                    var command = new BuyItemCommand(itemKey, productPrice, awards);
                    return context.ExecuteCommand(command);
                })
                .Then(result =>
                {
                    // Other results leave analytics untouched, and the scene stays open after
                    // buying.
                    if (result == BuyItemCommandResult.Full) {
                        m_analytics.PurchaseTicket(def.key);
                    }
                });
        }
    }
}
