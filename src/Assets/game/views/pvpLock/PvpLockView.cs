/*
 * Renders the requirement text from the model and forwards close-button clicks to the model's
 * OnClose.
 */
namespace Assets.game.views.pvpLock
{
    using TMPro;
    using UnityEngine.UI;

    public class PvpLockView : UIAnimatedView<IPvpLock>
    {
        public TMP_Text m_requirementText;
        public Button m_closeButton;

        protected override void Awake()
        {
            base.Awake();

            // The listener reads model when clicked, so it always uses the model bound at that
            // moment.
            m_closeButton.onClick.AddListener(() =>
            {
                model.OnClose();
            });
        }

        protected override void Render()
        {
            base.Render();

            m_requirementText.text = model.requirement.value;
        }
    }
}
