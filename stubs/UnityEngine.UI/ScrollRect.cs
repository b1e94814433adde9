// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): holds content, viewport and scroll position; no dragging or inertia.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private RectTransform m_Content;

        [SerializeField]
        private RectTransform m_Viewport;

        [SerializeField]
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        [SerializeField]
        private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        public RectTransform content
        {
            get { return m_Content; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        // (0, 1) is the top-left; (1, 0) the bottom-right.
        public float horizontalNormalizedPosition
        {
            // Gives back the last value set; Unity's computes it from where the content sits in
            // the viewport, so moving the content directly does not change it here.
            get { return m_NormalizedPosition.x; }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { SetNormalizedPosition(value, 1); }
        }

        // Moves the content over the part that does not fit the viewport (content anchored top-left, as lists
        // here are) and reports the new position to onValueChanged.
        private void SetNormalizedPosition(float value, int axis)
        {
            var position = m_NormalizedPosition;
            if (axis == 0)
            {
                if (position.x == value)
                {
                    return;
                }
                position.x = value;
            }
            else
            {
                if (position.y == value)
                {
                    return;
                }
                position.y = value;
            }
            m_NormalizedPosition = position;

            if (m_Content != null)
            {
                var view = m_Viewport != null ? m_Viewport : transform as RectTransform;
                var viewSize = view != null ? view.rect.size : new Vector2(0f, 0f);
                var contentSize = m_Content.rect.size;
                var anchored = m_Content.anchoredPosition;
                if (axis == 0)
                {
                    anchored.x = -Math.Max(0f, contentSize.x - viewSize.x) * value;
                }
                else
                {
                    anchored.y = Math.Max(0f, contentSize.y - viewSize.y) * (1f - value);
                }
                m_Content.anchoredPosition = anchored;
            }
            // Raised inside the setter; Unity raises onValueChanged later, in LateUpdate.
            m_OnValueChanged.Invoke(m_NormalizedPosition);
        }
    }
}
