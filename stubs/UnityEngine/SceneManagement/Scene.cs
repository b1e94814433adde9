// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): a handle to a loaded (always empty) scene.
using System;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Unlike Unity's Scene, this stub has no IsValid, isLoaded, path or GetRootGameObjects.
    /// </summary>
    public struct Scene : IEquatable<Scene>
    {
        readonly SceneData m_data;

        internal Scene(SceneData data)
        {
            m_data = data;
        }

        public int handle { get { return m_data != null ? m_data.handle : 0; } }
        public string name { get { return m_data != null ? m_data.name : null; } }
        public int buildIndex { get { return m_data != null ? m_data.buildIndex : -1; } }

        public bool Equals(Scene other) { return m_data == other.m_data; }
        public override bool Equals(object other) { return other is Scene s && Equals(s); }
        public override int GetHashCode() { return handle; }
    }
}
