// Stand-in for UnityEngine.Component (Unity engine): a part of a GameObject; lookups forward to the GameObject.

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.m_transform; }
        }

        internal override string GetName()
        {
            return (object)m_gameObject != null ? m_gameObject.name : base.GetName();
        }

        internal override void SetName(string value)
        {
            if ((object)m_gameObject != null)
                m_gameObject.name = value;
        }

        public string tag
        {
            // Read-only here; Unity's Component.tag can also be set, which changes the
            // GameObject's tag.
            get { return m_gameObject.tag; }
        }

        public bool CompareTag(string tag)
        {
            return m_gameObject.CompareTag(tag);
        }

        /// <summary>
        /// Unity also has GetComponents and TryGetComponent, which are absent here.
        /// </summary>
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
    }
}
