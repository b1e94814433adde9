/*
 * View model for one roulette slot. The caller assigns the reward atom, and four derived atoms
 * turn it into display data: the award type key, the localized amount, the rarity key and the icon
 * sprite. Rarity and sprite look the item up in the item repo by award key only for knife,
 * character and box rewards.
 */
using Assets.game.logic.itemRepo;
using Assets.game.model.item;
using Assets.game.model.shared.award;
using Assets.game.views.roulette;
using DraneTro.Async;
using DraneTro.Localization;
using DraneTro.resources;
using DraneTro.Unity;
using UnityEngine;

namespace Assets.game.scenes.roulette {
    internal class RouletteRollerItemModel : IRouletteRollerItemModel {
        /// <summary>
        /// Starts as null. It must be assigned before any derived atom is read, because each one
        /// dereferences reward.value.
        /// </summary>
        public Atom<AwardDef> reward { get; private set; }

        public IAtom<string> itemRarity { get; private set; }

        public IAtom<Sprite> itemSprite { get; private set; }

        public IAtom<string> amount { get; private set; }

        public IAtom<string> type { get; private set; }
        
        private readonly ItemRepo m_itemRepo = Locator.Resolve<ItemRepo>();
        private readonly ResourcesService m_resources = Locator.Resolve<ResourcesService>();

        public RouletteRollerItemModel() {
            reward = Atom.Value<AwardDef>(null);

            type = Atom.Func(() => AwardUtils.GetAwardTypeKey(reward.value.type));

            amount = Atom.Func(() => Localization.Localize("ROULETTE_AMOUNT", "num", reward.value.amount));

            // Each supported type reads rarity from its own repo lookup. For example, a Knife
            // award uses GetKnife(awardKey).rarity. Every other award type gets "default".
            itemRarity = Atom.Func(() => {
                if (reward.value.type == AwardType.Knife)
                    return ItemUtils.GetRarityKey(m_itemRepo.GetKnife(reward.value.awardKey).rarity);
                if (reward.value.type == AwardType.Character)
                    return ItemUtils.GetRarityKey(m_itemRepo.GetCharacter(reward.value.awardKey).rarity);
                if (reward.value.type == AwardType.Box)
                    return ItemUtils.GetRarityKey(m_itemRepo.GetBox(reward.value.awardKey).rarity);
                
                return "default";
            });

            // Uses the same type dispatch as rarity but loads the item's icon through
            // ResourcesService. Unsupported award types yield a null sprite.
            itemSprite = Atom.Func(() => {
                if (reward.value.type == AwardType.Knife)
                    return m_resources.LoadSprite(m_itemRepo.GetKnife(reward.value.awardKey).icon);
                if (reward.value.type == AwardType.Character)
                    return m_resources.LoadSprite(m_itemRepo.GetCharacter(reward.value.awardKey).icon);
                if (reward.value.type == AwardType.Box)
                    return m_resources.LoadSprite(m_itemRepo.GetBox(reward.value.awardKey).icon);
                return null;
            });
        }
    }
}
