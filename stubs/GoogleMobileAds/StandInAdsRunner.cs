// Stand-in helper for the Google Mobile Ads SDK (not an SDK type): raises the SDK's events from the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    internal sealed class StandInAdsRunner : MonoBehaviour
    {
        private struct Pending
        {
            public int frame;
            public Action action;
        }

        private static StandInAdsRunner m_instance;
        private static readonly List<Pending> m_pending = new List<Pending>();

        // Runs action in the first frame after the current one (the SDK answers asynchronously).
        public static void NextFrame(Action action)
        {
            if (m_instance == null)
            {
                var go = new GameObject("GoogleMobileAds.StandIn");
                go.hideFlags = HideFlags.HideInHierarchy;
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<StandInAdsRunner>();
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
