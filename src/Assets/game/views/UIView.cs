/*
 * Base for views that bind to one model at a time. SetModel stores the model, runs Activate and
 * renders; ResetModel runs Deactivate and unbinds, after which the view can take another model.
 * The list classes rely on this to reuse pooled views. Rendering is wrapped in an atom, which is
 * updated on enable and deactivated on disable, and the ViewContext flags are swapped in around
 * each render.
 */
using System;
using DraneTro.Async;
using Assets.game.views.common;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.game.views
{
	public abstract class UIView<TModel> : UIBehaviour, IView<TModel>
	{
		/// <summary>
		/// Anchored position applied on each enable, where zero means leave the position as it is.
		/// </summary>
		[SerializeField]
		Vector2 m_position;

		bool m_hasModel;
		TModel m_model;
		Atom m_render;
		Binding m_binding;
		RectTransform m_rect;
		/// <summary>
		/// ViewContext.FirstRender as it was at SetModel, handed to the first render only and false
		/// afterwards.
		/// </summary>
		bool m_firstRender;

		public TModel model
		{
			get
			{
				return m_model;
			}
		}

		public Binding bind
		{
			get
			{
				return m_binding ?? (m_binding = new Binding());
			}
		}

		public RectTransform rectTransform
        {
			get
			{
				return m_rect != null ? m_rect : (m_rect = GetComponent<RectTransform>());
            }
        }

		GameObject IView.gameObject
		{
			get
			{
				return gameObject;
			}
		}

		public void SetModel(TModel model)
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}

			// A view holds one model until ResetModel, so a second SetModel without it throws.
			if (m_hasModel)
			{
				throw new Exception(string.Format(
					"Trying to set model {0} to already used view {1}", model.GetType().Name, GetType().Name));
			}

			m_hasModel = true;
			m_model = model;
			// Captured now because rendering may wait until the view is enabled, when the context
			// flag may differ.
			m_firstRender = ViewContext.FirstRender;
			m_render = Atom.Action(Render);
			// Activate runs before the first render, so subclasses can bind child views first.
			Activate();
			ReRenderInternal();
		}

		[ContextMenu("Render")]
		void ReRenderInternal()
		{
			// Nothing renders without a model or while inactive; OnEnable calls this again later.
			if (m_render == null || !isActiveAndEnabled || !gameObject.activeSelf)
				return;
			var firstRender = ViewContext.FirstRender;
			var childIndex = ViewContext.ChildIndex;
			// The context is set for this render only and restored afterwards, so a nested view
			// leaves the outer flags and child index unchanged.
			ViewContext.FirstRender = m_firstRender;
			m_render.Update(false);
			m_firstRender = false;
			ViewContext.FirstRender = firstRender;
			ViewContext.ChildIndex = childIndex;
		}

		public void ResetModel()
		{
			if (!m_hasModel)
			{
				return;
			}

			// Deactivate runs while the model is still set.
			Deactivate();
			m_hasModel = false;
			m_render.Deactivate();
			m_model = default(TModel);
			m_render = null;
			if (m_binding != null)
			{
				m_binding.Dispose();
			}
		}

		/// <summary>
		/// Does nothing when no model is bound.
		/// </summary>
		public void ForceRender()
		{
			if (m_render != null)
			{
				m_render.ForceUpdate();
			}
		}

		public virtual Future Show()
		{
			return Future.Sync(() => gameObject.SetActive(true));
		}

		public virtual Future Hide()
		{
			return Future.Sync(() => gameObject.SetActive(false));
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			ReRenderInternal();
			if (m_position != Vector2.zero)
			{
				rectTransform.anchoredPosition = m_position;
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			if (m_render != null)
			{
				m_render.Deactivate();
			}
		}

		protected virtual void Render()
		{
		}

		protected virtual void Activate()
		{
		}

		protected virtual void Deactivate()
		{
		}
	}
}
