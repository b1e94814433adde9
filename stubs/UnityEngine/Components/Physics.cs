// Stand-in for UnityEngine.Physics / Ray / Collision / ContactPoint (Unity engine): there are no physics shapes, so raycasts hit nothing.
namespace UnityEngine
{
    public static class Physics
    {
        /// <summary>
        /// Both arguments are ignored here; Unity's Raycast tests them against the scene's
        /// colliders.
        /// </summary>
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
        }

        public Vector3 direction
        {
            get { return m_Direction; }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; }
    }

    // Physics never reports collisions here.
    public class Collision
    {
        public Collider collider { get; }
        public Rigidbody rigidbody { get; }
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; } = new ContactPoint[0];

        public Transform transform
        {
            get { return rigidbody != null ? rigidbody.transform : (collider != null ? collider.transform : null); }
        }
    }
}
