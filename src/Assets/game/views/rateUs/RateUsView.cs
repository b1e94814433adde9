/*
 * Rating dialog. Each star button writes its one-based index into the model's stars atom. Render
 * switches on the image set at that index and enables the rate button only once a star has been
 * chosen. The rate and cancel buttons forward to the model's actions.
 */
namespace Assets.game.views.rateUs
{
    using UnityEngine.UI;

    public sealed class RateUsView : UIView<RateUsViewModel>
    {
        public Button m_rateUsButton;
        public Button m_cancelButton;
        public Button[] m_starButtons;
        public ImageSet[] m_starSets;

        protected override void Awake()
        {
            base.Awake();

            m_rateUsButton.onClick.AddListener(() =>
            {
                model.onRateUsClick.TryInvoke();
            });

            m_cancelButton.onClick.AddListener(() =>
            {
                model.onCancel.TryInvoke();
            });

            for (int i = 0; i < m_starButtons.Length; i++)
            {
                // This is a fresh variable on each pass, so each closure keeps its own value:
                // button 0 sets 1 star, button 4 sets 5.
                var star = i + 1;
                m_starButtons[i].onClick.AddListener(() =>
                {
                    model.stars.value = star;
                });
            }
        }

        protected override void Render()
        {
            base.Render();

            // A null rating becomes -1, so no set matches and the rate button stays disabled; 3
            // stars gives index 2.
            var starIndex = (model.stars.value ?? 0) - 1;
            for (int i = 0; i < m_starSets.Length; i++)
            {
                // Only the set at the chosen index shows "on"; lower ones also show "off".
                m_starSets[i].SetImage(starIndex == i ? "on" : "off");
            }

            m_rateUsButton.interactable = starIndex != -1;
        }
    }
}
