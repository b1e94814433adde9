/*
 * Binds the roulette screen. Activation hands model.roller to the roller view, and deactivation
 * clears it. Render fills both fee texts, sets each play button's interactable flag and applies
 * the ad sprite swap from canAdsRoll. Clicks call the model's OnTicketPlay or OnGoldPlay.
 */
namespace Assets.game.views.roulette
{
    using TMPro;
    using UnityEngine.UI;

    public sealed class RouletteView : UIView<IRouletteModel>
    {
        public RouletteRollerView m_roller;
        public TMP_Text m_ticketFeeText;
        public TMP_Text m_goldFeeText;
        public Button m_playTicketButton;
        public Button m_playGoldButton;
        public RouletteAdButtonSpriteSwap m_adButtonSpriteSwap;

        protected override void Awake()
        {
            base.Awake();

            // The listeners are added once in Awake and call through the current model, so
            // rebinding a model needs no new listeners.
            m_playTicketButton.onClick.AddListener(OnPlayTicketClick);
            m_playGoldButton.onClick.AddListener(OnPlayGoldClick);
        }

        protected override void Activate()
        {
            m_roller.SetModel(model.roller);
        }

        protected override void Deactivate()
        {
            m_roller.ResetModel();
        }

        protected override void Render()
        {
            m_goldFeeText.text = model.goldFee.value;
            m_ticketFeeText.text = model.ticketFee.value;

            m_playGoldButton.interactable = model.goldRollInteractable.value;
            m_playTicketButton.interactable = model.ticketRollInteractable.value;

            // Swap ignores an unchanged state, so calling it on every render changes sprites only
            // when canAdsRoll flips.
            m_adButtonSpriteSwap.Swap(model.canAdsRoll.value);
        }

        private void OnPlayTicketClick()
        {
            model.OnTicketPlay();
        }

        private void OnPlayGoldClick()
        {
            model.OnGoldPlay();
        }
    }
}
