/*
 * Animated tutorial view with no rendering of its own, whose next button forwards clicks to the
 * current model's OnNextClick.
 */
using UnityEngine.UI;

namespace Assets.game.views.tutorial
{
	public sealed class TutorialView : UIAnimatedView<ITutorialViewModel>
	{
		[UnityEngine.SerializeField]
		public Button m_nextButton;

		protected override void Awake()
		{
			base.Awake();

			m_nextButton.onClick.AddListener(OnNextClick);
		}

		void OnNextClick()
		{
			model.OnNextClick();
		}
	}
}
