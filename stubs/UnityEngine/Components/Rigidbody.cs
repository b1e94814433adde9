// Stand-in for UnityEngine.Rigidbody (Unity engine): holds body state; no simulation, so forces change only the velocity.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32
    }

    public class Rigidbody : Component
    {
        [SerializeField]
        private float m_Mass = 1f;

        [SerializeField]
        private bool m_IsKinematic;

        [SerializeField]
        private RigidbodyConstraints m_Constraints;

        [NonSerialized]
        private Vector3 m_Velocity;

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        public RigidbodyConstraints constraints
        {
            get { return m_Constraints; }
            set { m_Constraints = value; }
        }

        public Vector3 velocity
        {
            get { return m_Velocity; }
        }

        // The body's pose is its transform's pose.
        public Vector3 position
        {
            get { return transform.position; }
        }

        // Without a physics step the move happens at once.
        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        // The velocity change one physics step of this force gives; kinematic bodies ignore forces.
        public void AddForce(Vector3 force)
        {
            if (m_IsKinematic)
            {
                return;
            }
            m_Velocity += force * (Time.fixedDeltaTime / m_Mass);
        }

        // Bodies never sleep here.
        public void WakeUp()
        {
        }
    }
}
