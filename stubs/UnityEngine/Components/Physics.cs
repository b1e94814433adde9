// Stand-in for UnityEngine.Physics / Ray / Collision / ContactPoint (Unity engine): there are no physics shapes, so raycasts hit nothing.
namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return false;
        }
    }

    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin
        {
            get { return m_Origin; }
            set { m_Origin = value; }
        }

        public Vector3 direction
        {
            get { return m_Direction; }
            set { m_Direction = value.normalized; }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; }
    }

    // Physics never reports collisions here; the setters (read-only in Unity) let a test describe one to send.
    public class Collision
    {
        public Collider collider { get; set; }
        public Rigidbody rigidbody { get; set; }
        public Vector3 relativeVelocity { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];

        public Transform transform
        {
            get { return rigidbody != null ? rigidbody.transform : (collider != null ? collider.transform : null); }
        }
    }
}
