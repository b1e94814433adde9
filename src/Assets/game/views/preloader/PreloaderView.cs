/*
 * Drives the preloader screen. Each frame a slider eases toward the model's progress, activation
 * fills the version label, and either the loading root or the auth root is shown. ShowAuth stores
 * a one-shot callback and switches to the auth root. The auth button calls it with true and the
 * play button with false. ShowLoading switches back to the loading root.
 */
namespace Assets.game.views.preloader
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;

    public sealed class PreloaderView : UIAnimatedView<IPreloaderViewModel>
    {
        public Slider m_progress;
        public TMP_Text m_versionText;
        public GameObject m_loadingRoot;
        public GameObject m_authRoot;
        public Button m_playButton;
        public Button m_authButton;
        public GameObject m_adsLock;

        /// <summary>
        /// This is the largest change the slider may make per second, because Update multiplies it
        /// by frame time; at 200, a jump from 0 to 100 takes half a second.
        /// </summary>
        public float m_progressSpeed = 200;
        public string m_versionFormat = "v{0}";

        /// <summary>
        /// Both buttons clear this after the first press, so further taps do nothing until ShowAuth
        /// supplies a new callback.
        /// </summary>
        private Action<bool> m_callback;

        protected override void Awake()
        {
            base.Awake();

            m_playButton.onClick.AddListener(() =>
            {
                if (m_callback != null)
                {
                    m_callback(false);
                    m_callback = null;
                }
            });

            m_authButton.onClick.AddListener(() =>
            {
                if (m_callback != null)
                {
                    m_callback(true);
                    m_callback = null;
                }
            });
        }

        protected override void Activate()
        {
            base.Activate();

            // The application version fills the {0} placeholder, so "v{0}" with version 1.2 gives
            // "v1.2".
            m_versionText.text = string.Format(m_versionFormat, Application.version);
        }

        private void Update()
        {
            if (model == null)
                return;

            // MoveTowards caps each step, so the bar never overshoots the model value and lands on
            // it exactly.
            m_progress.value = Mathf.MoveTowards(m_progress.value, model.progress.value, m_progressSpeed * Time.deltaTime);
        }

        public void ShowAuth(Action<bool> callback)
        {
            m_callback = callback;

            SetAuth(true);
        }

        public void ShowLoading()
        {
            SetAuth(false);
        }

        private void SetAuth(bool showAuth)
        {
            m_authRoot.SetActive(showAuth);
            m_loadingRoot.SetActive(!showAuth);
        }

        public void SetAds(bool visible)
        {
            m_adsLock.SetActive(visible);
        }
    }
}
