// Stand-in helper (not Unity API): runs a library stand-in's answers from the frame loop, in the first frame after the
// call, as the SDKs answer asynchronously. Lives on a hidden object kept across scene loads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal sealed class StandInNextFrame : MonoBehaviour
    {
        private struct Pending
        {
            public int frame;
            public Action action;
        }

        private static StandInNextFrame m_instance;
        private static readonly List<Pending> m_pending = new List<Pending>();

        public static void Run(Action action)
        {
            if (m_instance == null)
            {
                var go = new GameObject("StandIn.NextFrame");
                go.hideFlags = HideFlags.HideInHierarchy;
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<StandInNextFrame>();
            }
            m_pending.Add(new Pending { frame = Time.frameCount, action = action });
        }

        private void Update()
        {
            var now = Time.frameCount;
            var due = m_pending.FindAll(p => p.frame < now);
            m_pending.RemoveAll(p => p.frame < now);
            foreach (var p in due)
            {
                try
                {
                    p.action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
