/*
 * Main in-game screen that hosts the checkpoint, chest, query, gold and joystick subviews, a timer
 * slider with a star count, and a fading header. Activate gives each subview its part of the
 * model, and Deactivate resets them. SetTime updates the timer, and SetHeaderVisible fades the
 * header and returns a Future for the fade.
 */
using Assets.game.views.currencies;
using DraneTro.Async;
using DraneTro.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Slider = UnityEngine.UI.Slider;

namespace Assets.game.views.game {

    public sealed class GameView : UIAnimatedView<IGameViewModel> {
        public Button m_settingsButton;
        public Button m_chestButton;

        public GameCheckpointView m_checkpointView;
        public GameChestView m_chestView;
        public GameQueryView m_queryView;
        public CurrencyView m_goldView;
        public CanvasGroup m_header;
        public GameJoystickView m_joystickView;
        
        [Header("Timer")]
        public Slider m_timeSlider;
        public TMP_Text m_stars;
        int? m_prevStars;
        
        /// <summary>
        /// The slot starts as an idle tween so it is never null, and SetHeaderVisible cancels
        /// whatever it holds.
        /// </summary>
        TweenBase m_headerTween = Tween.idle();
        public CurrencyView gold => m_goldView;
        public IGameCheckpointView checkpoint => m_checkpointView;
        public IGameChestView chest => m_chestView;
        public IGameQueryView query => m_queryView;
        public IGameJoystickView joystick => m_joystickView;

        protected override void Activate() {
            base.Activate();
            m_checkpointView.SetModel(model.checkpoint);
            m_chestView.SetModel(model.chest);
            m_queryView.SetModel(model.query);
            m_goldView.SetModel(model.gold);
            m_joystickView.SetModel(model.joystick);
        }

        protected override void Deactivate() {
            base.Deactivate();
            m_checkpointView.ResetModel();
            m_chestView.ResetModel();
            m_queryView.ResetModel();
            m_goldView.ResetModel();
            m_joystickView.ResetModel();
        }

        protected override void Awake() {
            base.Awake();
            m_settingsButton.onClick.AddListener(() => model.onSettingsClick.TryInvoke());
            // The chest button invokes the backpack callback.
            m_chestButton.onClick.AddListener(() => model.onBackpackClick.TryInvoke());
        }

        public void SetTime(float timePercent, int stars) {
            m_timeSlider.value = timePercent;
            // The slider updates on every call, but the star text changes only when the count
            // changes, and always on the first call because m_prevStars starts null.
            if (m_prevStars != stars) {
                m_prevStars = stars;
                m_stars.text = stars.ToString();
            }
        }

        public Future SetHeaderVisible(bool visible) {
            // The fade starts from the current alpha, so a reversal mid-fade continues from where
            // it is: hiding at 0.6 runs from 0.6 to 0 over 0.2 seconds.
            var tween = Tween.fromTo(
                m_header.alpha,
                visible ? 1 : 0,
                0.2f,
                null,
                v => m_header.alpha = v
            );
            // Passing m_headerTween by ref cancels the running fade before the new one starts, and
            // the returned future completes when the fade ends or is cancelled.
            return gameObject.StartTweenAsFuture(tween, ref m_headerTween);
        }
    }

}
