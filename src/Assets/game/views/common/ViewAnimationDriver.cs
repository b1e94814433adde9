/*
 * Holds static render context and the default show/hide behaviour. That behaviour only toggles the
 * view's GameObject and returns an immediate Future; animated drivers override Show and Hide.
 */
using System;
using DraneTro.Async;
using UnityEngine;

namespace Assets.game.views.common {
	public static class ViewContext {
		public static bool FirstRender;
		public static int ChildIndex;

		private struct FirstRenderScopeStruct : IDisposable {
			private bool m_old;

			public FirstRenderScopeStruct(bool old) {
				m_old = old;
				FirstRender = true;
			}

			public void Dispose() {
				FirstRender = m_old;
			}
		}

		/// <summary>
		/// Use in a using block: it sets FirstRender to true and Dispose restores the previous
		/// value, so nested scopes unwind in order.
		/// </summary>
		public static IDisposable FirstRenderScope() {
			return new FirstRenderScopeStruct(FirstRender);
		}
	}

	[DisallowMultipleComponent]
	public abstract class ViewAnimationDriver : MonoBehaviour {
		public virtual Future Show(IView view) {
			view.gameObject.SetActive(true);
			return Future.Value();
		}

		public virtual Future Hide(IView view) {
			view.gameObject.SetActive(false);
			return Future.Value();
		}
	}
}
