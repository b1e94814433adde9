/*
 * Settings popup. Awake wires each button to its matching model handler once and sets the social
 * name label to fixed text. Render copies the model's text atoms into the labels, sets the quest
 * slider, and shows the skip-quest button only while questCanClose is true. The authors, home and
 * reset-account buttons are optional: a listener is added only when the field holds a button.
 */
namespace Assets.game.views.settings
{
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;

    public sealed class SettingsView : UIAnimatedView<ISettingsViewModel>
    {
        [Header("Texts")]
        public TMP_Text m_soundText;
        public TMP_Text m_effectsText;
        public TMP_Text m_langText;
        public TMP_Text m_socialName;
        public TMP_Text m_socialText;
        public TMP_Text m_vkText;
        public TMP_Text m_versionInfoText;
        [Header("Buttons")]
        public Button m_soundButton;
        public Button m_effectsButton;
        public Button m_langButton;
        public Button m_restoreButton;
        public Button m_socialButton;
        public Button m_vkButton;
        public Button m_authorsButton;
        public Button m_homeButton;
        public Button m_resetAccountButton;
        [Header("Quest")]
        public TMP_Text m_questTitle;
        public TMP_Text m_questText;
        public TMP_Text m_questNumber;
        public Slider m_questSlider;
        public Button m_skipQuestButton;

        protected override void Awake()
        {
            base.Awake();

            // This label is set once here and Render never changes it, unlike the social text
            // below it.
            m_socialName.text = "GooglePlay";

            // Each listener reads model when clicked, so listeners added once keep working after
            // the model is replaced.
            m_soundButton.onClick.AddListener(() =>
            {
                model.OnSoundClick();
            });

            m_effectsButton.onClick.AddListener(() =>
            {
                model.OnEffectsClick();
            });

            m_langButton.onClick.AddListener(() =>
            {
                model.OnLangClick();
            });

            m_restoreButton.onClick.AddListener(() =>
            {
                model.OnRestoreClick();
            });

            m_socialButton.onClick.AddListener(() =>
            {
                model.OnSocialClick();
            });

            m_vkButton.onClick.AddListener(() =>
            {
                model.OnVkClick();
            });

            // Unity's bool conversion of an object is false when the reference is unassigned or
            // destroyed, so a layout without this button skips the listener.
            if (m_authorsButton)
            {
                m_authorsButton.onClick.AddListener(() =>
                {
                    model.OnAuthorsClick();
                });
            }

            if (m_homeButton)
            {
                m_homeButton.onClick.AddListener(() =>
                {
                    model.OnHomeClick();
                });
            }

            if (m_resetAccountButton)
            {
                m_resetAccountButton.onClick.AddListener(() =>
                {
                    model.OnResetClick();
                });
            }

            m_skipQuestButton.onClick.AddListener(() =>
            {
                model.OnSkipQuestClick();
            });
        }

        protected override void Render()
        {
            m_soundText.text = model.sound.value;
            m_effectsText.text = model.effects.value;
            m_langText.text = model.lang.value;
            m_versionInfoText.text = model.versionInfo.value;

            m_socialText.text = model.social.value;
            m_vkText.text = model.vk.value;

            m_questTitle.text = model.questTitle.value;
            m_questText.text = model.questText.value;
            m_questNumber.text = model.questNumber.value;
            // A Slider clamps its value to its configured minimum and maximum, so the model's
            // progress must use the same scale as the slider.
            m_questSlider.value = model.questProgress.value;

            // The whole button object is hidden rather than disabled, so it takes no space or
            // input while the quest cannot be closed.
            m_skipQuestButton.gameObject.SetActive(model.questCanClose.value);
        }
    }
}
