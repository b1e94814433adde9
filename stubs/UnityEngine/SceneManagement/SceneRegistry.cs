// Part of the Unity engine stand-in: the loaded scenes, their root objects, and scene loads.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        static int s_nextHandle;

        public readonly int handle = ++s_nextHandle;
        public readonly string name;
        public readonly int buildIndex;
        public readonly List<GameObject> roots = new List<GameObject>();

        public SceneData(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }
    }

    internal static class SceneRegistry
    {
        // The scene the program starts in; engine scenes are not written, so it holds what the host creates.
        internal const string BootSceneName = "Boot";

        static readonly Dictionary<string, int> s_buildIndices = new Dictionary<string, int> { { BootSceneName, 0 } };
        static readonly List<KeyValuePair<string, AsyncOperation>> s_loads = new List<KeyValuePair<string, AsyncOperation>>();
        static readonly List<int> s_loadFrames = new List<int>();
        static SceneData s_dontDestroyOnLoad;
        internal static SceneData activeSceneData = new SceneData(BootSceneName, 0);

        internal static IEnumerable<SceneData> loadedScenes
        {
            get
            {
                yield return activeSceneData;
                if (s_dontDestroyOnLoad != null)
                    yield return s_dontDestroyOnLoad;
            }
        }

        internal static void MoveToDontDestroyOnLoad(GameObject go)
        {
            if ((object)go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            if (go.m_rootScene == null)
                return;
            if (s_dontDestroyOnLoad == null)
                s_dontDestroyOnLoad = new SceneData("DontDestroyOnLoad", -1);
            go.m_rootScene.roots.Remove(go);
            go.m_rootScene = s_dontDestroyOnLoad;
            s_dontDestroyOnLoad.roots.Add(go);
        }

        internal static IEnumerable<GameObject> EnumerateActiveGameObjects()
        {
            var scenes = new List<SceneData>(loadedScenes);
            foreach (var scene in scenes)
            {
                foreach (var root in scene.roots.ToArray())
                {
                    foreach (var go in Walk(root))
                        yield return go;
                }
            }
        }

        static IEnumerable<GameObject> Walk(GameObject go)
        {
            if (go.m_destroyed || !go.activeInHierarchy)
                yield break;
            yield return go;
            foreach (var ch in go.transform.m_children.ToArray())
            {
                foreach (var x in Walk(ch.gameObject))
                    yield return x;
            }
        }

        internal static IEnumerable<Object> EnumerateActiveObjects(Type type)
        {
            foreach (var go in EnumerateActiveGameObjects())
            {
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (var c in go.m_components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c.m_destroyed)
                        yield return c;
                }
            }
        }

        internal static AsyncOperation RequestLoad(string sceneName)
        {
            var op = new AsyncOperation();
            s_loads.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
            s_loadFrames.Add(Time.frameCount);
            return op;
        }

        // Called at the end of a frame: loads requested on an earlier frame happen now.
        internal static void ProcessLoads()
        {
            while (s_loads.Count > 0 && s_loadFrames[0] < Time.frameCount)
            {
                var load = s_loads[0];
                s_loads.RemoveAt(0);
                s_loadFrames.RemoveAt(0);
                Load(load.Key, load.Value);
            }
            // Loads that are still waiting report a fixed progress of 0.5 in this stub; Unity
            // reports the real loading progress.
            foreach (var load in s_loads)
                load.Value.SetProgress(0.5f);
        }

        static void Load(string sceneName, AsyncOperation op)
        {
            var old = activeSceneData;
            foreach (var root in old.roots.ToArray())
                EngineLoop.DestroyNow(root);

            // A scene name not seen before gets the next build index and loads normally in this
            // stub, whereas Unity refuses to load a scene that is missing from the build settings.
            if (!s_buildIndices.TryGetValue(sceneName, out int index))
            {
                index = s_buildIndices.Count;
                s_buildIndices[sceneName] = index;
            }
            activeSceneData = new SceneData(sceneName, index);

            SceneManager.RaiseLoaded(new Scene(old), new Scene(activeSceneData));
            op.Complete();
        }
    }
}
