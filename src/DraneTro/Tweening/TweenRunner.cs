using System;
using System.Collections.Generic;
using UnityEngine;

namespace DraneTro.Tweening
{
    /// <summary>
    /// Advances the started tweens by Time.deltaTime each frame, one tween per target GameObject.
    /// It lives on its own hidden object kept across scenes rather than on the targets, because views start
    /// tweens on inactive objects (which get no Update) and turn them on from the tween's externStart.
    /// A tween whose target is destroyed is cancelled.
    /// </summary>
    internal sealed class TweenRunner : MonoBehaviour
    {
        private sealed class Entry
        {
            public GameObject target;
            public TweenBase tween;
            public int startFrame;
        }

        private static TweenRunner m_instance;

        private readonly List<Entry> m_entries = new List<Entry>();

        #region Calls

        internal static void Run(GameObject target, TweenBase tween, TweenStartMode mode)
        {
            var runner = instance;

            // force: whatever runs on the target is cancelled first (its externCancel may start others).
            Entry current;
            while ((current = runner.Find(target)) != null)
            {
                runner.m_entries.Remove(current);
                if (current.tween != tween)
                    current.tween.Cancel();
            }

            if (tween.isEnded)
                return;

            runner.m_entries.Add(new Entry { target = target, tween = tween, startFrame = Time.frameCount });
            tween.Begin();
        }

        #endregion

        private static TweenRunner instance
        {
            get
            {
                if (m_instance == null)
                {
                    var go = new GameObject("DraneTro.Tweening");
                    DontDestroyOnLoad(go);
                    m_instance = go.AddComponent<TweenRunner>();
                }
                return m_instance;
            }
        }

        private Entry Find(GameObject target)
        {
            foreach (var entry in m_entries)
            {
                if (ReferenceEquals(entry.target, target))
                    return entry;
            }
            return null;
        }

        private void Update()
        {
            var deltaTime = Time.deltaTime;
            var frame = Time.frameCount;

            foreach (var entry in m_entries.ToArray())
            {
                if (!m_entries.Contains(entry))
                    continue;

                try
                {
                    if (entry.target == null)
                    {
                        m_entries.Remove(entry);
                        entry.tween.Cancel();
                        continue;
                    }

                    // A tween started during this frame begins moving on the next one.
                    if (entry.startFrame != frame)
                        entry.tween.Advance(deltaTime);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    entry.tween.Cancel();
                }

                if (entry.tween.isEnded)
                    m_entries.Remove(entry);
            }
        }
    }
}
