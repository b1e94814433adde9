// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): a handle to a loaded (always empty) scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene : IEquatable<Scene>
    {
        readonly SceneData m_data;

        internal Scene(SceneData data)
        {
            m_data = data;
        }

        public int handle { get { return m_data != null ? m_data.handle : 0; } }
        public string name { get { return m_data != null ? m_data.name : null; } }
        public string path { get { return m_data != null ? "Assets/Scenes/" + m_data.name + ".unity" : null; } }
        public int buildIndex { get { return m_data != null ? m_data.buildIndex : -1; } }
        public bool isLoaded { get { return m_data != null && m_data.isLoaded; } }
        public int rootCount { get { return m_data != null ? m_data.roots.Count : 0; } }

        public bool IsValid()
        {
            return m_data != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            return m_data != null ? m_data.roots.ToArray() : new GameObject[0];
        }

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            if (m_data != null)
                rootGameObjects.AddRange(m_data.roots);
        }

        public static bool operator ==(Scene a, Scene b) { return a.m_data == b.m_data; }
        public static bool operator !=(Scene a, Scene b) { return a.m_data != b.m_data; }

        public bool Equals(Scene other) { return m_data == other.m_data; }
        public override bool Equals(object other) { return other is Scene s && Equals(s); }
        public override int GetHashCode() { return handle; }
    }
}
