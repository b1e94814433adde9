/*
 * Keeps a list of views matched to an array of models, with subclasses supplying only matching,
 * creation and removal. Render walks the models in order and reuses the view of an old model that
 * AreModelsEquals matches, asking the subclass for a new view otherwise. After the loop it removes
 * every old view left unmatched. Views are enumerated, counted and indexed in the order of the
 * latest render, and a version counter lets a newer render or RemoveAll stop an older delayed one.
 */
using DraneTro.Async;
using System;
using System.Collections.Generic;
using System.Collections;
using Assets.game.views.common;

namespace Assets.game.views
{
	/// <summary>
	/// This is a simple utility class that substantially
	/// simplifies rendering collections of items.
	/// </summary>
	/// <typeparam name="TView">The view type to render.</typeparam>
	public abstract class ViewListBase<TView, TViewModel> : IEnumerable<TView> where TView : IView<TViewModel>
	{
		/// <summary>
		/// Pairs a view with the latest model it was matched to.
		/// </summary>
		class Item
		{
			public TView view;
			public TViewModel model;
		}

		/// <summary>
		/// Raised by each render and by RemoveAll; delayed renders stop once it moves past the
		/// value they captured.
		/// </summary>
		int m_version;

		List<Item> m_items = new List<Item>();
		/// <summary>
		/// Buffer filled during a render and swapped with m_items at the end, so the old list stays
		/// searchable while the new order is built.
		/// </summary>
		List<Item> m_next = new List<Item>();
		/// <summary>
		/// ViewContext.FirstRender given to views created by the next render. It is true until the
		/// first render ends, unless Activate changes it.
		/// </summary>
		bool m_firstRender = true;

		public int Count
		{
			get
			{
				return m_items.Count;
			}
		}

		/// <summary>
		/// Call when the owner activates, so the next render uses the current context flag instead
		/// of false.
		/// </summary>
		public void Activate()
		{
			m_firstRender = ViewContext.FirstRender;
		}

		/// <summary>
		/// Example: with views for A, B and C and models [B, D], B's view is reused and D gets a
		/// new view. A and C are then reset and removed, leaving the list as [B, D]. An empty array
		/// removes all views.
		/// </summary>
		public void Render(TViewModel[] models, Action<TView, TViewModel> postRender = null)
		{
			if (models == null)
				throw new ArgumentNullException("models");
			NextVersion();
			PrepareRender();
			var firstRender = ViewContext.FirstRender;
			var childIndex = ViewContext.ChildIndex;
			ViewContext.FirstRender = m_firstRender;
			for (var i = 0; i < models.Length; i++)
			{
				// Lets each view see its position in the array while it is bound.
				ViewContext.ChildIndex = i;
				var model = models[i];
				// Searches only old items not yet claimed, and a claimed item is removed below.
				// Two equal models in one array therefore get two views.
				var item = m_items.Find(o => AreModelsEquals(ref o.model, ref model));
				if (item == null)
				{
					var v = OnAdded(model);
					v.SetModel(model);
					item = new Item { model = model, view = v };
				}
				else
				{
					m_items.Remove(item);
					// Only the stored model changes; the view keeps the model it was given by
					// SetModel.
					ChangeModel(item, model);
				}
				m_next.Add(item);
				if (postRender != null)
					postRender(item.view, item.model);
			}
			m_firstRender = false;
			ViewContext.FirstRender = firstRender;
			ViewContext.ChildIndex = childIndex;
			// Whatever stays in m_items matched no model. After removal it is empty, and the swap
			// turns it into the next buffer.
			RemoveAll();
			var temp = m_items;
			m_items = m_next;
			m_next = temp;
		}

		/// <summary>
		/// Marked obsolete as an error, so any call fails to compile; it handled one model per
		/// Timer tick.
		/// </summary>
		[Obsolete("RenderDelayed is obsolete. Use Render instead", true)]
		public void RenderDelayed(TViewModel[] models, Action<TView, TViewModel> postRender = null, Action callback = null)
		{
			if (models == null)
				throw new ArgumentNullException("models");
			int v = NextVersion();
			PrepareRender();
			int index = 0;
			Action action = null;
			action = () =>
			{
				// A later render or RemoveAll changed the version, so this chain stops here.
				if (v != m_version)
					return;
				if (index < models.Length)
				{
					var model = models[index++];
					var item = m_items.Find(o => AreModelsEquals(ref o.model, ref model));
					if (item == null)
					{
						var view = OnAdded(model);
						view.SetModel(model);
						item = new Item { model = model, view = view };
					}
					else
					{
						m_items.Remove(item);
						ChangeModel(item, model);
					}
					if (postRender != null)
						postRender(item.view, item.model);
					m_next.Add(item);
					Timer.Run(action);
				}
				else
				{
					RemoveAll();
					var temp = m_items;
					m_items = m_next;
					m_next = temp;
					if (callback != null)
						callback();
				}
			};
			Timer.Run(action);
		}

		[Obsolete("RenderDelayed is obsolete. Use Render instead", true)]
		public void RenderDelayed(TViewModel[] models, Action<TView> render = null, Action callback = null)
		{
			if (models == null)
				throw new ArgumentNullException("models");
			var v = NextVersion();
			PrepareRender();
			var index = 0;
			Action action = null;
			action = () =>
			{
				if (v != m_version)
					return;
				if (index < models.Length)
				{
					var model = models[index++];
					var item = m_items.Find(o => AreModelsEquals(ref o.model, ref model));
					if (item == null)
					{
						var view = OnAdded(model);
						view.SetModel(model);
						item = new Item { model = model, view = view };
					}
					else
					{
						m_items.Remove(item);
						ChangeModel(item, model);
					}
					if (render != null)
						render(item.view);
					m_next.Add(item);
					Timer.Run(action);
				}
				else
				{
					RemoveAll();
					var temp = m_items;
					m_items = m_next;
					m_next = temp;
					if (callback != null)
						callback();
				}
			};
			Timer.Run(action);
		}

		/// <summary>
		/// Also bumps the version, which ends any delayed render in progress.
		/// </summary>
		public void RemoveAll()
		{
			NextVersion();
			RemoveAllAndClear(m_items);
		}

		void PrepareRender()
		{
			// Clears leftovers in the buffer, such as items from a delayed render that was cut
			// off, by removing their views.
			RemoveAllAndClear(m_next);
		}

		void RemoveAllAndClear(List<Item> list)
		{
			if (list.Count == 0)
				return;
			foreach (var i in list)
			{
				// The view is unbound before OnRemoved hands it to the subclass for disposal.
				i.view.ResetModel();
				OnRemoved(i.view);
			}
			list.Clear();
		}

		int NextVersion()
		{
			return ++m_version;
		}

		protected abstract bool AreModelsEquals(ref TViewModel a, ref TViewModel b);

		protected abstract TView OnAdded(TViewModel model);

		protected abstract void OnRemoved(TView view);

		void ChangeModel(Item item, TViewModel model)
		{
			item.model = model;
		}

		public IEnumerator<TView> GetEnumerator()
		{
			foreach (var item in m_items)
			{
				yield return item.view;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public TView GetViewAt(int index)
		{
			// The index follows the order of the last render.
			if (index < 0 || index >= m_items.Count)
				throw new ArgumentOutOfRangeException("index");

			return m_items[index].view;
		}
	}
}
