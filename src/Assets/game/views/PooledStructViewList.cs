/*
 * Pooled counterpart for struct models, where views come from GameObjectPool via
 * PooledViewListUtils and are hidden, then recycled, on removal. A model reuses an existing view
 * only when it equals an old model by value.
 */
using System;
using DraneTro.Unity.Pools;
using UnityEngine;

namespace Assets.game.views
{
	public class PooledStructViewList<TView, TViewModel> : ViewListBase<TView, TViewModel>
		where TView : IView<TViewModel>
		where TViewModel : struct
	{
		readonly Func<TViewModel, TView> m_prefabSelector;
		readonly Func<Transform> m_parentSelector;
		readonly bool m_worldPositionStays;

		/// <summary>
		/// Fixed-parent form, which wraps the transform in a selector.
		/// </summary>
		public PooledStructViewList(Func<TViewModel, TView> prefabSelector, Transform parent, bool worldPositionStays) :
			this(prefabSelector, () => parent, worldPositionStays)
		{
		}

		public PooledStructViewList(Func<TViewModel, TView> prefabSelector, Func<Transform> parentSelector, bool worldPositionStays)
		{
			m_prefabSelector = prefabSelector;
			m_parentSelector = parentSelector;
			m_worldPositionStays = worldPositionStays;
		}

		protected override bool AreModelsEquals(ref TViewModel a, ref TViewModel b)
		{
			// Uses the struct's Equals, and without an override ValueType.Equals compares every
			// field. Changing any field therefore makes the list drop the old view and create a
			// new one.
			return a.Equals(b);
		}

		protected override TView OnAdded(TViewModel model)
        {
			return PooledViewListUtils.Instantiate(model, m_prefabSelector, m_parentSelector, m_worldPositionStays);
        }

		protected override void OnRemoved(TView view)
		{
			PooledViewListUtils.Destroy(view);
		}
	}
}
