using System;
using System.Collections.Generic;
using DraneTro.Unity;
using UnityEngine;

namespace DraneTro.Async
{
    /// <summary>
    /// Calls back on the game's frame time (UnityEngine.Time.time), ticked by Engine once a frame. A
    /// timer never fires in the frame it was made in. Dispose cancels it.
    /// </summary>
    public class Timer : IDisposable
    {
        // Frame time adds up in floats; this much short of the due time still counts as due.
        private const float Tolerance = 1e-4f;

        #region Fields

        private static readonly List<Timer> m_timers = new List<Timer>();

        private readonly Action m_callback;
        private readonly float m_interval;
        private readonly bool m_periodic;
        private readonly int m_startFrame;
        private float m_dueTime;
        private bool m_disposed;

        #endregion

        private Timer(float delay, Action callback, bool periodic)
        {
            m_callback = callback;
            m_interval = delay;
            m_periodic = periodic;
            m_startFrame = Time.frameCount;
            m_dueTime = Time.time + delay;
            m_timers.Add(this);
            Engine.EnsureStarted();
        }

        #region Calls

        /// <summary>
        /// Calls back once, after duration seconds.
        /// </summary>
        public static Timer Delayed(float duration, Action callback)
        {
            return new Timer(duration, callback, false);
        }

        /// <summary>
        /// Calls back once, in the next frame.
        /// </summary>
        public static Timer Run(Action callback)
        {
            return new Timer(0f, callback, false);
        }

        /// <summary>
        /// Calls back every interval seconds until disposed.
        /// </summary>
        public static Timer RunPeriodic(float interval, Action callback)
        {
            return new Timer(interval, callback, true);
        }

        public void Dispose()
        {
            if (m_disposed)
            {
                return;
            }
            m_disposed = true;
            m_timers.Remove(this);
        }

        #endregion

        #region Ticking

        /// <summary>
        /// Called by Engine once a frame: fires the timers that are due.
        /// </summary>
        internal static void Tick()
        {
            if (m_timers.Count == 0)
            {
                return;
            }
            var now = Time.time;
            var frame = Time.frameCount;
            foreach (var timer in m_timers.ToArray())
            {
                if (timer.m_disposed || frame <= timer.m_startFrame || now + Tolerance < timer.m_dueTime)
                {
                    continue;
                }
                if (timer.m_periodic)
                {
                    timer.m_dueTime += timer.m_interval;
                    if (timer.m_dueTime + Tolerance <= now)
                    {
                        timer.m_dueTime = now + timer.m_interval;
                    }
                }
                else
                {
                    timer.Dispose();
                }
                try
                {
                    timer.m_callback();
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
