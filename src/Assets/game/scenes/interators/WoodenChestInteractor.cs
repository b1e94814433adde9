/*
 * Configures the wooden chest roulette from the chest config node. Its droppable items are the
 * knives, characters and boxes flagged droppableFromChest that the account does not yet own. The
 * category switcher and knife switcher each get an override for the "knife_music" knife, installed
 * only while that knife is unowned. Unlock adds an analytics event once the inherited unlock
 * completes.
 */
using DraneTro.Async;
using DraneTro.Config;
using DraneTro.Storage;
using DraneTro.Switchers;
using DraneTro.Switchers.Single;
using DraneTro.Unity;
using JetBrains.Annotations;
using OEPFramework;
using UnityEngine;

using Assets.game.model.item;
using Assets.game.model.shared.award;
using Assets.game.model.roulette;
using Assets.game.logic.analytics;
using Assets.game.logic.account;
using Assets.game.logic.itemRepo;
using Assets.game.logic.roulette;

namespace Assets.game.scenes.interators
{
    internal class WoodenChestInteractor : ChestInteractor
    {
        private readonly IAnalytics  m_analytics  = Locator.Resolve<IAnalytics>();
        private readonly IStorage    m_storage    = Locator.Resolve<IStorage>();
        private readonly IConfig     m_config     = Locator.Resolve<IConfig>();
        private readonly IAccount    m_account    = Locator.Resolve<IAccount>();
        private readonly ItemRepo    m_itemRepo   = Locator.Resolve<ItemRepo>();

        /// <summary>
        /// The analytics call is chained after the base unlock, so it is recorded only once that
        /// future completes.
        /// </summary>
        public override Future<AwardDef> Unlock() {
            return base.Unlock()
                .Then(() => {
                    m_analytics.WatchWoodenChestRewardedAd();
                });
        }

        /// <summary>
        /// Each filter excludes owned items, so a type whose chest items are all owned has nothing
        /// to drop and is filtered out of spins.
        /// </summary>
        protected override ItemsCollection CreateCollection() {
            return new ItemsCollection {
                { "knife", new Items(() => m_itemRepo.GetKnives(), def => def.droppableFromChest && !m_account.HasKnife(def)) },
                { "character", new Items(() => m_itemRepo.GetCharacters(), def => def.droppableFromChest && !m_account.HasCharacter(def)) },
                { "box", new Items(() => m_itemRepo.GetBoxes(), def => def.droppableFromChest && !m_account.HasBox(def)) }
            };
        }

        protected override Roulette CreateRoulette() {
            RawNode node = m_config.GetRawNode(Defines.Config.Chest);
            RouletteDef def = new RouletteDef(node);

            return new Roulette(def, m_storage);
        }

        protected override ISwitcher<RouletteCategory> CreateRouletteCategorySwitcher() {
            // Wraps the inherited switcher and adds a one-item rare knife category for
            // "knife_music", paired with the item override below so the forced category yields
            // that knife.
            SwitcherOverride<RouletteCategory> switcher = SwitcherOverride.From(base.CreateRouletteCategorySwitcher());
            AddCategoryOverride(switcher, "knife", ItemRarity.Rare, "knife_music", knife => !m_account.HasKnife(knife));

            return switcher;
        }

        protected override ISwitcher<string> CreateKnifeSwitcher() {
            SwitcherOverride<string> switcher = SwitcherOverride.From(base.CreateKnifeSwitcher());
            AddItemOverride(switcher, "knife_music", knife => !m_account.HasKnife(knife));

            return switcher;
        }
    }
}
