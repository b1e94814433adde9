using System;
using System.Collections.Generic;
using DraneTro.Unity;

namespace DraneTro
{
    /// <summary>
    /// A stack of scenes. The top one is the active scene and has focus; PushScene covers it,
    /// SetScene replaces the whole stack and RouteBack closes one scene.
    /// </summary>
    public class Router<TScene> where TScene : IScene
    {
        #region Fields

        private readonly List<Entry> m_stack = new List<Entry>();

        // Scenes asked for while another one is being created (e.g. a pop-up its constructor
        // opens) are opened once that one is on the stack, so they land above it.
        private readonly Queue<Action> m_deferred = new Queue<Action>();
        private bool m_creating;

        #endregion

        #region Calls

        /// <summary>
        /// The top scene, or null when the stack is empty.
        /// </summary>
        public TScene activeScene
        {
            get { return m_stack.Count > 0 ? m_stack[m_stack.Count - 1].scene : default(TScene); }
        }

        public Type activeSceneType
        {
            get { return m_stack.Count > 0 ? m_stack[m_stack.Count - 1].scene.GetType() : null; }
        }

        /// <summary>
        /// Puts a new scene on top. The scene below loses focus; with overlay set the new scene
        /// covers it and it is paused too. onClosed runs when the new scene is routed back.
        /// </summary>
        public void PushScene(Func<TScene> factory, bool overlay, Action onClosed = null)
        {
            if (m_creating)
            {
                m_deferred.Enqueue(() => PushScene(factory, overlay, onClosed));
                return;
            }
            if (m_stack.Count > 0)
            {
                var top = activeScene;
                if (overlay)
                {
                    top.ApplySceneEvent(SceneEvent.Pause);
                    OnPaused(top);
                }
                else
                {
                    top.ApplySceneEvent(SceneEvent.FocusLost);
                }
            }
            Open(factory, onClosed);
        }

        /// <summary>
        /// Destroys every scene on the stack, top first, and opens the new one alone.
        /// </summary>
        public void SetScene(Func<TScene> factory)
        {
            if (m_creating)
            {
                m_deferred.Enqueue(() => SetScene(factory));
                return;
            }
            while (m_stack.Count > 0)
            {
                var entry = m_stack[m_stack.Count - 1];
                m_stack.RemoveAt(m_stack.Count - 1);
                entry.scene.ApplySceneEvent(SceneEvent.Destroy);
                OnDropped(entry.scene);
            }
            Open(factory, null);
        }

        /// <summary>
        /// Closes the scene if it is on the stack: destroys it, gives focus back to the scene below
        /// if it was the top one, then runs its onClosed. Returns whether it was on the stack.
        /// </summary>
        public bool RouteBack(TScene scene)
        {
            var index = m_stack.FindLastIndex(e => ReferenceEquals(e.scene, scene));
            if (index < 0)
            {
                return false;
            }
            var entry = m_stack[index];
            var wasTop = index == m_stack.Count - 1;
            m_stack.RemoveAt(index);

            scene.ApplySceneEvent(SceneEvent.Destroy);
            OnDropped(scene);

            if (wasTop && m_stack.Count > 0)
            {
                var top = activeScene;
                top.ApplySceneEvent(SceneEvent.Focus);
                OnResumed(top);
            }

            if (entry.onClosed != null)
            {
                entry.onClosed();
            }
            return true;
        }

        #endregion

        #region Hooks

        protected virtual void OnCreated(TScene scene)
        {
        }

        protected virtual void OnDropped(TScene scene)
        {
        }

        protected virtual void OnPaused(TScene scene)
        {
        }

        protected virtual void OnResumed(TScene scene)
        {
        }

        #endregion

        private void Open(Func<TScene> factory, Action onClosed)
        {
            TScene scene;
            m_creating = true;
            try
            {
                scene = factory();
            }
            catch
            {
                m_deferred.Clear();
                throw;
            }
            finally
            {
                m_creating = false;
            }
            m_stack.Add(new Entry { scene = scene, onClosed = onClosed });
            OnCreated(scene);
            scene.ApplySceneEvent(SceneEvent.Focus);
            while (m_deferred.Count > 0)
            {
                m_deferred.Dequeue()();
            }
        }

        private struct Entry
        {
            public TScene scene;
            public Action onClosed;
        }
    }
}
