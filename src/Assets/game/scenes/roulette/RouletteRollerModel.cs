/*
 * Supplies the roulette reel with random filler rewards to display and with the reward the wheel
 * lands on. Atoms over the item repository list the knives, characters and boxes that are flagged
 * for the roulette and not yet owned by the account, split by rarity. GetRandomItem and
 * GetRandomElement draw from these lists. Roll clears the recent draws and sets a zero gold
 * placeholder prize, and SetReward later swaps in the real prize. Item models come from a pool
 * that callers refill through ReuseModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.game.logic.account;
using Assets.game.logic.itemRepo;
using Assets.game.logic.roulette;
using Assets.game.model.item;
using Assets.game.model.shared.award;
using Assets.game.views.roulette;
using DraneTro.Async;
using DraneTro.Unity;
using UnityEngine;

namespace Assets.game.scenes.roulette
{
    class RouletteRollerModel : IRouletteRollerModel
    {
        private readonly ItemRepo m_itemRepo = Locator.Resolve<ItemRepo>();
        private readonly IAccount m_account = Locator.Resolve<IAccount>();
        private readonly Roulette m_roulette = Locator.Resolve<Roulette>();

        /// <summary>
        /// Raised by Roll after the history is cleared and the placeholder prize is set.
        /// </summary>
        public event Action roll;
        /// <summary>
        /// Invoked by OnRollBegin and OnRollEnd; the owning scene assigns onRollEnd to learn when
        /// the wheel has stopped.
        /// </summary>
        public Action onRollBegin;
        public Action onRollEnd;

        /// <summary>
        /// The prize the wheel lands on; CanBeNextReward rejects filler draws equal to it.
        /// </summary>
        private AwardDef m_winnedReward;
        private RouletteRollerItemModel m_winnedItemModel;

        private SpinRewardHumanComparer m_rewardComparer = new SpinRewardHumanComparer();
        /// <summary>
        /// Rewards recently drawn by GetRandomItem, at most six; cleared on each Roll.
        /// </summary>
        private Queue<AwardDef> m_lastRewards = new Queue<AwardDef>();
        private Queue<RouletteRollerItemModel> m_modelsPool = new Queue<RouletteRollerItemModel>();

        private IAtom<IEnumerable<ItemDef>> m_visibleKnives;
        private IAtom<IEnumerable<ItemDef>> m_visibleCharacters;
        private IAtom<IEnumerable<ItemDef>> m_visibleBoxes;

        private Dictionary<string, IAtom<IEnumerable<ItemDef>>> m_visibleKnivesByRarity = new Dictionary<string, IAtom<IEnumerable<ItemDef>>>();
        private Dictionary<string, IAtom<IEnumerable<ItemDef>>> m_visibleCharactersByRarity = new Dictionary<string, IAtom<IEnumerable<ItemDef>>>();
        private Dictionary<string, IAtom<IEnumerable<ItemDef>>> m_visibleBoxesByRarity = new Dictionary<string, IAtom<IEnumerable<ItemDef>>>();

        public RouletteRollerModel()
        {
            // Only items flagged visibleInRoulette that the account doesn't already own are kept.
            m_visibleKnives = Atom.Func(() => m_itemRepo.GetKnives().Where(k => k.visibleInRoulette).Where(k => !m_account.HasKnife(k.key)));
            m_visibleCharacters = Atom.Func(() => m_itemRepo.GetCharacters().Where(k => k.visibleInRoulette).Where(k => !m_account.HasCharacter(k.key)));
            m_visibleBoxes = Atom.Func(() => m_itemRepo.GetBoxes().Where(k => k.visibleInRoulette).Where(k => !m_account.HasBox(k.key)));

            // Keys come from ItemUtils.GetRarityKey, and roulette entries index these dictionaries
            // by their rarity string, so an entry rarity missing here throws KeyNotFoundException
            // in GetRandomItem.
            foreach (var rarity in ItemUtils.AllItemRarities)
            {
                // Each lambda captures the foreach variable; since C# 5 every iteration has its
                // own copy, so each atom filters on its own rarity.
                m_visibleKnivesByRarity.Add(ItemUtils.GetRarityKey(rarity), Atom.Func(() => m_visibleKnives.value.Where(k => k.rarity == rarity)));
                m_visibleCharactersByRarity.Add(ItemUtils.GetRarityKey(rarity), Atom.Func(() => m_visibleCharacters.value.Where(k => k.rarity == rarity)));
                m_visibleBoxesByRarity.Add(ItemUtils.GetRarityKey(rarity), Atom.Func(() => m_visibleBoxes.value.Where(k => k.rarity == rarity)));
            }
        }

        /// <summary>
        /// A fresh or pooled model is taken, so the winning entry has its own model, returned by
        /// GetLastWinnedItem until the next SetReward.
        /// </summary>
        public void SetReward(AwardDef reward)
        {
            m_winnedReward = reward;
            m_winnedItemModel = GetRouletteRollerItemModel();
            m_winnedItemModel.reward.value = m_winnedReward;
        }

        /// <summary>
        /// The zero gold prize stands until the scene gets the real one and calls SetReward;
        /// clearing the history lets each spin's filler start fresh.
        /// </summary>
        public void Roll()
        {
            m_lastRewards.Clear();
            SetReward(AwardDef.NewGoldAward(0));
            roll?.Invoke();
        }

        public IRouletteRollerItemModel GetLastWinnedItem()
        {
            return m_winnedItemModel;
        }

        public IRouletteRollerItemModel GetRandomItem()
        {
            AwardDef item;
            int i = 0;
            // At most six draws: the check runs with i from 0 to 5, and once i reaches 5 the last
            // draw is kept even if CanBeNextReward rejects it.
            do
            {
                // An entry is kept only while its type has an unowned visible item of its rarity:
                // a knife entry of a rarity the player has fully collected is skipped. Types other
                // than knife, character and box are always kept.
                Func<RouletteItem, bool> visible = o =>
                    o.type == "knife" ? this.m_visibleKnivesByRarity[o.rarity].value.Any() :
                    o.type == "character" ? this.m_visibleCharactersByRarity[o.rarity].value.Any() :
                    o.type == "box" ? this.m_visibleBoxesByRarity[o.rarity].value.Any() : true;
                // Categories with no such entry are dropped, so neither pick below is made from an
                // empty array. If every category is filtered out, cats is empty and Random.Range(0,
                // 0) returns 0, so the indexing throws.
                var cats = this.m_roulette.GetCategories().Where(c => this.m_roulette.GetItems(c).Any(visible)).ToArray();
                RouletteCategory cat = cats[UnityEngine.Random.Range(0, cats.Length)];

                var items = this.m_roulette.GetItems(cat).Where(visible).ToArray();

                RouletteItem rouletteItem = items[UnityEngine.Random.Range(0, items.Length)];

                item = GetRandomElement(rouletteItem);
            }while(i++ < 5 && !CanBeNextReward(item));

            // With six entries held, the oldest is removed before the new one is added, so the
            // history never exceeds six.
            if (m_lastRewards.Count > 5)
            {
                m_lastRewards.Dequeue();
            }
            m_lastRewards.Enqueue(item);

            // The caller gets the model with the reward written in and can hand it back through
            // ReuseModel.
            var model = GetRouletteRollerItemModel();
            model.reward.value = item;
            return model;
        }

        /// <summary>
        /// A draw fails if it equals the prize, if it has the same type and amount as the previous
        /// draw even with another item key, or if it exactly matches any draw in the history.
        /// Before the first SetReward the prize is null, which the comparer never treats as equal.
        /// </summary>
        private bool CanBeNextReward(AwardDef reward)
        {
            if (m_rewardComparer.Equals(reward, m_winnedReward))
            {
                return false;
            }
            if (m_lastRewards.Count == 0)
            {
                return true;
            }
            if (m_rewardComparer.TypeAmountEquals(reward, m_lastRewards.Last()))
            {
                return false;
            }
            return m_lastRewards.All(last => !m_rewardComparer.Equals(last, reward));
        }

        /// <summary>
        /// The cast means only RouletteRollerItemModel instances, such as those this class hands
        /// out, can be returned.
        /// </summary>
        public void ReuseModel(IRouletteRollerItemModel model)
        {
            m_modelsPool.Enqueue((RouletteRollerItemModel) model);
        }

        private RouletteRollerItemModel GetRouletteRollerItemModel()
        {
            // A pooled model keeps its old reward until the caller overwrites it, as SetReward and
            // GetRandomItem do.
            return m_modelsPool.Count > 0 ? m_modelsPool.Dequeue() : new RouletteRollerItemModel();
        }

        /// <summary>
        /// For knife, character and box entries, a random unowned item of the entry's rarity
        /// supplies the award key; any other type leaves the key null. An empty list would make the
        /// index throw, which the filter in GetRandomItem prevents.
        /// </summary>
        private AwardDef GetRandomElement(RouletteItem item)
        {
            String key = null;
            if (item.type == "knife")
            {
                var items = m_visibleKnivesByRarity[item.rarity].value.ToArray();
                key = items[UnityEngine.Random.Range(0, items.Length)].key;
            } else if (item.type == "character")
            {
                var items = m_visibleCharactersByRarity[item.rarity].value.ToArray();
                key = items[UnityEngine.Random.Range(0, items.Length)].key;
            } else if (item.type == "box")
            {
                var items = m_visibleBoxesByRarity[item.rarity].value.ToArray();
                key = items[UnityEngine.Random.Range(0, items.Length)].key;
            }

            return new AwardDef
            {
                type = AwardUtils.GetAwardType(item.type),
                amount = item.amount.Get(),
                awardKey = key
            };
        }

        public void OnRollBegin()
        {
            onRollBegin?.Invoke();
        }

        /// <summary>
        /// This callback is what lets the scene's pending spin go on to the award screen.
        /// </summary>
        public void OnRollEnd()
        {
            onRollEnd?.Invoke();
        }
    }
}
