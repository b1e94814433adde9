// Stand-in for UnityEngine.RectTransform (Unity engine): holds anchors, pivot and size; rect follows from them.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_sizeDelta = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        internal override void CopyLocalFrom(Transform other)
        {
            base.CopyLocalFrom(other);
            if (other is RectTransform r)
            {
                m_anchorMin = r.m_anchorMin;
                m_anchorMax = r.m_anchorMax;
                m_pivot = r.m_pivot;
                m_sizeDelta = r.m_sizeDelta;
            }
        }

        public Vector2 anchorMin
        {
            get { return m_anchorMin; }
            set { m_anchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_anchorMax; }
            set { m_anchorMax = value; }
        }

        /// <summary>
        /// pivot has only a getter in this stub, so every RectTransform keeps the centre pivot
        /// (0.5, 0.5); in Unity pivot can also be set.
        /// </summary>
        public Vector2 pivot
        {
            get { return m_pivot; }
        }

        public Vector2 sizeDelta
        {
            get { return m_sizeDelta; }
            set { m_sizeDelta = value; }
        }

        // The stand-in keeps anchoredPosition as the local x/y position (no anchor offset).
        public Vector2 anchoredPosition
        {
            get
            {
                var p = localPosition;
                return new Vector2(p.x, p.y);
            }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        // Size = sizeDelta plus the anchors' share of the parent's size.
        public Rect rect
        {
            get
            {
                var size = m_sizeDelta;
                if (parent is RectTransform p)
                    size += Vector2.Scale(p.rect.size, m_anchorMax - m_anchorMin);
                return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
