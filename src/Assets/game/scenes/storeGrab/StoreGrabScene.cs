/*
 * Presents a single award for the player to collect and lets item awards be activated. The model
 * receives a localized amount, the award type key, an icon for knife, character and box awards,
 * the title, a select state taken from the account's active items, a grab action and a select
 * action. Grab runs at most once per scene: for gold and tickets it plays a currency animation
 * from the view's grab point, and then it invokes the callback. Selecting activates the item on
 * the account and also grabs when the view's grabOnSelect is set. A theme plays from construction
 * until the scene is dropped.
 */
using Assets.game.logic.account;
using Assets.game.logic.itemRepo;
using Assets.game.model.shared.award;
using Assets.game.views.currencies;
using Assets.game.views.storeGrab;
using DraneTro.Audio;
using DraneTro.Async;
using DraneTro.Localization;
using DraneTro.resources;
using DraneTro.Unity;
using UnityEngine;

namespace Assets.game.scenes.storeGrab
{
    internal class StoreGrabScene : SingleViewScene<StoreGrabView, IStoreGrabModel>
    {
        private readonly AwardDef m_def;
        /// <summary>
        /// Invoked at most once, through Grab.
        /// </summary>
        private readonly System.Action m_onGrab;
        /// <summary>
        /// Set on the first Grab, so a grab button and a grab-on-select both firing still run the
        /// grab only once.
        /// </summary>
        private bool m_grabbed;
        private readonly ResourcesService m_resources = Locator.Resolve<ResourcesService>();
        private readonly ItemRepo m_itemRepo = Locator.Resolve<ItemRepo>();
        private readonly IAccount m_account = Locator.Resolve<IAccount>();
        private readonly AudioPlayer m_theme = Audio.GetPlayer(Defines.Audio.STORE_GRAB);
        
        public StoreGrabScene(string title, AwardDef def, System.Action onGrab, bool overlay)
        {
            m_def = def;
            m_onGrab = onGrab;
            
            SetHeader(new HeaderState
            {
                back = false,
                gold = false,
                ticket = false,
                settings = false,
                footer = false
            });
            // An overlay uses the StoreGrab prefab; otherwise the QuestGrab prefab is used.
            string path = overlay ? Defines.UI.StoreGrab : Defines.UI.QuestGrab;
            Atom<string> titleAtom = Atom.Value(title);
            CreateView(path, new StoreGrabModel(
                Atom.Func(() => Localization.Localize("AWARD_AMOUNT", "num", m_def.amount)),
                Atom.Value(AwardUtils.GetAwardTypeKey(m_def.type)),
                Atom.Func(() =>
                {
                    switch(m_def.type)
                    {
                    case AwardType.Knife:
                    case AwardType.Character:
                    case AwardType.Box:
                        // Item awards get an icon through the item repo; every other type gets
                        // null.
                        return m_resources.LoadSprite(m_itemRepo.GetItem(m_def).icon);
                    default:
                        return null;
                    }
                }),
                titleAtom,
                Atom.Func(() =>
                {
                    // The button state follows the account's active item: shows Selected when the
                    // award is already active, CanSelect when it is not, and Unselectable for
                    // non-item types.
                    bool isSelected = false;
                    switch (m_def.type) {
                    case AwardType.Box:
                        // Compares the account's active box with the award's key; the two cases
                        // below do the same for characters and knives.
                        isSelected = (m_account.activeBox.value == m_def.awardKey);
                        break;
                    case AwardType.Character:
                        isSelected = (m_account.activeCharacter.value == m_def.awardKey);
                        break;
                    case AwardType.Knife:
                        isSelected = (m_account.activeKnife.value == m_def.awardKey);
                        break;
                    default:
                        return SelectType.Unselectable;
                    }
                    return isSelected ? SelectType.Selected : SelectType.CanSelect;
                }),
                () => Grab(),
                () => {
                    // Gold, ticket and other non-item awards activate nothing here.
                    switch(m_def.type) {
                    case AwardType.Knife:
                        m_account.ActivateKnife(m_def.awardKey);
                        break;
                    case AwardType.Character:
                        m_account.ActivateCharacter(m_def.awardKey);
                        break;
                    case AwardType.Box:
                        m_account.ActivateBox(m_def.awardKey);
                        break;
                    default:
                        break;
                    }
                    // view is read only when select is clicked, which is after CreateView has
                    // stored it, so the property does not throw.
                    if (view.grabOnSelect) {
                        Grab();
                    }
                }
            ));
            // The theme starts after the view exists, and OnDrop stops it.
            m_theme.Play();
        }
        
        protected override void OnDrop()
        {
            // The base drop hides and releases the view before the theme is stopped.
            base.OnDrop();
            m_theme.Stop();
        }

        private void Grab()
        {
            if (m_grabbed) {
                return;
            }
            m_grabbed = true;
            // Only gold and tickets animate; every other type skips straight to the callback.
            switch (m_def.type) {
            case AwardType.Gold:
                // The currency flies from the view's grab point, using the legacy position type.
                context.SimulateCurrency("gold", m_def.amount, view.grabPoint, CurrencyPositionType.Legacy);
                break;
            case AwardType.Ticket:
                context.SimulateCurrency("ticket", m_def.amount, view.grabPoint, CurrencyPositionType.Legacy);
                break;
            }
            m_onGrab.Invoke();
        }
    }
}
