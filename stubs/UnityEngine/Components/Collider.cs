// Stand-in for UnityEngine.Collider / BoxCollider (Unity engine): hold the enabled flag and give world bounds; nothing collides.
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        // World-space box; a plain Collider is a point at its transform. A disabled collider has empty bounds.
        public Bounds bounds
        {
            get { return m_Enabled ? GetBounds() : new Bounds(); }
        }

        protected virtual Bounds GetBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField]
        private Vector3 m_Center;

        [SerializeField]
        private Vector3 m_Size = Vector3.one;

        // Ignores rotation: the box is scaled by the transform's scale and centred on its centre point.
        protected override Bounds GetBounds()
        {
            var scale = transform.lossyScale;
            var size = new Vector3(Mathf.Abs(m_Size.x * scale.x), Mathf.Abs(m_Size.y * scale.y), Mathf.Abs(m_Size.z * scale.z));
            return new Bounds(transform.TransformPoint(m_Center), size);
        }
    }
}
