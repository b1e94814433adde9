using System.Collections.Generic;
using DraneTro.Logging;
using UnityEngine;

namespace DraneTro.Unity.Pools
{
    /// <summary>
    /// Pooled Object.Instantiate. Recycle deactivates an object made here and parks it under a hidden root kept
    /// across scenes; the next Instantiate of the same prefab takes it back instead of copying the prefab again.
    /// </summary>
    public static class GameObjectPool
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(GameObjectPool));

        #region Fields

        private static readonly Dictionary<GameObject, Stack<GameObject>> m_free =
            new Dictionary<GameObject, Stack<GameObject>>(new ReferenceComparer());

        private static readonly Dictionary<GameObject, GameObject> m_prefabs =
            new Dictionary<GameObject, GameObject>(new ReferenceComparer());

        private static Transform m_root;

        #endregion

        #region Calls

        public static GameObject Instantiate(GameObject prefab, Transform parent, bool worldPositionStays)
        {
            Stack<GameObject> free;
            if (m_free.TryGetValue(prefab, out free))
            {
                while (free.Count > 0)
                {
                    var go = free.Pop();
                    if (go == null)
                    {
                        m_prefabs.Remove(go);
                        continue;
                    }

                    go.transform.SetParent(parent, worldPositionStays);
                    go.SetActive(prefab.activeSelf);
                    return go;
                }
            }

            var created = Object.Instantiate(prefab, parent, worldPositionStays);
            m_prefabs[created] = prefab;
            return created;
        }

        /// <summary>
        /// worldPositionStays applies to the move under the pool's root. An object that the pool did not make
        /// is destroyed.
        /// </summary>
        public static void Recycle(GameObject go, bool worldPositionStays)
        {
            if (go == null)
                return;

            GameObject prefab;
            if (!m_prefabs.TryGetValue(go, out prefab) || prefab == null)
            {
                m_log.WarnFormat("Recycle: {0} is not pooled, destroyed", go.name);
                m_prefabs.Remove(go);
                Object.Destroy(go);
                return;
            }

            Stack<GameObject> free;
            if (!m_free.TryGetValue(prefab, out free))
                m_free.Add(prefab, free = new Stack<GameObject>());
            if (free.Contains(go))
                return;

            go.SetActive(false);
            go.transform.SetParent(root, worldPositionStays);
            free.Push(go);
        }

        #endregion

        private static Transform root
        {
            get
            {
                if (m_root == null)
                {
                    var go = new GameObject("DraneTro.GameObjectPool");
                    go.SetActive(false);
                    Object.DontDestroyOnLoad(go);
                    m_root = go.transform;
                }
                return m_root;
            }
        }

        // UnityEngine.Object equality treats destroyed objects as equal to null, so keys compare by reference.
        private sealed class ReferenceComparer : IEqualityComparer<GameObject>
        {
            public bool Equals(GameObject a, GameObject b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(GameObject go)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(go);
            }
        }
    }
}
