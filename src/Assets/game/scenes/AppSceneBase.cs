/*
 * Moves a scene through the Suspended, Running, Focused and Destroyed states in response to events
 * passed to ApplySceneEvent, and calls the matching virtual hook after each change of state. An
 * event that skips a state steps through the states in between, so hooks fire in order. For
 * example, Focus on a Suspended scene runs OnResume and then OnFocus. An event that does not fit
 * the current state is logged, not thrown. The scene also sends its header settings to the context
 * again on each focus, and it keeps per-instance caches for the view models it builds.
 */
using System;
using DraneTro.Async;
using DraneTro.Unity;
using OEPFramework;
using UnityEngine;
using Locator = DraneTro.Unity.Locator;

namespace Assets.game.scenes
{
	abstract class AppSceneBase : LoopBehaviour, IAppScene, IScene
	{
		private readonly IAppRouter m_router = Locator.Resolve<IAppRouter>();
		private readonly IAppContext m_context = Locator.Resolve<IAppContext>();

		private HeaderState m_headerState;
		private SceneState m_state;

		public struct HeaderState
		{
			public bool? back;
			public bool? gold;
			public bool? ticket;
			public bool? settings;
			public bool? footer;
		}

		public SceneState sceneState
		{ 
			get { return this.m_state; } 
		}

		public IAppRouter router
		{
			get { return this.m_router; }
		}

		public IAppContext context
		{
			get { return this.m_context; }
		}

		protected virtual void OnBack()
		{
			router.RouteBack(this);
		}

		protected virtual void OnPause()
		{
		}

		protected virtual void OnResume()
		{
		}

		protected virtual void OnFocus()
		{
		}

		protected virtual void OnFocusLost()
		{
		}

		void IAppScene.Back()
		{
			OnBack();
		}

		/// <summary>
		/// An unknown enum value throws, while each defined event goes to a handler that checks the
		/// current state.
		/// </summary>
		void IScene.ApplySceneEvent(SceneEvent sceneEvent)
		{
			switch (sceneEvent)
			{
				case SceneEvent.Resume: ApplyResume(); break;
				case SceneEvent.Focus: ApplyFocus(); break;
				case SceneEvent.FocusLost: ApplyUnfocus(); break;
				case SceneEvent.Pause: ApplyPause(); break;
				case SceneEvent.Destroy: ApplyDestroy(); break;
				default: throw new ArgumentException("Invalid sceneEvent " + sceneEvent);
			}
		}

		private void ApplyResume()
		{
			// Only a Suspended scene moves to Running, Running does nothing, and Focused or
			// Destroyed is logged as invalid.
			switch (sceneState)
			{
				case SceneState.Suspended:
					TransferState(SceneState.Running);
					OnResume();
					break;

				case SceneState.Destroyed:
					HandleInvalidEvent(SceneEvent.Resume);
					break;

				case SceneState.Focused:
					HandleInvalidEvent(SceneEvent.Resume);
					break;
				
				case SceneState.Running:
					break;
			}
		}
		
		private void ApplyFocus()
		{
			switch (sceneState)
			{
				case SceneState.Suspended:
					// Resumes first so that OnResume fires before OnFocus, then falls into the
					// Running case.
					ApplyResume();
					goto case SceneState.Running;

				case SceneState.Running:
					TransferState(SceneState.Focused);
					OnFocus();
					// Sends the stored header settings to the context again, so a scene that
					// regains focus puts back its own header.
					SetHeaderEnabled();
					break;

				case SceneState.Destroyed:
					HandleInvalidEvent(SceneEvent.Focus);
					break;

				case SceneState.Focused:
					break;
			}
		}
		
		private void ApplyUnfocus()
		{
			switch (sceneState)
			{
				case SceneState.Suspended:
					HandleInvalidEvent(SceneEvent.FocusLost);
					break;

				case SceneState.Destroyed:
					HandleInvalidEvent(SceneEvent.FocusLost);
					break;

				case SceneState.Running:
					break;

				case SceneState.Focused:
					TransferState(SceneState.Running);
					OnFocusLost();
					break;
			}
		}

		private void ApplyPause()
		{
			switch (sceneState)
			{
				case SceneState.Suspended:
					break;

				case SceneState.Destroyed:
					HandleInvalidEvent(SceneEvent.Pause);
					break;

				case SceneState.Focused:
					// Unfocuses first so that OnFocusLost runs before OnPause.
					ApplyUnfocus();
					goto case SceneState.Running;

				case SceneState.Running:
					TransferState(SceneState.Suspended);
					OnPause();
					break;
			}
		}

		private void ApplyDestroy()
		{
			switch (sceneState)
			{
				// Goes down one state at a time. From Focused it runs OnFocusLost, then ApplyPause
				// moves to Suspended with OnPause, then the state becomes Destroyed and Drop is
				// called.
				case SceneState.Focused:
					ApplyUnfocus();
					goto case SceneState.Running;
				
				case SceneState.Running:
					ApplyPause();
					goto case SceneState.Suspended;

				case SceneState.Suspended:
					TransferState(SceneState.Destroyed);
					Drop();
					break;

				case SceneState.Destroyed:
					break;
			}
		}

		/// <summary>
		/// Only sets the field, and the Apply methods call their hooks after it, so each hook
		/// already sees the new sceneState.
		/// </summary>
		private void TransferState(SceneState state)
		{
			this.m_state = state;
		}

		private void HandleInvalidEvent(SceneEvent sceneEvent)
		{
			Debug.LogErrorFormat("Cannot {0} scene {1} in {2} state", sceneEvent, GetType().Name, sceneState);
		}

		/// <summary>
		/// Stores the settings and applies them at once, and ApplyFocus applies them again on each
		/// later focus.
		/// </summary>
		protected void SetHeader(HeaderState state)
		{
			this.m_headerState = state;
			this.SetHeaderEnabled();
		}

		private void SetHeaderEnabled()
		{
			context.SetHeaderEnabled(m_headerState.back, m_headerState.gold, m_headerState.ticket, m_headerState.settings, m_headerState.footer);
		}

		/// <summary>
		/// Returns the object that factory made for this key in the named cache, and calls factory
		/// only the first time, so later calls ignore their factory. Reusing a cache name with a
		/// different T makes the cast throw, and a null key makes Dictionary throw.
		/// </summary>
		protected T Cached<TKey, T>(string cacheName, TKey key, Func<TKey, T> factory)
		{
			System.Collections.Generic.Dictionary<object, object> cache;
			if (!this.m_dictCache.TryGetValue(cacheName, out cache))
			{
				this.m_dictCache.Add(cacheName, cache = new System.Collections.Generic.Dictionary<object, object>());
			}

			object userObject;
			if (!cache.TryGetValue(key, out userObject))
			{
				userObject = factory(key);
				cache.Add(key, userObject);
			}

			return (T)userObject;
		}

		/// <summary>
		/// Same as the keyed version, but holds one object per cache name in a separate dictionary.
		/// </summary>
		protected T Cached<T>(string cacheName, Func<T> factory)
		{
			object userObject;
			if (!this.m_cache.TryGetValue(cacheName, out userObject))
				this.m_cache.Add(cacheName, userObject = factory());

			return (T)userObject;
		}

		private System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<object, object>> m_dictCache 
			= new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<object, object>>();

		private System.Collections.Generic.Dictionary<string, object> m_cache
			= new System.Collections.Generic.Dictionary<string, object>();

	}
}
