/*
 * Pairs the level grid view, which hands back the single assigned LM_LevelView prefab for every
 * item, with LMGrid, a model that wraps the atom of level items the grid shows.
 */
using Assets.game.views.common.grid;
using Assets.game.views.levelsMap.gridItems;
using UnityEngine;

namespace Assets.game.views.levelsMap {
	using GridView = GridView<ILMItemView, ILMItem>;

	/// <summary>
	/// Every grid item uses the same prefab, whatever its model.
	/// </summary>
	public sealed class LM_GridView : GridView {
		[Header("Prefabs")]
		public LM_LevelView m_prefab;

		protected override ILMItemView ResolveView(ILMItem itemModel) => m_prefab;
	}

	public class LMGrid : IGridViewModel<ILMItem> {
		public LMGrid(DraneTro.Async.IAtom<ILMItem[]> items) {
			this.items = items;
		}

		public DraneTro.Async.IAtom<ILMItem[]> items { get; private set; }
	}
}
