// Stand-in for UnityEngine.Joint / ConfigurableJoint / SpringJoint (Unity engine): hold the joint settings the code sets; nothing is simulated.
namespace UnityEngine
{
    /// <summary>
    /// Unity's enum also has Limited; this stub has only Locked and Free.
    /// </summary>
    public enum ConfigurableJointMotion
    {
        Locked = 0,
        Free = 2
    }

    public class Joint : Component
    {
        [SerializeField]
        private Rigidbody m_ConnectedBody;

        [SerializeField]
        private Vector3 m_ConnectedAnchor;

        public Rigidbody connectedBody
        {
            get { return m_ConnectedBody; }
            set { m_ConnectedBody = value; }
        }

        /// <summary>
        /// Read-only here; Unity's connectedAnchor can also be set.
        /// </summary>
        public Vector3 connectedAnchor
        {
            get { return m_ConnectedAnchor; }
        }
    }

    public class ConfigurableJoint : Joint
    {
        [SerializeField]
        private ConfigurableJointMotion m_YMotion = ConfigurableJointMotion.Free;

        [SerializeField]
        private ConfigurableJointMotion m_AngularZMotion = ConfigurableJointMotion.Free;

        [SerializeField]
        private Quaternion m_TargetRotation = Quaternion.identity;

        [SerializeField]
        private Vector3 m_TargetPosition;

        public ConfigurableJointMotion yMotion
        {
            get { return m_YMotion; }
            set { m_YMotion = value; }
        }

        public ConfigurableJointMotion angularZMotion
        {
            get { return m_AngularZMotion; }
            set { m_AngularZMotion = value; }
        }

        public Quaternion targetRotation
        {
            get { return m_TargetRotation; }
            set { m_TargetRotation = value; }
        }

        public Vector3 targetPosition
        {
            get { return m_TargetPosition; }
            set { m_TargetPosition = value; }
        }
    }

    public class SpringJoint : Joint
    {
        [SerializeField]
        private float m_MinDistance;

        public float minDistance
        {
            get { return m_MinDistance; }
            set { m_MinDistance = value; }
        }
    }
}
