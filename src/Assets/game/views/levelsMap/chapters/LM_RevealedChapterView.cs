/*
 * List entry for an open chapter: a header plus a grid of levels, with the entry's size taken from
 * that grid so the list can lay out chapters of different level counts. LMRevealedChapter holds
 * the key, header and grid model as passed to its constructor.
 */
using Assets.game.views.common.grid;
using UnityEngine;

namespace Assets.game.views.levelsMap.chapters {
	public sealed class LM_RevealedChapterView : LM_ChapterView<ILMRevealedChapter> {
		public LM_ChapterHeaderView m_headerView;
		public LM_GridView m_levelsGridView;

		/// <summary>
		/// The list asks for this size before layout, so it is computed from the model's levels
		/// rather than from the current rect.
		/// </summary>
		protected override Vector2 CalcSize(ILMRevealedChapter model) => m_levelsGridView.CalcSize(model.levels);

		protected override void Activate() {
			base.Activate();
			m_headerView.SetModel(model.header);
			m_levelsGridView.SetModel(model.levels);
		}

		protected override void Deactivate() {
			base.Deactivate();
			m_headerView.ResetModel();
			m_levelsGridView.ResetModel();
		}

		protected override void Render() {
			base.Render();

			// Only the height follows the grid on each render, and the width set by layout is left
			// unchanged.
			var sizeDelta = rectTransform.sizeDelta;
			sizeDelta.y = m_levelsGridView.CalcSize(model.levels).y;
			rectTransform.sizeDelta = sizeDelta;
		}
	}

	public class LMRevealedChapter : ILMRevealedChapter {
		public LMRevealedChapter(string key, ILMChapterHeader header, IGridViewModel<ILMItem> levels) {
			this.key = key;
			this.header = header;
			this.levels = levels;
		}

		public string key { get; private set; }
		public ILMChapterHeader header { get; private set; }
		public IGridViewModel<ILMItem> levels { get; private set; }
	}
}
