// Part of the Unity engine stand-in: the player loop behind EngineRunner (messages, activation, destruction).
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace UnityEngine
{
    internal static class EngineLoop
    {
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_pendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static bool s_quitRequested;
        internal static string s_lastOpenedUrl;
        internal static bool s_inFrame;
        internal static bool s_endOfFrameDone;

        #region Activation

        internal static void Activate(MonoBehaviour mb)
        {
            if (mb.m_destroyed)
                return;
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                s_behaviours.Add(mb);
                Messages.Send(mb, "Awake");
            }
            if (!mb.m_destroyed && !mb.m_onEnableSent && mb.enabled && mb.gameObject.activeInHierarchy)
            {
                mb.m_onEnableSent = true;
                Messages.Send(mb, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            if (!mb.m_onEnableSent)
                return;
            mb.m_onEnableSent = false;
            Messages.Send(mb, "OnDisable");
        }

        internal static void OnEnabledChanged(MonoBehaviour mb)
        {
            var go = mb.gameObject;
            if ((object)go == null || !mb.m_awoken || !go.inScene)
                return;
            if (mb.enabled && go.activeInHierarchy)
                Activate(mb);
            else
                Deactivate(mb);
        }

        internal static void OnActiveChanged(GameObject go, bool was, bool now)
        {
            if (!was && now)
                ActivateTree(go);
            else if (was && !now)
                DeactivateTree(go);
        }

        static void ActivateTree(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
            {
                if (!go.activeInHierarchy)
                    return;
                if (c is MonoBehaviour mb)
                    Activate(mb);
            }
            foreach (var ch in go.transform.m_children.ToArray())
            {
                if (ch.gameObject.activeSelf && go.activeInHierarchy)
                    ActivateTree(ch.gameObject);
            }
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Coroutines.StopAll(mb);
                    Deactivate(mb);
                }
            }
            foreach (var ch in go.transform.m_children.ToArray())
            {
                if (ch.gameObject.activeSelf)
                    DeactivateTree(ch.gameObject);
            }
        }

        #endregion

        #region Destruction

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj.m_isAsset)
            {
                Debug.LogError("Destroying assets is not permitted: " + obj.name);
                return;
            }
            s_pendingDestroy.Add(new KeyValuePair<Object, float>(obj, delay > 0f ? Time.time + delay : float.MinValue));
        }

        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = s_pendingDestroy.FindAll(kv => kv.Value <= Time.time);
                if (due.Count == 0)
                    return;
                s_pendingDestroy.RemoveAll(kv => kv.Value <= Time.time);
                foreach (var kv in due)
                    DestroyNow(kv.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
                return;
            if (obj is GameObject go)
                DestroyGameObject(go);
            else if (obj is Transform)
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c)
                DestroyComponent(c);
            else
            {
                if (obj is ScriptableObject so)
                {
                    Messages.Send(so, "OnDisable");
                    Messages.Send(so, "OnDestroy");
                }
                obj.MarkDestroyed();
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.inScene && go.activeInHierarchy)
                DeactivateTree(go);
            SendDestroyTree(go);
            var t = go.transform;
            if ((object)t.m_parent != null)
                t.m_parent.m_children.Remove(t);
            else if (go.m_rootScene != null)
                go.m_rootScene.roots.Remove(go);
            MarkTree(go);
        }

        static void SendDestroyTree(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                    Retire(mb);
            }
            foreach (var ch in go.transform.m_children.ToArray())
                SendDestroyTree(ch.gameObject);
        }

        static void MarkTree(GameObject go)
        {
            go.MarkDestroyed();
            foreach (var ch in go.transform.m_children)
                MarkTree(ch.gameObject);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Deactivate(mb);
                Retire(mb);
            }
            if ((object)c.m_gameObject != null)
                c.m_gameObject.RemoveComponent(c);
            c.MarkDestroyed();
        }

        static void Retire(MonoBehaviour mb)
        {
            Coroutines.StopAll(mb);
            if (mb.m_awoken)
            {
                s_behaviours.Remove(mb);
                Messages.Send(mb, "OnDestroy");
            }
        }

        #endregion

        #region Frame

        internal static void Frame(float dt)
        {
            // (1) network: requests in flight finish now, so they are instant in simulated time
            UnityWebRequest.CompleteInFlight();

            // (2) time and input
            s_inFrame = true;
            s_endOfFrameDone = false;
            Time.s_frameCount++;
            Time.s_unscaledDeltaTime = dt;
            Time.s_unscaledTime += dt;
            Time.s_deltaTime = dt * Time.timeScale;
            Time.s_time += Time.s_deltaTime;
            Time.s_smoothDeltaTime = Time.s_frameCount == 1 ? Time.s_deltaTime : Time.s_smoothDeltaTime * 0.8f + Time.s_deltaTime * 0.2f;
            Input.BeginFrame();

            try
            {
                // (3) Start
                RunStarts();

                // (4) FixedUpdate, as many fixed steps as fit in the time gone by
                while (Time.fixedDeltaTime > 0f && Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + 1e-5f)
                {
                    // No limit on catch-up steps here; Unity caps a frame's fixed steps with
                    // Time.maximumDeltaTime, so one long frame here runs every fixed step it
                    // spans.
                    Time.s_fixedTime += Time.fixedDeltaTime;
                    Time.s_inFixedStep = true;
                    try
                    {
                        SendToStarted("FixedUpdate");
                    }
                    finally
                    {
                        Time.s_inFixedStep = false;
                    }
                }

                // (5) Update, (6) coroutines, (7) LateUpdate, (8) end of frame
                SendToStarted("Update");
                Coroutines.ResumeUpdatePhase();
                SendToStarted("LateUpdate");
                Coroutines.ResumeEndOfFrame();
                s_endOfFrameDone = true;

                // (9) destruction, scene loads
                ProcessDestroys();
                SceneRegistry.ProcessLoads();
                ProcessDestroys();
            }
            finally
            {
                s_inFrame = false;
                Input.s_thisFrame.Clear();
            }
        }

        static void RunStarts()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                bool any = false;
                foreach (var mb in s_behaviours.ToArray())
                {
                    if (!mb.m_started && !mb.m_destroyed && mb.isActiveAndEnabled)
                    {
                        mb.m_started = true;
                        any = true;
                        Messages.Send(mb, "Start");
                    }
                }
                if (!any)
                    return;
            }
        }

        static void SendToStarted(string message)
        {
            foreach (var mb in s_behaviours.ToArray())
            {
                if (mb.m_started && !mb.m_destroyed && mb.isActiveAndEnabled)
                    Messages.Send(mb, message);
            }
        }

        internal static void SendToAll(string message, params object[] args)
        {
            foreach (var mb in s_behaviours.ToArray())
            {
                if (!mb.m_destroyed && mb.gameObject.activeInHierarchy)
                    Messages.Send(mb, message, args);
            }
        }

        /// <summary>
        /// Only OnApplicationQuit is sent here and nothing is torn down; a quitting Unity player
        /// goes on to disable and destroy the scene's objects.
        /// </summary>
        internal static void RequestQuit()
        {
            if (s_quitRequested)
                return;
            s_quitRequested = true;
            SendToAll("OnApplicationQuit");
        }

        #endregion
    }
}
