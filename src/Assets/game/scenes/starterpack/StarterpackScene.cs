/*
 * Shows the starter pack offer. The price atom asks the store for the current item's price, the
 * close action routes back, and the buy action runs a purchase command with the item's key, a
 * real-money price and its awards. Analytics record the purchase only when the result is Full. The
 * scene routes back once the purchase chain completes, whatever the outcome.
 */
using Assets.game.logic.analytics;
using Assets.game.logic.starterpack;
using Assets.game.model.shared.price;
using Assets.game.scenes.commands;
using Assets.game.views.starterpack;
using DraneTro.Async;
using DraneTro.Purchasing;
using DraneTro.Unity;

namespace Assets.game.scenes.starterpack
{
    internal class StarterpackScene : SingleViewScene<StarterpackView, IStarterpackViewModel>
    {
        private readonly IStore m_store = Locator.Resolve<IStore>();
        private readonly Starterpack m_starterpack = Locator.Resolve<Starterpack>();
        private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        
        public StarterpackScene()
        {
            SetHeader(new HeaderState
            {
                back = false,
                gold = false,
                ticket = false,
                settings = true
            });
            CreateView(Defines.UI.Starterpack, new StarterpackViewModel
            {
                price = Atom.Func(() => m_store.GetProductPrice(m_starterpack.currentItem.key)),
                onCloseClick = () => router.RouteBack(this),
                onBuyClick = Buy
            });
        }

        private void Buy()
        {
            Future
                .Value()
                .Then(() =>
                {
                    // The item is read inside the chain, at the moment the buy runs, not when the
                    // scene was built.
                    string itemKey = m_starterpack.currentItem.key;
                    PriceDef productPrice = PriceDef.NewReal();
                    var awards = m_starterpack.currentItem.awards;
                    var command = new BuyItemCommand(itemKey, productPrice, awards);
                    return context.ExecuteCommand(command);
                })
                .Then(result =>
                {
                    if (result == BuyItemCommandResult.Full) {
                        m_analytics.PurchaseStarterpack(m_starterpack.currentItem.key);
                    }
                })
                .WhenComplete(() => router.RouteBack(this));
        }
    }
}
