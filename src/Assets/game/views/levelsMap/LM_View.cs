/*
 * Level map screen that binds its chapter list to the model's chapters on activation and unbinds
 * it on deactivation; LevelMap just holds that list.
 */
using DraneTro.Async;

namespace Assets.game.views.levelsMap {
	public sealed class LM_View : UIAnimatedView<ILevelMap> {
		public LM_ChaptersListView m_chaptersListView;

		/// <summary>
		/// Lets callers reach the chapter list, for example to call ScrollToEnd.
		/// </summary>
		public LM_ChaptersListView chaptersList => m_chaptersListView;

		protected override void Activate() {
			base.Activate();
			m_chaptersListView.SetModel(model.chapters);
		}

		protected override void Deactivate() {
			base.Deactivate();
			m_chaptersListView.ResetModel();
		}
	}

	public class LevelMap : ILevelMap {
		public LevelMap(ILMChaptersList chapters) {
			this.chapters = chapters;
		}

		public ILMChaptersList chapters { get; private set; }
	}
}
