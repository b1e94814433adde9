/*
 * Counterpart of KeyedViewList for struct models, where caller-supplied delegates create and
 * dispose the views. A model reuses a view from the last render only when it equals an old model
 * by value.
 */
using System;

namespace Assets.game.views
{
	public class StructViewList<TView, TViewModel> : ViewListBase<TView, TViewModel> where TView : IView<TViewModel>
		where TViewModel : struct
	{
		readonly ItemAdded m_onAdded;
		readonly ItemRemoved m_onRemoved;

		public delegate TView ItemAdded(TViewModel model);

		public delegate void ItemRemoved(TView view);

		public StructViewList(ItemAdded onAdded, ItemRemoved onRemoved)
		{
			// Both delegates are checked here, so OnAdded and OnRemoved can call them unguarded.
			if (onAdded == null)
				throw new ArgumentNullException("onAdded");
			if (onRemoved == null)
				throw new ArgumentNullException("onRemoved");

			m_onAdded = onAdded;
			m_onRemoved = onRemoved;
		}

		protected override bool AreModelsEquals(ref TViewModel a, ref TViewModel b)
		{
			// ValueType.Equals compares all fields unless the struct overrides it, so any changed
			// field yields a new view.
			return a.Equals(b);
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
