/*
 * Shared creation and disposal steps for the pooled view lists. Instantiate picks a prefab for the
 * model, takes an instance from GameObjectPool under the current parent, zeroes its anchored
 * position and starts showing it. Destroy hides the view and recycles its object only once the
 * hide finishes.
 */
using System;
using DraneTro.Unity.Pools;
using UnityEngine;

namespace Assets.game.views
{
	public static class PooledViewListUtils
	{
		public static TView Instantiate<TView, TViewModel>(TViewModel model, Func<TViewModel, TView> prefabSelector,
														   Func<Transform> parentSelector, bool worldPositionStays)
			where TView : IView<TViewModel>
		{
			var prefab = prefabSelector(model);
			var go = GameObjectPool.Instantiate(prefab.gameObject, parentSelector(), worldPositionStays);
			var view = go.GetComponent<TView>();
			// Resets placement so the instance starts at its anchor, whatever position it held
			// before.
			view.rectTransform.anchoredPosition = Vector2.zero;

			// The returned Future is not awaited, so the view comes back while its show may still
			// be running.
			view.Show();
			return view;
		}

		public static void Destroy(IView view)
		{
			// Recycling waits for Hide, so a hide animation plays before the object goes back to
			// the pool.
			view.Hide().Then(() =>
			{
				GameObjectPool.Recycle(view.gameObject, false);
			});
		}
	}
}
