// Stand-in for UnityEngine.GameObject (Unity engine): components, active state, hierarchy lookups, scene membership.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal SceneData m_rootScene;   // the scene this object is a root of (roots only); null for templates
        bool m_activeSelf = true;

        public GameObject(string name)
            : this(name, SceneRegistry.activeSceneData, false)
        {
        }

        // scene == null makes a template (prefab) object: in no scene, it gets no messages.
        internal GameObject(string name, SceneData scene, bool rectTransform)
        {
            this.name = name;
            m_transform = rectTransform ? new RectTransform() : new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            m_rootScene = scene;
            if (scene != null)
                scene.roots.Add(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        /// <summary>
        /// Any string is accepted and compared here; Unity reports an error for a tag not defined
        /// in its tag list, whether set or passed to CompareTag.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31 and reports an error otherwise.
        /// </summary>
        public int layer { get; set; }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        internal SceneData sceneData
        {
            get { return m_transform.root.gameObject.m_rootScene; }
        }

        internal bool inScene
        {
            get { return sceneData != null && !m_destroyed; }
        }

        #region Active state

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_activeSelf)
                    return false;
                var p = m_transform.parent;
                return (object)p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            bool was = inScene && activeInHierarchy;
            m_activeSelf = value;
            bool now = inScene && activeInHierarchy;
            EngineLoop.OnActiveChanged(this, was, now);
        }

        // For the loader and cloner: no messages.
        internal void SetActiveSilently(bool value)
        {
            m_activeSelf = value;
        }

        #endregion

        #region Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return AddComponentInternal(componentType, true);
        }

        internal Component AddComponentInternal(Type type, bool sendMessages)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent: cannot add " + type);
                return null;
            }
            if (type == typeof(Transform))
                return m_transform;
            if (type == typeof(RectTransform))
                return MakeRectTransform();

            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var rt in new[] { req.m_Type0, req.m_Type1 })
                {
                    if (rt != null && GetComponent(rt) == null)
                        AddComponentInternal(rt, sendMessages);
                }
            }

            // DisallowMultipleComponent is not checked here, so a duplicate is always added; Unity
            // refuses a second such component.
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            if (sendMessages && c is MonoBehaviour mb && inScene && activeInHierarchy)
                EngineLoop.Activate(mb);
            return c;
        }

        // Swaps the plain Transform for a RectTransform, keeping hierarchy and local values.
        RectTransform MakeRectTransform()
        {
            if (m_transform is RectTransform existing)
                return existing;
            var old = m_transform;
            var rt = new RectTransform();
            rt.m_gameObject = this;
            rt.CopyLocalFrom(old);
            rt.m_parent = old.m_parent;
            if ((object)old.m_parent != null)
                old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
            rt.m_children.AddRange(old.m_children);
            foreach (var ch in rt.m_children)
                ch.m_parent = rt;
            old.m_children.Clear();
            old.m_destroyed = true;
            m_components[0] = rt;
            m_transform = rt;
            return rt;
        }

        internal void RemoveComponent(Component c)
        {
            m_components.Remove(c);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (var c in m_components)
            {
                if (c is T t)
                    results.Add(t);
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return null;
            var c = GetComponent(type);
            if (c != null)
                return c;
            foreach (var ch in m_transform.m_children)
            {
                c = ch.gameObject.GetComponentInChildren(type, includeInactive);
                if (c != null)
                    return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            foreach (var c in m_components)
            {
                if (c is T t)
                    list.Add(t);
            }
            foreach (var ch in m_transform.m_children)
                ch.gameObject.CollectInChildren(list, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (var t = m_transform; (object)t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy)
                    continue;
                var c = t.gameObject.GetComponent(type);
                if (c != null)
                    return c;
            }
            return null;
        }

        #endregion

        // Finds an active object in the loaded scenes by name, or by a "a/b/c" path from a root.
        public static GameObject Find(string name)
        {
            foreach (var scene in SceneRegistry.loadedScenes)
            {
                foreach (var root in scene.roots.ToArray())
                {
                    var found = FindIn(root, name);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        static GameObject FindIn(GameObject root, string name)
        {
            if (!root.activeInHierarchy)
                return null;
            if (name.Contains("/"))
            {
                var path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                if (root.name != path.Substring(0, slash))
                    return null;
                var t = root.transform.Find(path.Substring(slash + 1));
                return (object)t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
            }
            if (root.name == name)
                return root;
            foreach (var ch in root.m_transform.m_children)
            {
                var found = FindIn(ch.gameObject, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        internal override void MarkDestroyed()
        {
            base.MarkDestroyed();
            foreach (var c in m_components)
                c.m_destroyed = true;
        }
    }
}
