// Part of the Unity engine stand-in: runs coroutines started by MonoBehaviour.StartCoroutine.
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

        // Runs the coroutine until it yields something to wait for, or ends.
        static void Step(Coroutine c)
        {
            while (!c.m_done)
            {
                var top = c.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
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
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0)
                    {
                        c.Stop();
                        return;
                    }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.m_stack.Push(nested);
                    continue;
                }
                c.m_waitFor = y;
                c.m_yieldFrame = Time.frameCount;
                // end of frame: this frame's, unless its end-of-frame step has passed or no frame is running
                c.m_endOfFrameFrame = EngineLoop.s_inFrame && !EngineLoop.s_endOfFrameDone ? Time.frameCount : Time.frameCount + 1;
                return;
            }
        }

        static bool ReadyInUpdate(Coroutine c)
        {
            if (Time.frameCount <= c.m_yieldFrame)
                return false;
            switch (c.m_waitFor)
            {
                case WaitForEndOfFrame _:
                    return false;
                case AsyncOperation op:
                    return op.isDone;
                case Coroutine other:
                    return other.m_done;
                default:
                    return true;
            }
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

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal object m_waitFor;
        internal int m_yieldFrame;
        internal int m_endOfFrameFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Push(routine);
        }

        internal void Stop()
        {
            m_done = true;
            m_owner.m_coroutines.Remove(this);
            Coroutines.Remove(this);
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // Finishes on a later frame (scene loads, web requests); a coroutine yielding it waits for isDone.
    public class AsyncOperation : YieldInstruction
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
