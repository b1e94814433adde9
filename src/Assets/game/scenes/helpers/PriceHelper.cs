/*
 * Turns price definitions into buyability flags and display strings for items, and describes what
 * an award needs before it can be obtained. Gold, ticket, ads and real-money prices are buyable,
 * while None is not. Labels use localization keys filled with the amount, the ads still left to
 * watch from the ads store, or the store's product price. A price type outside the listed ones
 * throws ArgumentException in both price methods.
 */
namespace Assets.game.scenes.helpers
{
    using System;
    using DraneTro.Async;
    using DraneTro.Unity;
    using DraneTro.Localization;
    using Assets.game.model.shared.award;
    using Assets.game.model.shared.price;
    using Assets.game.scenes.commands;
    using Assets.game.commands;
    using Assets.game.model.item;
    using Assets.game.logic.account;
    using Assets.game.logic.analytics;
    using Assets.game.logic.adsStore;
    using DraneTro.Purchasing;
    using Assets.game.logic.quests;
    using Assets.game.logic.itemRepo;

    internal class PriceHelper
    {
        private readonly AdsStore m_adsStore = Locator.Resolve<AdsStore>();
        private readonly IStore m_store = Locator.Resolve<IStore>();
        private readonly Quests m_quests = Locator.Resolve<Quests>();
        private readonly ItemRepo m_itemRepo = Locator.Resolve<ItemRepo>();

        public PriceHelper()
        {
        }

        public bool CanBuy(string itemKey, PriceDef priceDef)
        {
            switch (priceDef.type)
            {
                case PriceType.None:
                    return false;
                case PriceType.Real:
                case PriceType.Ads:
                case PriceType.Gold:
                case PriceType.Ticket:
                    return true;
                default:
                    throw new ArgumentException("Unknown price type " + priceDef.type);
            }
        }

        public string GetLocalizedPrice(string itemKey, PriceDef priceDef)
        {
            switch (priceDef.type)
            {
                case PriceType.Gold:
                    int goldAmount = priceDef.amount;
                    return Localization.Localize("PRICE_GOLD", "num", goldAmount);
                case PriceType.Ticket:
                    int ticketAmount = priceDef.amount;
                    return Localization.Localize("PRICE_TICKET", "num", ticketAmount);
                case PriceType.Ads:
                    // The ads store works out how many of the required views are still left. That
                    // remaining count is shown, not the full amount.
                    int left = m_adsStore.Left(itemKey, priceDef.amount);
                    return Localization.Localize("PRICE_ADS", "num", left);
                case PriceType.Real:
                    // When the store already has the product, a restore label replaces the price.
                    // When the store has no price string, an unavailable label is shown.
                    if (m_store.HasProduct(itemKey))
                    {
                        return Localization.Localize("KNIFE_RESTORE");
                    }
                    string realPrice = m_store.GetProductPrice(itemKey);
                    if (realPrice == null)
                    {
                        return Localization.Localize("PRICE_UNAVAILABLE");
                    }
                    return realPrice;
                case PriceType.None:
                    return string.Empty;
                default:
                    throw new ArgumentException("Unknown price type " + priceDef.type);
            }
        }

        /// <summary>
        /// Returns an empty string for a knife, character or box that has its own price. Otherwise
        /// it shows the quest requirement with progress when the award is a quest extra, or a
        /// nothing-required label.
        /// </summary>
        public string GetLocalizedRequirement(AwardDef awardDef)
        {
            if (awardDef.type==AwardType.Knife && m_itemRepo.GetKnife(awardDef.awardKey).price.type!=PriceType.None)
                return string.Empty;
            if (awardDef.type==AwardType.Character&& m_itemRepo.GetCharacter(awardDef.awardKey).price.type!=PriceType.None)
                return string.Empty;
            if (awardDef.type==AwardType.Box&& m_itemRepo.GetBox(awardDef.awardKey).price.type!=PriceType.None)
                return string.Empty;
            String progress;
            // IsQuestExtraAward fills progress, and the text is used only when it returns true.
            return m_quests.IsQuestExtraAward(awardDef, out progress)
             ? Localization.Localize("COLLECTION_QUEST_REQUIRED", "num", progress)
             : Localization.Localize("COLLECTION_NOTHING_REQUIRED");
        }
    }
}
