/*
 * Keeps a list of views in step with models that carry a key, leaving view creation and disposal
 * to the two delegates passed in. ViewListBase calls OnAdded for each model with no key match and
 * OnRemoved for each view left over.
 */
using System;

namespace Assets.game.views
{
	public class KeyedViewList<TView, TViewModel> : ViewListBase<TView, TViewModel> where TView : IView<TViewModel>
		where TViewModel : IHasKey
	{
		readonly ItemAdded m_onAdded;
		readonly ItemRemoved m_onRemoved;

		public delegate TView ItemAdded(TViewModel model);

		public delegate void ItemRemoved(TView view);

		public KeyedViewList(ItemAdded onAdded, ItemRemoved onRemoved)
		{
			// Both delegates are checked here, so OnAdded and OnRemoved can call them without a
			// guard.
			if (onAdded == null)
				throw new ArgumentNullException("onAdded");
			if (onRemoved == null)
				throw new ArgumentNullException("onRemoved");

			m_onAdded = onAdded;
			m_onRemoved = onRemoved;
		}

		protected override bool AreModelsEquals(ref TViewModel a, ref TViewModel b)
		{
			// A null key on either side never matches, so such a model gets a new view on every
			// render.
			if (a.key == null || b.key == null)
			{
				return false;
			}
			return a.key == b.key;
		}

		protected override TView OnAdded(TViewModel model)
		{
			return m_onAdded(model);
		}

		protected override void OnRemoved(TView view)
		{
			m_onRemoved(view);
		}
	}
}
