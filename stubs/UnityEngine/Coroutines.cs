// Part of the Unity engine stand-in: runs coroutines started by MonoBehaviour.StartCoroutine. The code's coroutines
// yield null (on to the next frame's Update) or WaitForEndOfFrame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            owner.m_coroutines.Add(c);
            s_running.Add(c);
            Step(c);
            return c;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in owner.m_coroutines.ToArray())
                c.Stop();
        }

        internal static void Remove(Coroutine c)
        {
            s_running.Remove(c);
        }

        // Runs the coroutine until it yields, or ends.
        static void Step(Coroutine c)
        {
            bool moved;
            try
            {
                moved = c.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.Stop();
                return;
            }
            if (c.m_done)
                return;
            if (!moved)
            {
                c.Stop();
                return;
            }
            c.m_waitFor = c.m_routine.Current;
            c.m_yieldFrame = Time.frameCount;
            // end of frame: this frame's, unless its end-of-frame step has passed or no frame is running
            c.m_endOfFrameFrame = EngineLoop.s_inFrame && !EngineLoop.s_endOfFrameDone ? Time.frameCount : Time.frameCount + 1;
        }

        /// <summary>
        /// Any yielded value other than WaitForEndOfFrame, such as a WaitForSeconds or another
        /// Coroutine, resumes on the next frame's update here, whereas Unity waits for that time to
        /// pass or that coroutine to finish.
        /// </summary>
        static bool ReadyInUpdate(Coroutine c)
        {
            return Time.frameCount > c.m_yieldFrame && !(c.m_waitFor is WaitForEndOfFrame);
        }

        internal static void ResumeUpdatePhase()
        {
            foreach (var c in s_running.ToArray())
            {
                if (!c.m_done && ReadyInUpdate(c))
                    Step(c);
            }
        }

        internal static void ResumeEndOfFrame()
        {
            foreach (var c in s_running.ToArray())
            {
                if (!c.m_done && c.m_waitFor is WaitForEndOfFrame && Time.frameCount >= c.m_endOfFrameFrame)
                    Step(c);
            }
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal bool m_done;
        internal object m_waitFor;
        internal int m_yieldFrame;
        internal int m_endOfFrameFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
        }

        internal void Stop()
        {
            m_done = true;
            m_owner.m_coroutines.Remove(this);
            Coroutines.Remove(this);
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    // Finishes on a later frame (scene loads, web requests).
    public class AsyncOperation
    {
        bool m_isDone;
        float m_progress;
        Action<AsyncOperation> m_completed;

        public bool isDone
        {
            get { return m_isDone; }
        }

        public float progress
        {
            get { return m_progress; }
        }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_isDone)
                    value(this);
                else
                    m_completed += value;
            }
            remove { m_completed -= value; }
        }

        internal void SetProgress(float progress)
        {
            m_progress = progress;
        }

        internal void Complete()
        {
            if (m_isDone)
                return;
            m_isDone = true;
            m_progress = 1f;
            var handler = m_completed;
            m_completed = null;
            if (handler != null)
            {
                try
                {
                    handler(this);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
