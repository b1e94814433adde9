/*
 * Plays a staggered entrance animation when a view is shown inside a first-render scope; otherwise
 * it uses the base driver's plain toggle. The running tween is kept, so a new Show or Hide
 * completes it first and disabling the object cancels it.
 */
using DraneTro.Async;
using DraneTro.Tweening;
using UIAnimation;
using UnityEngine;

namespace Assets.game.views.common.animationDrivers {
	public class SequenceAnimationDriver : ViewAnimationDriver {
		public RectTransform m_rectTransform;
		public CanvasGroup m_canvasGroup;

		public UIAnimationAsset m_firstRenderAnimation;

		[Header("First Render")]
		public float m_firstRenderInterval = 0.05f;

		private TweenBase m_tween = Tween.idle();

		public override Future Show(IView view) {
			m_tween.Complete();

			// Each child waits m_firstRenderInterval times its ChildIndex; with the default 0.05,
			// the child at index 3 starts after 0.15 seconds. The object stays inactive until the
			// animation's start hook turns it on, and the returned future completes when the whole
			// sequence does.
			if (ViewContext.FirstRender) {
				int zeroBasedIndex = ViewContext.ChildIndex;
				float interval = m_firstRenderInterval * zeroBasedIndex;

				gameObject.SetActive(false);

				// ReSharper disable once ConvertClosureToMethodGroup
				var animation = m_firstRenderAnimation.CreateTween(m_rectTransform, m_canvasGroup);
				animation.externStart = () => { gameObject.SetActive(true); };

				var tween = Tween.sequence(Tween.delay(interval), animation);
				var completer = new Completer();
				tween.externComplete = () => { completer.Complete(); };
				gameObject.StartTween(m_tween = tween);
				return completer.future;
			}

			return base.Show(view);
		}

		public override Future Hide(IView view) {
			m_tween.Complete();
			return base.Hide(view);
		}

		/// <summary>
		/// Falls back to components on the same object when the references are not set in the
		/// inspector.
		/// </summary>
		void Awake() {
			if (m_rectTransform == null) {
				m_rectTransform = GetComponent<RectTransform>();
			}

			if (m_canvasGroup == null) {
				m_canvasGroup = GetComponent<CanvasGroup>();
			}
		}

		private void OnDisable() {
			m_tween.Cancel();
		}
	}
}
