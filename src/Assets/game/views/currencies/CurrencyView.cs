/*
 * Shows a currency amount with visibility, a scale pop on each change and an add button, and can
 * emit particles at a given point. Render reads visibility and amount from the model, and Simulate
 * positions and fires the particle system. The public particle callbacks forward to the model's
 * actions.
 */
using DraneTro.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.currencies {

    public sealed class CurrencyView : UIView<ICurrencyModel> {
        const string m_amountFormat = "{0}";
        public CanvasGroup m_group;
        public TMP_Text m_amount;
        public Button m_addButton;
        public ParticleSystem m_particles;
        TweenBase m_amountTween;
        int? m_prevAmount;
        public float m_animScale = 1.1f;
        public float m_animDuration = 0.2f;

        protected override void Awake() {
            base.Awake();
            if (m_addButton) {
                m_addButton.onClick.AddListener(OnAddClick);
            }
        }

        protected override void Render() {
            var visible = model.visible.value;
            // The view is hidden by alpha and by ignoring raycasts, so the layout keeps its space.
            m_group.alpha = visible ? 1 : 0;
            m_group.blocksRaycasts = visible;

            var amount = model.amount.value;
            // m_prevAmount starts null, so the first Render always writes the text and plays the
            // pop, and later renders do so only when the amount changes.
            if (m_prevAmount != amount) {
                m_prevAmount = amount;
                m_amount.text = string.Format(m_amountFormat, amount);

                // Any earlier pop tween is completed before the new one is created, and on the
                // first change there is none.
                m_amountTween?.Complete();
                // Scales the text from m_animScale down to 1 over m_animDuration, for example from
                // 1.1 to 1 in 0.2 seconds.
                m_amountTween = Tween.scaleFromTo(
                    m_amount.transform,
                    Vector3.one * m_animScale,
                    Vector3.one,
                    m_animDuration
                );
                gameObject.StartTween(m_amountTween);
            }
        }

        public void Simulate(int count, Vector3 position,
                             CurrencyPositionType type = CurrencyPositionType.Legacy) {
            // Legacy uses position as a world position unchanged, while ScreenPoint converts it
            // through this view's rect and the main camera.
            var localPosition = position;
            if (type == CurrencyPositionType.ScreenPoint) {
                RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, position, Camera.main,
                    out localPosition);
            }

            // The particle system keeps its own z, so only x and y move.
            localPosition.z = m_particles.transform.position.z;
            m_particles.transform.position = localPosition;
            m_particles.Emit(count);
        }

        void OnAddClick() {
            model.OnAddClick();
        }

        /// <summary>
        /// The ?. operator makes this a no-op when no model is set.
        /// </summary>
        public void OnParticleDestroyed() {
            model?.onParticleDestroyed.TryInvoke();
        }

        public void OnParticlesStop() {
            model?.onParticlesStop.TryInvoke();
        }
    }

}
