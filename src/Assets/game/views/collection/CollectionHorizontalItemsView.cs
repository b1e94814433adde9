/*
 * Horizontal scroll list of collection items that picks a cell prefab for each item from the
 * interface its model implements.
 */
using System;
using Assets.game.views.common.list;
using UnityEngine;


namespace Assets.game.views.collection
{
	public class CollectionHorizontalItemsView : ScrollListView<ICollectionItemView, ICollectionItemViewModel>
	{
		[Header("Prefabs")]
		public CollectionKnifeView m_knifeView;
		public CollectionCurrencyView m_curencyView;
		public CollectionLevelView m_levelView;
		public CollectionBonusView m_bonusView;
        
        /// <summary>
        /// Checks run in the order knife, currency, level, bonus, so a model implementing several
        /// gets the first match. A model matching none throws ArgumentException.
        /// </summary>
        protected override ICollectionItemView ResolveView(ICollectionItemViewModel itemModel)
		{
			if (itemModel is ICollectionKnifeViewModel)
			{
				return m_knifeView;
			}
			else if (itemModel is ICollectionCurrencyViewModel)
			{
				return m_curencyView;
			}
            else if (itemModel is ICollectionLevelViewModel)
            {
                return m_levelView;
            }
            else if (itemModel is ICollectionBonusViewModel)
            {
                return m_bonusView;
            }

			throw new ArgumentException();
		}
	}
}
