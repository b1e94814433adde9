/*
 * Keyed view list that takes its views from GameObjectPool through PooledViewListUtils. For each
 * new model a prefab is picked, instantiated under the parent the selector returns, and shown. On
 * removal the view is hidden and then recycled. Models match across renders only when their
 * non-null keys compare equal.
 */
using System;
using UnityEngine;

namespace Assets.game.views
{
	public class PooledKeyedViewList<TView, TViewModel> : ViewListBase<TView, TViewModel>
		where TView : IView<TViewModel>
		where TViewModel : IHasKey
    {
		readonly Func<TViewModel, TView> m_prefabSelector;
		readonly Func<Transform> m_parentSelector;
		readonly bool m_worldPositionStays;

		/// <summary>
		/// Fixed-parent form, which wraps the transform in a selector that returns it on each call.
		/// </summary>
		public PooledKeyedViewList(Func<TViewModel, TView> prefabSelector, Transform parent, bool worldPositionStays) :
			this(prefabSelector, () => parent, worldPositionStays)
		{
		}

		/// <summary>
		/// The parent selector runs at every instantiation, so the parent can differ between
		/// renders.
		/// </summary>
		public PooledKeyedViewList(Func<TViewModel, TView> prefabSelector, Func<Transform> parentSelector, bool worldPositionStays)
		{
			m_prefabSelector = prefabSelector;
			m_parentSelector = parentSelector;
			m_worldPositionStays = worldPositionStays;
		}

		protected override bool AreModelsEquals(ref TViewModel a, ref TViewModel b)
		{
			// Null keys never match, so keyless models are re-created on each render.
			if (a.key == null || b.key == null)
			{
				return false;
			}
			return a.key == b.key;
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
