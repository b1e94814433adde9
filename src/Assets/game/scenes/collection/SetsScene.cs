/*
 * Builds the model for a collection screen that shows item sets as panels. The list, each panel,
 * its item tiles and its award tile are wrapped in Atom funcs, so they follow the repos and the
 * account. CreateSetsListModel sorts the sets and asks CreateSetPanelModel for one cached panel
 * per set. Each panel combines item tiles from CreateItemViewModel with one award tile, chosen by
 * whether the set's reward has been grabbed. The locked award tile chains the claim steps on a
 * Future: grant the award, open the grab screen, mark the set grabbed, then report to analytics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.game.logic.account;
using Assets.game.logic.analytics;
using Assets.game.logic.itemRepo;
using Assets.game.logic.itemsSetsRepo;
using Assets.game.model.item;
using Assets.game.model.itemSet;
using Assets.game.model.shared.award;
using Assets.game.scenes.interators;
using Assets.game.views;
using Assets.game.views.collection;
using Assets.game.views.sets;
using DraneTro.Async;
using DraneTro.Localization;
using DraneTro.Unity;

using Sprite = UnityEngine.Sprite;
using Transform = UnityEngine.Transform;

namespace Assets.game.scenes.collection
{

    /// <summary>
    /// Collection screen listing item sets as panels, ordered by how close each set is to
    /// completion, with a claim flow for set rewards.
    /// </summary>
    class SetsScene : BaseItemCollectionScene<SetsView, ISetsViewModel>
    {

        /// <summary>
        /// Callback passed unchanged to every knife, box and character tile the scene creates,
        /// including reward tiles.
        /// </summary>
        Action onChoice;
        /// <summary>
        /// Services are resolved through Locator in field initializers, so they are set before the
        /// constructor body builds the model.
        /// </summary>
        readonly ItemSetsRepo m_itemSetsRepo = Locator.Resolve<ItemSetsRepo>();
        readonly SetsInteractor m_SetsInteractor = Locator.Resolve<SetsInteractor>();
        readonly ItemRepo m_itemRepo = Locator.Resolve<ItemRepo>();
        readonly IAccount m_account = Locator.Resolve<IAccount>();
        readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        readonly DraneTro.resources.ResourcesService m_resources = Locator.Resolve<DraneTro.resources.ResourcesService>();

        public SetsScene(Action onChoice, Transform parent = null)
        {
            this.onChoice = onChoice;

            SetHeader(new HeaderState
            {
                back = false,
                gold = true,
                ticket = true,
                settings = true,
                footer = true
            });

            // The view model is built before CreateView, so the panels and their Atom funcs
            // already exist when the view is created.
            var model = new SetsViewModel(CreateSetsListModel());
            CreateView(Defines.UI.Sets, model, parent);
        }

        ISetsListModel CreateSetsListModel()
        {
            // Cached under a fixed key, so the list model is built once per scene and later calls
            // reuse it; the Atom funcs inside recompute when their inputs change.
            return Cached(
                "SetsListModel",
                (() =>
                {
                    // Sort key example: a set of 5 entries with 3 owned ranks at 2, so it comes
                    // after a collected set (-1) and after a set missing only one item (1), and
                    // before a grabbed set (1000).
                    var items = Atom.Func(() => m_itemSetsRepo
                        .GetItemsSets()
                        .OrderBy(set =>
                        {
                            // IsGrabbed is tested first, so a set that is both grabbed and
                            // collected ranks last at 1000, not first.
                            if (m_SetsInteractor.IsGrabbed(set).value)
                            {
                                return 1000;
                            }
                            else if (m_SetsInteractor.IsCollected(set).value)
                            {
                                return -1;
                            }
                            else
                            {
                                // Missing-item count, never negative, so it always ranks between
                                // the -1 of collected sets and the 1000 of claimed ones.
                                return set.items.Length - set.items.Count(o => HasItemOfType(o));
                            }
                        })
                        .Select(set => CreateSetPanelModel(set))
                        .ToArray());

                    // Total set count is tracked separately from the sorted panels.
                    var count = Atom.Func(() => m_itemSetsRepo.GetItemsSets().Length);

                    // The sorted panel array and the set count go to the list model as two
                    // separate Atom funcs.
                    return new SetsListModel(items, count);
                }));
        }

 

        /// <summary>
        /// Pausing the scene takes no action here.
        /// </summary>
        protected override void OnPause()
        {
        }

        /// <summary>
        /// Ownership check for one set entry; an entry type other than knife, box or character
        /// throws.
        /// </summary>
        private bool HasItemOfType(ItemSetTypeDef set)
        {
            // Each entry type is checked against the account's own ownership call, and the key is
            // passed as is.
            switch (set.type)
            {
                
                case ItemSetType.KNIFE:
                    return m_account.HasKnife(set.key);
                case ItemSetType.BOX:
                    return m_account.HasBox(set.key);
                case ItemSetType.CHAR:
                    return m_account.HasCharacter(set.key);
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// The cache key is the set definition itself, so two definitions that compare equal share
        /// one panel model.
        /// </summary>
        ISetsPanelViewModel CreateSetPanelModel(ItemSetDef itemSetDef)
        {
            // Panel models are cached per set definition, so re-sorting the list reuses the same
            // panel instances instead of rebuilding them.
            return Cached(
                "SetsPanelModelsCache",
                itemSetDef,
                (def =>
                {
                    // Counts owned entries through the same check the list sort uses, so a panel's
                    // count matches its sort key; 3 owned of 5 gives the title "3/5".
                    var revealedCount = Atom.Func(() => def.items.Count(o => HasItemOfType(o)));
                    var totalCount = Atom.Func(() => def.items.Length);

                    var items = Atom.Func(() =>
                        {


                            // Tiles follow the order of entries in the definition, and the award
                            // tile is added last.
                            return def.items
                                .Select(set =>
                                {
                                    switch (set.type)
                                    {
                                        case ItemSetType.KNIFE:
                                            // The entry type travels with the looked-up ItemDef,
                                            // so CreateItemViewModel can pick the matching
                                            // factory.
                                            return new KeyValuePair<ItemSetType, ItemDef>(set.type, m_itemRepo.GetKnife(set.key));
                                        case ItemSetType.BOX:
                                            return new KeyValuePair<ItemSetType, ItemDef>(set.type, m_itemRepo.GetBox(set.key));
                                        case ItemSetType.CHAR:
                                            return new KeyValuePair<ItemSetType, ItemDef>(set.type, m_itemRepo.GetCharacter(set.key));
                                        default:
                                            throw new ArgumentException();
                                    }
                                })
                                .Select(o => CreateItemViewModel(o.Key, o.Value))
                                .Union(new ICollectionItemViewModel[]
                                {
                                    m_SetsInteractor.IsGrabbed(def.key).value ? CreateSetUnlockedAwardItemModel(def) : CreateSetLockedAwardItemModel(def)
                                })
                                .ToArray();
                        });


                    // The revealed flag, title and preview are each separate Atom funcs, so
                    // localization, grab state and sprite loading are evaluated on their own.
                    return new SetsPanelViewModel
                    {
                        key = "KNIVES SET " + def.key,
                        title = Atom.Func(() => Localization.Localize(def.name)),
                        revealed = Atom.Func(() => m_SetsInteractor.IsGrabbed(def.key).value),
                        revealedTitle = Atom.Func(() => revealedCount.value + "/" + totalCount.value),
                        preview = Atom.Func(() => m_resources.LoadSprite(def.preview)),
                        items = items
                    };
                }));
        }

        /// <summary>
        /// Item tiles are cast to ICollectionKnifeViewModel for every type; a factory result not
        /// implementing it yields null.
        /// </summary>
        ICollectionItemViewModel CreateItemViewModel(ItemSetType type, ItemDef item)
        {
            // Every valid branch assigns viewModel, and an unknown type throws, so execution never
            // reaches the return with the initial null untouched.
            ICollectionKnifeViewModel viewModel = null;
            switch (type)
            {
                case ItemSetType.KNIFE:
                    viewModel = (CreateKnife(item, onChoice)) as ICollectionKnifeViewModel;
                    break;
                case ItemSetType.BOX:
                    viewModel = (CreateBox(item, onChoice)) as ICollectionKnifeViewModel;
                    break;
                case ItemSetType.CHAR:
                    viewModel = (CreateCharacter(item, onChoice)) as ICollectionKnifeViewModel;
                    break;
                default:
                    throw new ArgumentException("Unknown item set type " + type);
            }
            return viewModel;
        }

        ICollectionItemViewModel CreateSetUnlockedAwardItemModel(ItemSetDef def)
        {
            // Award tile shown after the set's reward has been grabbed.
            switch (def.reward.type)
            {
                case AwardType.Gold:
                case AwardType.Ticket:
                    // Currency rewards have no item behind them, so the tile shows the amount and
                    // a key from GetAwardTypeKey, both as fixed Atom values.
                    return new CollectionCurrencyViewModel
                    {
                        key = "CURRENCY BONUS type " + def.reward.type + " amount " + def.reward.amount,
                        amount = Atom.Value(def.reward.amount),
                        type = Atom.Value(def.reward.type.GetAwardTypeKey())
                    };
                // Item rewards are looked up by awardKey and shown as ordinary item tiles that use
                // the same onChoice callback as the set entries.
                case AwardType.Knife:
                    var knifeitem = m_itemRepo.GetKnife(def.reward.awardKey);
                    return CreateKnife(knifeitem, onChoice);
                case AwardType.Box:
                    var boxitem = m_itemRepo.GetBox(def.reward.awardKey);
                    return CreateBox(boxitem, onChoice);
                case AwardType.Character:
                    var charitem = m_itemRepo.GetCharacter(def.reward.awardKey);
                    return CreateCharacter(charitem, onChoice);
                default:
                    throw new ArgumentException("Unknown set award type " + def.reward.type);
            }
        }

        /// <summary>
        /// Locked bonus tile; it becomes revealed, and claimable, once every item of the set is
        /// collected.
        /// </summary>
        ICollectionItemViewModel CreateSetLockedAwardItemModel(ItemSetDef def)
        {
            // The tile's key does not include the set key, so every locked award tile has the same
            // key.
            return new CollectionBonusViewModel
            {
                key = "LOCKED BONUS",
                revealed = Atom.Func(() => m_SetsInteractor.IsCollected(def.key).value),
                onGrabClick = () => { 
                    // Granting the award and opening the grab screen are stored as delegates, so
                    // the branch below can run them in either order.
                    Action grantAward = () => m_account.AddAward(def.reward);
                    Func<Future> openGrabScreen = () => {
                        string message = Localization.Localize("YOUR_AWARD");
                        // The reward is passed to the grab screen, and the Future it returns lets
                        // the next step wait for that screen.
                        return router.OpenGrab(message, def.reward, true);
                    };
                    // Future.Value() gives a starting Future to chain from, so both branches build
                    // on the same kind of sequence.
                    var sequence = Future.Value();
                    // Item rewards are granted before the grab screen opens; currency rewards are
                    // granted only after the screen completes, and WhenComplete grants them even
                    // if the screen fails.
                    if (def.reward.type == AwardType.Box || def.reward.type == AwardType.Character || def.reward.type == AwardType.Knife)
                    {
                        // Then waits for grantAward before calling openGrabScreen, so the item is
                        // already on the account when the screen shows it.
                        sequence = sequence.Then(grantAward).Then(openGrabScreen);
                    }
                    else
                    {
                        sequence = sequence.Then(openGrabScreen).WhenComplete(grantAward);
                    }
                    // The set is marked grabbed and the claim is reported to analytics only after
                    // the award steps, on the same sequence.
                    sequence.Then(() => m_account.GrabSet(def.key))
                        .Then(() => m_analytics.GrabCollectionReward(def.key));

                },

                onInfoClick = () =>
                {
                    // The info button only shows a localized alert with a title, description and
                    // button text, and changes no state.
                    var title = Localization.Localize("COLLECTIONBONUS_TITLE");
                    var message = Localization.Localize("COLLECTIONBONUS_DESC");
                    var button = Localization.Localize("COLLECTIONBONUS_OK");
                    router.Alert(title, message, true, button);
                }
            };
        }
       

       
       
    }
}
