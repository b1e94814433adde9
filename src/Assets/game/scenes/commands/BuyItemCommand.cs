/*
 * Runs a shop purchase priced in real money, gold, tickets or rewarded ads, then grants the item's
 * awards and shows a grab screen for each one. The handler gets its store, account, ads and router
 * services from Locator when it is built. Each price type pays its own way: a store purchase, a
 * confirmed gold or ticket deduction, or a watched ad counted in AdsStore. Ad-priced items may
 * need several views; until enough are counted, the handler ends early with a Partial result and
 * grants nothing.
 */
using System;
using Assets.game.commands;
using Assets.game.logic.account;
using Assets.game.logic.ads;
using Assets.game.logic.adsStore;
using Assets.game.model.shared.award;
using Assets.game.model.shared.price;
using DraneTro.Async;
using DraneTro.Localization;
using DraneTro.Purchasing;
using DraneTro.Unity;

namespace Assets.game.scenes.commands
{

    /// <summary>
    /// Holds the item key, price and awards for one purchase. The setters are private, so the
    /// values are fixed once the command is built.
    /// </summary>
    public class BuyItemCommand : ICommand<BuyItemCommandResult>
    {

        /// <summary>
        /// Because of params, awardDefs may be empty; then the award steps do nothing and the
        /// result is still Full.
        /// </summary>
        public BuyItemCommand(string itemKey, PriceDef priceDef, params AwardDef[] awardDefs)
        {
            this.itemKey = itemKey;
            this.priceDef = priceDef;
            this.awardDefs = awardDefs;
        }

        public string itemKey { private set; get; }

        public PriceDef priceDef { private set; get; }

        public AwardDef[] awardDefs { private set; get; }

    }

    [CommandHandler(typeof(BuyItemCommand))]
    public class BuyItemCommandHandler : ICommandHandler<BuyItemCommand, BuyItemCommandResult>, IHasWrapper
    {

        /// <summary>
        /// These are resolved when the handler is constructed, so every service must already be
        /// registered with Locator.
        /// </summary>
        readonly IStore m_store = Locator.Resolve<IStore>();
        readonly IAccount m_account = Locator.Resolve<IAccount>();
        readonly Ads m_ads = Locator.Resolve<Ads>();
        readonly AdsStore m_adsStore = Locator.Resolve<AdsStore>();
        readonly IAppRouter m_router = Locator.Resolve<IAppRouter>();

        /// <summary>
        /// Private signal thrown when an ad view was counted but more are still needed; only the
        /// Catch at the end of Execute handles it.
        /// </summary>
        class AdsProcessedException : Exception
        {
        }

        public Future<BuyItemCommandResult> Execute(BuyItemCommand command)
        {
            // The switch runs inside Then, so a balance or ad-availability exception fails the
            // returned future instead of being thrown out of Execute.
            return Future.Value()
                .Then(() =>
                {
                    switch (command.priceDef.type)
                    {
                        case PriceType.Real:
                            // Any real-money purchase also disables ads on the account, and
                            // CheckBanner then updates the banner.
                            return Future
                                .Value()
                                .Then(() => m_store.BuyProduct(command.itemKey))
                                .Then(() => m_account.DisableAds())
                                .Then(() => m_ads.CheckBanner());

                        case PriceType.Gold:
                            // Balance is checked before any dialog appears. For example, 40 gold
                            // against a price of 50 throws at once; gold is only deducted after
                            // the user confirms.
                            if (m_account.gold.value < command.priceDef.amount)
                            {
                                throw new NoEnoughtGoldException();
                            }
                            return Future
                                .Value()
                                .Then(() => AlertGoldConfirm(command.priceDef.amount))
                                .Then(() => m_account.DecrementGold(command.priceDef.amount));

                        case PriceType.Ticket:
                            if (m_account.tickets.value < command.priceDef.amount)
                            {
                                throw new NoEnoughtTicketException();
                            }
                            return Future
                                .Value()
                                .Then(() => AlertTicketConfirm(command.priceDef.amount))
                                .Then(() => m_account.DecrementTicket(command.priceDef.amount));

                        case PriceType.Ads:
                            if (!m_ads.IsCollectionRewardedReady)
                            {
                                throw new NoAdsAvailableException();
                            }
                            return m_ads
                                .ShowCollectionRewarded()
                                .Then(() =>
                                {
                                    // Each watched ad adds one view for this item. While Left
                                    // reports views still outstanding for the price amount, the
                                    // chain stops with AdsProcessedException and awards are
                                    // skipped.
                                    m_adsStore.Add(command.itemKey, 1);
                                    if (m_adsStore.Left(command.itemKey, command.priceDef.amount) > 0)
                                    {
                                        throw new AdsProcessedException();
                                    }
                                    return Future.Value();
                                });

                        default:
                            throw new ArgumentException("Unknown price type " + command.priceDef.type);
                    }
                })
                .Then(() => Future.ForEach(command.awardDefs, award => new GrantAwardCommand(award).Execute()))
                .Then(() => Future.ForEach(command.awardDefs, award => m_router.OpenGrab(Localization.Localize("GREAT_PURCHASE"), award, true)))
                .Then(() => Future.Value(BuyItemCommandResult.Full))
                .Catch<AdsProcessedException>(ex =>
                {
                    return BuyItemCommandResult.Partial;
                });
        }

        private Future AlertGoldConfirm(int amount)
        {
            return AlertConfirm(Localization.Localize("PRICE_GOLD", "num", amount));
        }

        private Future AlertTicketConfirm(int amount)
        {
            return AlertConfirm(Localization.Localize("PRICE_TICKET", "num", amount));
        }

        /// <summary>
        /// Any button other than Positive throws OperationCanceledException. The chain stops before
        /// the gold or tickets are deducted.
        /// </summary>
        private Future AlertConfirm(string price)
        {
            var title = Localization.Localize("STORE_CONFIRM_TITLE");
            var message = Localization.Localize("STORE_CONFIRM_MESSAGE", "price", price);
            var buttonOk = Localization.Localize("STORE_CONFIRM_OK");
            var buttonNo = Localization.Localize("STORE_CONFIRM_NO");
            return m_router.Alert(title, message, true, buttonOk, buttonNo)
                .Then(b =>
                {
                    if (b != AlertButton.Positive)
                    {
                        throw new OperationCanceledException();
                    }
                });
        }


        /// <summary>
        /// Wraps this handler in a HandlerWrapper with its command and result types.
        /// </summary>
        public object CreateWrapper()
        {
            return new HandlerWrapper<BuyItemCommandHandler, BuyItemCommand, BuyItemCommandResult>(this);
        }
    }

}
