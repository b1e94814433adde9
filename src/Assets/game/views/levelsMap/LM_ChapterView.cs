/*
 * Abstract base for chapter entries in the chapters list, joining a typed chapter model to the
 * list item view and the chapter view interface; Show defers to the base.
 */
using Assets.game.views.common;
using Assets.game.views.common.list;
using DraneTro.Async;
using DraneTro.Tweening;

namespace Assets.game.views.levelsMap {
	public abstract class LM_ChapterView<TLevelsMapChapterViewModel> : ListItemView<TLevelsMapChapterViewModel, ILMChapter>, ILMChapterView
		where TLevelsMapChapterViewModel : ILMChapter {

		protected LM_ChapterView() : base() {
		}

		private TweenBase m_tween;

		public override Future Show() => base.Show();
	}
}
