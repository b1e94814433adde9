/*
 * Store screen view that binds each child item view to the model item at the same index when it
 * gets a model, and unbinds them all when it loses it.
 */
using UnityEngine;

namespace Assets.game.views.store
{
	public class StoreView : UIView<IStoreViewModel>
	{
		[SerializeField]
		public StoreItemView[] m_itemViews;

		protected override void Activate()
		{
			for (var i = 0; i < m_itemViews.Length; i++)
			{
				// items needs at least as many entries as m_itemViews, or the indexing throws;
				// extra items are not shown.
				m_itemViews[i].SetModel(model.items[i]);
			}
		}

		protected override void Deactivate()
		{
			for (var i = 0; i < m_itemViews.Length; i++)
			{
				m_itemViews[i].ResetModel();
			}
		}
	}
}
