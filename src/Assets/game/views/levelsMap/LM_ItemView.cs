/*
 * Base for level-map grid cells: on the first render a cell stays hidden for a delay based on its
 * child index and then appears, so the grid fills in a cascade; later shows use the base
 * behaviour.
 */
using Assets.game.views.common;
using Assets.game.views.common.grid;
using Assets.game.views.levelsMap.gridItems;
using DraneTro.Async;
using DraneTro.Tweening;
using UnityEngine;

namespace Assets.game.views.levelsMap {
	public abstract class LM_ItemView<TLevelsMapLevelsGridItemViewModel> : GridItemView<TLevelsMapLevelsGridItemViewModel, ILMItem>, ILMItemView
		where TLevelsMapLevelsGridItemViewModel : ILMItem, IHasKey {

		protected LM_ItemView() : base() {
		}

		private TweenBase m_tween;

		public override Future Show() {
			if (ViewContext.FirstRender) {
				int childIndex = ViewContext.ChildIndex;
				// Integer row plus column for three per row: index 4 gives 4/3 = 1 and 4%3 = 1, so
				// 2 × 0.07 = 0.14 s; index 0 appears at once.
				float delay = 0.07f * (childIndex / 3 + childIndex % 3);

				// Hidden until the delay tween's completion turns it back on.
				gameObject.SetActive(false);

				var startTween = Tween.delay(delay, onComplete: () => {
					gameObject.SetActive(true);
				});

				return gameObject.StartTweenAsFuture(startTween, ref m_tween);
			}
			return base.Show();
		}
	}
}
