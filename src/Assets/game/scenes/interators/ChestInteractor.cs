/*
 * Hands out chest rewards through a roulette. ChestInteractor unlocks by showing a rewarded ad and
 * then spinning, and supplies switchers and award builders for the knife, character and box
 * categories. GoldenChestInteractor builds the roulette from the golden-chest config node and
 * limits each category to golden-chest items the account does not own. It also adds selection
 * overrides for box_police that depend on the account not having that box, and records an
 * analytics event after unlocking.
 */
namespace Assets.game.scenes.interators
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DraneTro.Async;
    using DraneTro.Unity;
    using DraneTro.Config;
    using DraneTro.Storage;
    using DraneTro.Switchers;
    using DraneTro.Switchers.Random;
    using DraneTro.Switchers.Probability;
    using Assets.game.model;
    using Assets.game.model.roulette;
    using Assets.game.model.item;
    using Assets.game.model.shared.award;
    using Assets.game.logic.account;
    using Assets.game.logic.itemRepo;
    using Assets.game.logic.roulette;
    using Assets.game.logic.analytics;
    using Assets.game.logic.ads;
    using Assets.game.commands;

    internal abstract class ChestInteractor : RouletteInteratorBase {
        private readonly Ads m_ads = Locator.Resolve<Ads>();

        protected ChestInteractor() : base() {
        }

        public bool canUnlock { get { return m_ads.IsGameRewardedReady; } }

        /// <summary>
        /// canUnlock is checked inside the future body, so a missing ad fails the returned future.
        /// Spin runs only after the ad chain completes.
        /// </summary>
        public virtual Future<AwardDef> Unlock() {
            return Future.Run<AwardDef>(()=>{
                if (!canUnlock) {
                    throw new InvalidOperationException("Cannot unlock chests now");
                }
                return Future.Value()
                .Then(()=>m_ads.ShowGameRewarded())
                .Then(()=> Spin());
            });
        }

        /// <summary>
        /// These category keys must match the keys in CreateAwardBuilders and in the subclass's
        /// item collection, so that each category can be picked and turned into an award.
        /// </summary>
        protected override Dictionary<string, ISwitcher<string>> CreateSwitchers() {
            var switchers = new Dictionary<string, ISwitcher<string>>();
            switchers.Add("knife",CreateKnifeSwitcher());
            switchers.Add("character",CreateCharacterSwitcher());
            switchers.Add("box",CreateBoxSwitcher());
            return switchers;
        }


        protected override Dictionary<string, Func<string, AwardDef>> CreateAwardBuilders() {
            var awardBuilders = new Dictionary<string, Func<string, AwardDef>>();
            awardBuilders.Add("knife",AwardDef.NewKnifeAward);
            awardBuilders.Add("character",AwardDef.NewCharacterAward);
            awardBuilders.Add("box",AwardDef.NewBoxAward);
            return awardBuilders;
        }

        /// <summary>
        /// Categories and roulette items are chosen by probability, while item keys within a
        /// category are chosen by the random switchers below.
        /// </summary>
        protected override ISwitcher<RouletteCategory> CreateRouletteCategorySwitcher() {
            return new ProbabilitySwitcher<RouletteCategory>();
        }

        protected override ISwitcher<RouletteItem> CreateRouletteItemSwitcher() {
            return new ProbabilitySwitcher<RouletteItem>();
        }

        /// <summary>
        /// Virtual so that subclasses can wrap the switcher with overrides, as
        /// GoldenChestInteractor does for boxes.
        /// </summary>
        protected virtual ISwitcher<string> CreateKnifeSwitcher() {
            return new RandomSwitcher<string>();
        }

        protected virtual ISwitcher<string> CreateBoxSwitcher() {
            return new RandomSwitcher<string>();
        }

        protected virtual ISwitcher<string> CreateCharacterSwitcher() {
            return new RandomSwitcher<string>();
        }
    }


    internal class GoldenChestInteractor : ChestInteractor {
        private readonly IAnalytics m_analytics =Locator.Resolve<IAnalytics>();
        private readonly IStorage m_storage = Locator.Resolve<IStorage>();
        private readonly IConfig m_config = Locator.Resolve<IConfig>();
        private readonly IAccount m_account = Locator.Resolve<IAccount>();
        private readonly ItemRepo m_itemRepo = Locator.Resolve<ItemRepo>();


        public GoldenChestInteractor() {
        }

        public override Future<AwardDef> Unlock() {
            // The analytics event is recorded only after the base unlock, meaning the ad and the
            // spin, has completed.
            return base.Unlock().Then(()=>m_analytics.WatchGoldenChestRewardedAd());
        }

        protected override ItemsCollection CreateCollection() {
            var collection = new ItemsCollection();      
            // Each category lists items from the repo, kept only if they can drop from the golden
            // chest and the account does not already own them.
            collection.Add("knife", new Items(
                () => m_itemRepo.GetKnives(),
                def=>def.droppableFromGoldenChest && // only from golden chest
                !m_account.HasKnife(def)// only not bought
                ));
            collection.Add("character", new Items(
                () => m_itemRepo.GetCharacters(),
                def=>def.droppableFromGoldenChest &&
                !m_account.HasCharacter(def)
                ));
            collection.Add("box", new Items(
                () => m_itemRepo.GetBoxes(),
                def=>def.droppableFromGoldenChest &&
                !m_account.HasBox(def)
                ));
            return collection;
        }

        /// <summary>
        /// The roulette definition comes from the golden-chest config node, and storage is passed
        /// in alongside it.
        /// </summary>
        protected override Roulette CreateRoulette() {
            var node = m_config.GetRawNode(Defines.Config.ChestGolden);
            var def = new RouletteDef(node);
            return new Roulette(def,m_storage);
        }

        protected override ISwitcher<RouletteCategory> CreateRouletteCategorySwitcher() {
            var switcher = SwitcherOverride.From(base.CreateRouletteCategorySwitcher());
            // Adds a box-category override tied to box_police and Common rarity, which applies
            // while the account lacks that box.
            AddCategoryOverride(switcher,"box", ItemRarity.Common,"box_police",box=>!m_account.HasBox(box));
            return switcher;
        }

        protected override ISwitcher<string> CreateBoxSwitcher() {
            // This wraps base.CreateKnifeSwitcher, which in ChestInteractor returns the same kind
            // of random switcher as CreateBoxSwitcher. The box_police override is then added for
            // as long as the account lacks it.
            var switcher = SwitcherOverride.From(base.CreateKnifeSwitcher());
            AddItemOverride(switcher,"box_police",box=>!m_account.HasBox(box));
            return switcher;
        }
    }
}
