// Stand-in for UnityEngine.Object (Unity engine): name, "destroyed equals null", Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;

        readonly int m_instanceId = ++s_nextId;
        string m_name = "";
        internal bool m_destroyed;
        internal bool m_isAsset;   // loaded by Resources: Destroy refuses it, as Unity does

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        // A component's name is its GameObject's.
        internal virtual string GetName()
        {
            return m_name;
        }

        internal virtual void SetName(string value)
        {
            m_name = value;
        }

        public HideFlags hideFlags { get; set; }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override int GetHashCode()
        {
            return m_instanceId;
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
                return false;
            return this == (Object)other;
        }

        static bool IsNull(Object o)
        {
            return (object)o == null || o.m_destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == (object)b)
                return true;
            if (IsNull(a) && IsNull(b))
                return true;
            return false;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        #region Instantiate

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)ObjectCloner.Clone(original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return (T)ObjectCloner.Clone(original, parent, instantiateInWorldSpace);
        }

        #endregion

        #region Destroy

        // Destroyed at the end of the current frame (or after t seconds of game time).
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
                return;
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component c)
                go = c.gameObject;
            if (IsNull(go))
                return;
            // For a child object this stub moves the whole root hierarchy, while Unity warns that
            // DontDestroyOnLoad only works for root GameObjects or components on them and does not
            // move the object.
            SceneRegistry.MoveToDontDestroyOnLoad(go.transform.root.gameObject);
        }

        // Stands in for engine-side cleanup: subclasses mark their parts.
        internal virtual void MarkDestroyed()
        {
            m_destroyed = true;
        }

        #endregion

        #region Find

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in SceneRegistry.EnumerateActiveObjects(type))
                return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in SceneRegistry.EnumerateActiveObjects(typeof(T)))
                list.Add((T)o);
            return list.ToArray();
        }

        #endregion
    }

    [Flags]
    public enum HideFlags
    {
        /// <summary>
        /// Unity's HideFlags also has None, HideInInspector, NotEditable, DontSave, HideAndDontSave
        /// and more; only HideInHierarchy exists in this stub.
        /// </summary>
        HideInHierarchy = 1
    }
}
