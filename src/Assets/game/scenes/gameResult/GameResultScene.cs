/*
 * Builds the end-of-level result screen from a GameResultBundle. It computes gold from stars
 * earned for the first time plus a gold award, exposes labels and award items to the view as
 * atoms, and wires three actions: to the levels map, to the main menu, and a replay of the same
 * level. Each action calls Take first, which grants rewards once. A later call fails with
 * OperationCanceledException, and every action swallows it, so no second navigation starts. Only
 * the main-menu action asks Take for a double reward through a rewarded ad.
 */
namespace Assets.game.scenes.gameResult
{
    using System;
    using System.Linq;
    using DraneTro.Async;
    using DraneTro.Unity;
    using DraneTro.Localization;
    using DraneTro.resources;
    using Assets.game.model;
    using Assets.game.views.gameResult;
    using Assets.game.logic.ads;
    using Assets.game.logic.itemRepo;
    using Assets.game.logic.analytics;
    using Assets.game.model.shared.award;
    using Assets.game.views.collection;
    using Assets.game.commands;
    using Assets.game.scenes.commands;
    using Assets.game.logic.rateUs;
    using Assets.game.model.item;

    internal class GameResultScene : SingleViewScene<GameResultView, IGameResult>
    {
        private readonly GameResultBundle m_bundle;
        private readonly Ads m_ads = Locator.Resolve<Ads>();
        private readonly RateUs m_rateUs = Locator.Resolve<RateUs>();
        private readonly ItemRepo m_itemRepo = Locator.Resolve<ItemRepo>();
        protected readonly ResourcesService m_resources = Locator.Resolve<ResourcesService>();
        private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        /// <summary>
        /// Set by the first Take call. It makes sure rewards are granted, and a scene change
        /// started, at most once per scene.
        /// </summary>
        private bool m_taked;

        public GameResultScene(GameResultBundle bundle)
        {
            m_bundle = bundle;

            SetHeader(new HeaderState {
                back = false,
                gold = true,
                ticket = true,
                settings = true,
                footer = false
            });

            CreateView(Defines.UI.GameResult, CreateGameResult());
        }

        /// <summary>
        /// Back is ignored here, and the header state above also hides the back button.
        /// </summary>
        protected override void OnBack()
        {
        }

        /// <summary>
        /// Adds the level's award for each star that is earned now but was not earned before.
        /// Example: with oldStars 1 and newStars 3, the awards for stars 2 and 3 are added. When
        /// newStars is not above oldStars, the result is 0.
        /// </summary>
        private int GetStarsReward()
        {
            int newRewardAmount = 0;
            for (int star = 1; star <= 3; ++star)
            {
                if (m_bundle.newStars >= star)
                {
                    if (m_bundle.oldStars < star) // New star
                    {
                        newRewardAmount += m_bundle.levelDef.GetAwardForStars(star);
                    }
                }
            }
            return newRewardAmount;
        }

        private int GetTotalReward()
        {
            int total = GetStarsReward();

            // Only the first Gold award in the bundle is counted; any further gold awards are left
            // out of this total.
            AwardDef goldAward = m_bundle.awards.FirstOrDefault(o => o.type == AwardType.Gold);
            if (goldAward != null)
            {
                total += goldAward.amount;
            }

            return total;
        }

        private static string LocalizeReward(int reward)
        {
            return Localization.Localize("GAMERESULT_REWARD", "gold", reward);
        }

        private IGameResult CreateGameResult()
        {
            // These are function atoms, so each value is computed from the bundle when the view
            // reads it, not once here.
            var level = Atom.Func(() => Localization.Localize("GAMERESULT_LEVEL_NUM", "level", m_bundle.levelNum));
            var stars = Atom.Func(() => m_bundle.newStars);
            var starsReward = Atom.Func(() => LocalizeReward(GetStarsReward()));
            var totalReward = Atom.Func(() => LocalizeReward(GetTotalReward()));
            var isNewStars = Atom.Func(() => m_bundle.newStars > m_bundle.oldStars);
            var rewards = new CollectionItems(
                    Atom.Func<ICollectionItemViewModel[]>(()=> {
                        return m_bundle.awards
                            .Select(award => {
                                // Ticket and gold awards are shown as currency entries. Every
                                // other award type is looked up in the item repo and shown as a
                                // knife entry with no state, an empty price and a no-op action.
                                if (award.type == AwardType.Ticket || award.type == AwardType.Gold)
                                    return (ICollectionItemViewModel) new CollectionCurrencyViewModel(){
                                        key = award.type.ToString(),
                                        amount = Atom.Value<int>(award.amount),
                                        type =  Atom.Value(award.type == AwardType.Ticket ? "ticket" : "gold")
                                    };
                                else {
                                    var def = m_itemRepo.GetItem(award);
                                    var key = def.key;
                                    Atom<string> sellPrice = Atom.Func(()=>string.Empty);
                                    return new CollectionKnifeViewModel(
                                        key,
                                        Atom.Func(()=>KnifeState.None),
                                        sellPrice,
                                        Atom.Func(()=>def.rarity.GetRarityKey()),
                                        Atom.Func(()=>m_resources.LoadSprite(def.icon)),
                                        Atom.Func(()=>string.Empty),
                                        ()=>{}); 
                                }
                            }).ToArray();
                    }),
                    Atom.Func(() => int.MaxValue));
            return new GameResult(
                level,
                stars,
                starsReward,
                totalReward,
                Atom.Func(() => m_ads.IsGameRewardedReady),
                isNewStars,
                rewards,
                ()=>{
                    // Levels map: take the rewards without the ad double, then go through the
                    // loader. A repeated tap is swallowed by the Catch.
                    Future.Value()
                    .Then(()=> Take(false))
                    .Then(()=>router.OpenLoader(progress => router.OpenLevelsMap(progress)))
                    .Catch<OperationCanceledException>(ex => {});
                },
                () => {
                    // Main menu: this is the only path that tries the ad-doubled reward before
                    // loading.
                    Future.Value()
                    .Then(() => Take(true))
                    .Then(()=>router.OpenLoader(progress => router.OpenMainMenu(progress)))
                    .Catch<OperationCanceledException>(ex => {});
                },
                () => {
                    Future.Value()
                    .Then(() => Take(false))
                    .Then(() => {
                        // Replay builds a fresh GameBundle carrying only the same level definition
                        // and number.
                        var bundle = new GameBundle
                        {
                            levelDef = m_bundle.levelDef,
                            levelNum = m_bundle.levelNum
                        };
                        return router.OpenLoader(progress => router.OpenPlayground(progress, bundle));
                    }).Catch<OperationCanceledException>(ex => {});
                });
        }

        /// <summary>
        /// Grants the result rewards in a fixed order: optional ad bonus, star gold, every bundle
        /// award, then the rate-us prompt if it is due.
        /// </summary>
        private Future Take(bool doubleReward)
        {
            if (m_taked)
            {
                // Repeat calls fail instead of granting again. Callers rely on this failure to
                // skip their navigation step.
                return Future.Error(new OperationCanceledException());
            }
            m_taked = true;

            return Future.Value()
                .Then(()=> {
                    // Readiness is checked again at call time. If no ad is ready, the double is
                    // skipped silently and the normal grants still run.
                    if (doubleReward && m_ads.IsGameRewardedReady) {
                        // The bonus equals the whole total, so a watched ad doubles the gold.
                        // Example: 30 from stars plus a 20 gold award gives a 50 bonus on top of
                        // the usual 50.
                        int reward= GetTotalReward();
                        return Future.Value()
                        .Then(()=> m_ads.ShowGameRewarded())
                        .Then(()=> new GrantAwardCommand(AwardDef.NewGoldAward(reward)).Execute())
                        .Then(()=>m_analytics.WatchGameDoubleRewardedAd(m_bundle.levelDef.key))
                        .Then(()=> {
                            context.SimulateCurrency("gold", reward, view.doubleTakePoint);
                        })
                        .Catch<OperationCanceledException>(ex => {
                            doubleReward = false;
                        });
                    }
                    return Future.Value();
                })
                .Then(()=> {
                    int rewardFromStars = GetStarsReward();
                    // No grant command is issued when no new stars were earned.
                    if (rewardFromStars == 0) return Future.Value();
                    return new GrantAwardCommand(AwardDef.NewGoldAward(rewardFromStars)).Execute();
                })
                .Then(()=>Future.ForEach(m_bundle.awards, award => new GrantAwardCommand(award).Execute()))
                .Then(()=>{
                    // The rate-us prompt comes last, after all rewards have been granted.
                    if (m_rateUs.shouldShowRateUs) {
                        return new ShowRateUsCommand(router).Execute();
                    }
                    return Future.Value();
                });
        }
    }
}
