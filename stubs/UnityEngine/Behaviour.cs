// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled (OnEnable/OnDisable for scripts).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                if (this is MonoBehaviour mb)
                    EngineLoop.OnEnabledChanged(mb);
            }
        }

        // For the cloner: no messages.
        internal void SetEnabledSilently(bool value)
        {
            m_enabled = value;
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && !m_destroyed && (object)m_gameObject != null && m_gameObject.activeInHierarchy; }
        }
    }
}
