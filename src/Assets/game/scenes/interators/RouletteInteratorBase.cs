/*
 * Drives a weighted roulette spin that ends in an award, and tracks which item sets the player has
 * completed and claimed. RouletteInteratorBase gets its roulette, switchers, droppable-item
 * collection and award builders from abstract factories called in its constructor. Spin refreshes
 * the roulette and drops categories and items with nothing left to drop at their rarity. The
 * switchers then pick a category and an item, and GetAward turns that item into an award.
 * SetsInteractor keeps one cached bool atom per set for completion and for claim state, and
 * derives a count of completed but unclaimed sets.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using DraneTro.Async;
using DraneTro.Switchers;
using DraneTro.Switchers.Single;
using DraneTro.Unity;
using JetBrains.Annotations;
using UnityEngine;

using Assets.game.model.item;
using Assets.game.model.shared.award;
using Assets.game.logic.account;
using Assets.game.logic.itemRepo;
using Assets.game.logic.roulette;
using Assets.game.logic.analytics;

namespace Assets.game.scenes.interators
{
    internal abstract class RouletteInteratorBase
    {
        public class ItemsCollection : Dictionary<string, Items> {
            public bool HasAny(string type, string rarity) {
                Items items;
                if (TryGetValue(type, out items))
                    return items.HasAny(rarity.GetRarity());
                // A type with no entry counts as available, so categories and items of that type,
                // such as gold or ticket in a collection holding only knife, character and box,
                // are never filtered out.
                return true;
            }
        }

        /// <summary>
        /// Filters a source of item definitions and groups the result by rarity; the source
        /// delegate is called inside the atom functions, not once in the constructor.
        /// </summary>
        public class Items {
            private readonly Func<ItemDef[]> m_source;
            private readonly IAtom<IEnumerable<ItemDef>> m_items;
            private readonly Dictionary<ItemRarity, IAtom<IEnumerable<ItemDef>>> m_itemsByRarity =
                new Dictionary<ItemRarity, IAtom<IEnumerable<ItemDef>>>();

            public Items(Func<ItemDef[]> items, Func<ItemDef, bool> filter) {
                m_source = items;
                m_items = Atom.Func(() => m_source().Where(filter));

                foreach (ItemRarity rarity in ItemUtils.AllItemRarities) {
                    // Each closure captures its own rarity, because C# foreach variables are per
                    // iteration, so each per-rarity atom filters the shared filtered list by a
                    // different rarity.
                    m_itemsByRarity.Add(rarity, Atom.Func(() => m_items.value.Where(o => o.rarity == rarity)));
                }
            }

            public ItemDef[] GetSource() {
                return m_source();
            }

            public bool HasAny(ItemRarity rarity) {
                // Indexing assumes one of ItemUtils.AllItemRarities registered by the constructor;
                // any other value throws KeyNotFoundException.
                return m_itemsByRarity[rarity].value.Any();
            }

            public string[] GetItemKeys(ItemRarity rarity) {
                return m_itemsByRarity[rarity].value.Select(k => k.key).ToArray();
            }
        }

        private readonly Roulette m_roulette;
        private readonly ISwitcher<RouletteCategory> m_categorySwitcher;
        private readonly ISwitcher<RouletteItem> m_itemSwitcher;
        private readonly ItemsCollection m_droppable;

        private readonly IAccount m_account = Locator.Resolve<IAccount>();

        /// <summary>
        /// Both dictionaries are keyed by item type; GetAward needs knife, character and box
        /// entries, and a missing one throws KeyNotFoundException at award time.
        /// </summary>
        private readonly Dictionary<string, Func<string, AwardDef>> m_awards;
        private readonly Dictionary<string, ISwitcher<string>>      m_itemSwitchers;

        /// <summary>
        /// These virtual factory calls run inside the base constructor, so an override sees fields
        /// set by field initializers, which C# runs before the base constructor, but nothing
        /// assigned in a derived constructor body.
        /// </summary>
        public RouletteInteratorBase() {
            m_roulette         = CreateRoulette();
            m_categorySwitcher = CreateRouletteCategorySwitcher();
            m_itemSwitcher     = CreateRouletteItemSwitcher();

            m_droppable = CreateCollection();

            m_awards          = CreateAwardBuilders();
            m_itemSwitchers = CreateSwitchers();
        }

        protected abstract Roulette                    CreateRoulette();
        protected abstract ISwitcher<RouletteCategory> CreateRouletteCategorySwitcher();
        protected abstract ISwitcher<RouletteItem>     CreateRouletteItemSwitcher();

        protected abstract ItemsCollection                          CreateCollection();
        protected abstract Dictionary<string, ISwitcher<string>>     CreateSwitchers();
        protected abstract Dictionary<string, Func<string, AwardDef>> CreateAwardBuilders();

        protected Future<AwardDef> Spin() {
            return Future.Run(() => Future.Run(() => {
                m_roulette.UpdateItemsAmounts(m_account.spinGoldFee.value);
                m_roulette.Refresh();

                // A category survives only if every rarity it lists has droppable items of its
                // type: a knife category listing rare and epic is dropped once no epic knife
                // passes the collection's filter.
                RouletteCategory[] categories = m_roulette
                    .GetCategories()
                    .Where(c => c.rarities.All(r => m_droppable.HasAny(c.type, r)))
                    .ToArray();

                RouletteCategory selectedCategory = m_categorySwitcher.Switch(categories);

                // Items are filtered again one by one, since a surviving category may still hold
                // an item whose type and rarity have nothing to drop.
                RouletteItem[] items = m_roulette.GetItems(selectedCategory)
                    .Where(o => m_droppable.HasAny(o.type, o.rarity))
                    .ToArray();

                RouletteItem selectedItem = m_itemSwitcher.Switch(items);

                selectedCategory.goods++;
                selectedCategory.RecalculateProbabilties(selectedItem);

                AwardDef award = GetAward(selectedItem);
                return Future.Value(award);
            }));
        }

        /// <summary>
        /// Knife, character and box items become one concrete key: that type's switcher picks from
        /// the droppable keys of the item's rarity, and the type's builder makes the award. Gold
        /// and ticket use the item's amount; other types throw.
        /// </summary>
        private AwardDef GetAward(RouletteItem item) {
            switch (item.type) {
                case "knife":
                case "character":
                case "box": {
                        ItemRarity r = item.rarity.GetRarity();
                        String[] items = m_droppable[item.type].GetItemKeys(r);

                        string selected = m_itemSwitchers[item.type].Switch(items);
                        return m_awards[item.type](selected);
                    }
                case "gold": {
                        int value = item.amount.Get();
                        return AwardDef.NewGoldAward(value);
                    }
                case "ticket": {
                        int value = item.amount.Get();
                        return AwardDef.NewTicketAward(value);
                    }
                default: {
                        throw new Exception("Unknown award type " + item.type);
                    }
            }
        }

        /// <summary>
        /// The override is installed only if the condition already holds at setup; the same
        /// condition, bound to value, is passed along with it.
        /// </summary>
        protected static void AddItemOverride(SwitcherOverride<string> switcher, string value, Func<string, bool> when) {
            if (when(value)) {
                switcher.Override(new SingleSwitcher<string>(value), () => when(value));
            }
        }

        protected static void AddCategoryOverride(SwitcherOverride<RouletteCategory> switcher,
                                                  [NotNull] string type,
                                                  ItemRarity rarity,
                                                  [NotNull] string item,
                                                  Func<string, bool> when) {
            // The one-item category (given type and rarity, amount 1) belongs to the Roulette
            // resolved from the Locator, because this static method cannot reach the instance's
            // roulette.
            if (when(item)) {
                Roulette parent = Locator.Resolve<Roulette>();
                RouletteCategory category = new RouletteCategory(parent, string.Empty, new model.roulette.RouletteCategoryDef {
                    type = type,
                    items = new[] {
                        new model.roulette.RouletteItemDef {
                            type = type,
                            amountType = "single",
                            amount = 1,
                            rarity = rarity.GetRarityKey()
                        }
                    }
                }, Locator.Resolve<global::DraneTro.Storage.IStorage>());

                switcher.Override(new SingleSwitcher<RouletteCategory>(category), () => when(item));
            }
        }
    }

    public class SetsInteractor
    {

        private readonly IAccount m_account = Locator.Resolve<IAccount>();
        private readonly Assets.game.logic.itemsSetsRepo.ItemSetsRepo itemSetsRepo = Locator.Resolve<Assets.game.logic.itemsSetsRepo.ItemSetsRepo>();

        private readonly Dictionary<string, IAtom<bool>> m_collectedAtoms = new Dictionary<string, IAtom<bool>>();
        private readonly Dictionary<string, IAtom<bool>> m_grabbedAtoms = new Dictionary<string, IAtom<bool>>();

        public IAtom<int> newItemSets { get; private set; }

        public SetsInteractor()
        {
            newItemSets = new Atom<int>(() => {
                var collectedItemSets = itemSetsRepo.GetItemsSets().Count(o => IsCollected(o).value);
                var grabbedSets = m_account.grabbedSets.value.Length;

                // Completed sets minus claimed sets, floored at zero: 5 and 3 give 2; 2 and 3 give
                // 0 rather than -1.
                return Math.Max(0, collectedItemSets - grabbedSets);
            });
        }

        public IAtom<bool> IsCollected(string itemSet)
        {

            var itemSetDef = itemSetsRepo.GetItemSet(itemSet);

            return IsCollected(itemSetDef);
        }

        public IAtom<bool> IsCollected(model.itemSet.ItemSetDef itemSetDef)
        {
            IAtom<bool> res;
            // Atoms are created once per set key and reused; the first definition seen for a key
            // is the one its atom keeps.
            if (!m_collectedAtoms.TryGetValue(itemSetDef.key, out res))
            {
                m_collectedAtoms.Add(itemSetDef.key, res = new Atom<bool>(() => {

                    // All returns true for an empty item list, so a set with no items counts as
                    // collected; an item of an unlisted type throws ArgumentException.
                    return itemSetDef.items.All(k => {
                        switch (k.type)
                        {
                            case model.itemSet.ItemSetType.KNIFE: return m_account.HasKnife(k.key);
                            case model.itemSet.ItemSetType.BOX: return m_account.HasBox(k.key);
                            case model.itemSet.ItemSetType.CHAR: return m_account.HasCharacter(k.key);
                            default: throw new ArgumentException();
                        }
                    });
                }));
            }

            return res;
        }

        public IAtom<bool> IsGrabbed(model.itemSet.ItemSetDef itemSetDef) {
            return IsGrabbed(itemSetDef.key);
        }

        public IAtom<bool> IsGrabbed(string itemSet) {
            IAtom<bool> res;
            if (!m_grabbedAtoms.TryGetValue(itemSet, out res)) {
                m_grabbedAtoms.Add(itemSet, res = new Atom<bool>(() => {
                    return m_account.grabbedSets.value.Contains(itemSet);
                }));
            }

            return res;
        }
    }
}
