// Stand-in for the Google Play Games sign-in plugin for Unity (GooglePlayGames): delivers callbacks a frame later.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames
{
    internal sealed class PlayGamesCallbacks : MonoBehaviour
    {
        static PlayGamesCallbacks s_instance;

        readonly List<KeyValuePair<int, Action>> m_pending = new List<KeyValuePair<int, Action>>();

        public static void Post(Action action)
        {
            if (s_instance == null)
            {
                var go = new GameObject("GooglePlayGames.Callbacks");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<PlayGamesCallbacks>();
            }
            s_instance.m_pending.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
        }

        void Update()
        {
            var frame = Time.frameCount;
            var due = m_pending.FindAll(p => p.Key < frame);
            m_pending.RemoveAll(p => p.Key < frame);
            foreach (var p in due)
                p.Value();
        }
    }
}
