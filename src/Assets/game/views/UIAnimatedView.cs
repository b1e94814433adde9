/*
 * Adds optional show and hide animations to UIView. Show and Hide first raise m_onShown with true
 * or false. With no animation asset set, they fall back to the plain activation of UIView.
 * Otherwise they build a tween over the rect transform and canvas group and return a Future for
 * it. Both are sealed, so subclasses only supply rendering.
 */
using DraneTro.Async;
using DraneTro.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views
{
	public abstract class UIAnimatedView<TModel> : UIView<TModel>
	{
		[Header("Animation")]
		[SerializeField]
		RectTransform m_rectTransform;
		[SerializeField]
		CanvasGroup m_canvasGroup;
		[SerializeField]
		UIAnimation.UIAnimationAsset m_showAnimation;
		[SerializeField]
		UIAnimation.UIAnimationAsset m_hideAnimation;
		[SerializeField]
		UnityEngine.Events.UnityBoolEvent m_onShown;

		/// <summary>
		/// Tween slot shared by Show and Hide, passed by reference each time one of them starts.
		/// </summary>
		TweenBase m_tween;

		public sealed override Future Show()
		{
			m_onShown.Invoke(true);
			if (m_showAnimation == null)
				return base.Show();
			var tween = m_showAnimation.CreateTween(m_rectTransform, m_canvasGroup);
			// The object becomes active only when the tween starts, not when Show is called.
			tween.externStart = () =>
			{
				gameObject.SetActive(true);
			};
			return gameObject.StartTweenAsFuture(tween, ref m_tween);
		}

		public sealed override Future Hide()
		{
			m_onShown.Invoke(false);
			if (m_hideAnimation == null)
				return base.Hide();
			var tween = m_hideAnimation.CreateTween(m_rectTransform, m_canvasGroup);
			// Deactivation waits for the hide tween to complete so the animation stays visible.
			tween.externComplete = () =>
			{
				gameObject.SetActive(false);
			};
			return gameObject.StartTweenAsFuture(tween, ref m_tween);
		}
	}
}
