using System;
using System.Collections;
using System.Collections.Generic;
using DraneTro.Signals;
using UnityEngine;

namespace DraneTro.Unity
{
    /// <summary>
    /// Bridge to the engine: a hidden object kept across scene loads, made on first use, whose
    /// behaviour runs the game-thread queue and the timers every frame, checks for unobserved future
    /// failures at the end of each frame, runs coroutines and forwards the engine's messages.
    /// </summary>
    public static class Engine
    {
        #region Fields

        private static readonly object m_lock = new object();
        private static readonly List<Action> m_queue = new List<Action>();
        private static readonly Signal m_lateUpdate = new Signal();
        private static readonly Signal m_applicationPause = new Signal();
        private static readonly Signal m_applicationQuit = new Signal();

        private static EngineBehaviour m_behaviour;

        #endregion

        #region Calls

        /// <summary>
        /// Invoked after the frame's LateUpdate.
        /// </summary>
        public static Signal lateUpdate
        {
            get { return m_lateUpdate; }
        }

        /// <summary>
        /// Invoked on OnApplicationPause; args[0] is the pause flag.
        /// </summary>
        public static Signal applicationPause
        {
            get { return m_applicationPause; }
        }

        public static Signal applicationQuit
        {
            get { return m_applicationQuit; }
        }

        /// <summary>
        /// Runs the action on the game thread in the next Update. Safe to call from any thread.
        /// </summary>
        public static void RunOnGameThread(Action action)
        {
            lock (m_lock)
            {
                m_queue.Add(action);
            }
            EnsureStarted();
        }

        public static Coroutine StartCoroutine(IEnumerator routine)
        {
            EnsureStarted();
            return m_behaviour.StartCoroutine(routine);
        }

        #endregion

        #region Host

        /// <summary>
        /// Makes the hidden host object if there is none yet.
        /// </summary>
        internal static void EnsureStarted()
        {
            if (m_behaviour != null)
            {
                return;
            }
            var host = new GameObject("DraneTro.Engine");
            host.hideFlags = HideFlags.HideInHierarchy;
            UnityEngine.Object.DontDestroyOnLoad(host);
            m_behaviour = host.AddComponent<EngineBehaviour>();
        }

        internal static void RunQueued()
        {
            Action[] actions;
            lock (m_lock)
            {
                if (m_queue.Count == 0)
                {
                    return;
                }
                actions = m_queue.ToArray();
                m_queue.Clear();
            }
            foreach (var action in actions)
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogException(ex);
                }
            }
        }

        #endregion
    }
}
