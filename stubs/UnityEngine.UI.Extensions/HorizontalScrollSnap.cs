// Stand-in for UnityEngine.UI.Extensions.HorizontalScrollSnap (Unity UI Extensions): pages side by side; a swipe or GoToScreen changes the page.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(ScrollRect))]
    public class HorizontalScrollSnap : MonoBehaviour
    {
        [Serializable]
        public class SelectionPageChangedEvent : UnityEvent<int>
        {
        }

        // Horizontal end-drag distance, in pixels, past which a swipe turns the page.
        [SerializeField]
        private float m_swipeThreshold = 100f;

        [SerializeField]
        private int m_currentPage;

        [SerializeField]
        private SelectionPageChangedEvent m_OnSelectionPageChangedEvent = new SelectionPageChangedEvent();

        public int CurrentPage
        {
            get { return m_currentPage; }
        }

        public SelectionPageChangedEvent OnSelectionPageChangedEvent
        {
            get { return m_OnSelectionPageChangedEvent; }
        }

        // The pages are the children of the scroll rect's content (of this object when it has none).
        private Transform content
        {
            get
            {
                var scroll = GetComponent<ScrollRect>();
                if (scroll != null && scroll.content != null)
                {
                    return scroll.content;
                }
                return transform;
            }
        }

        private int pageCount
        {
            get { return content.childCount; }
        }

        public void AddChild(GameObject GO)
        {
            GO.transform.SetParent(content, false);
        }

        // Keeps the current page within the pages there are.
        public void UpdateLayout()
        {
            if (m_currentPage >= pageCount)
            {
                m_currentPage = Math.Max(0, pageCount - 1);
            }
        }

        // An index outside the pages is ignored. pagination only changes the real component's animation.
        public void GoToScreen(int screenIndex, bool pagination = false)
        {
            if (screenIndex < 0 || screenIndex >= pageCount || screenIndex == m_currentPage)
            {
                return;
            }
            m_currentPage = screenIndex;
            m_OnSelectionPageChangedEvent.Invoke(m_currentPage);
        }

        // A swipe left (negative delta.x) shows the next page; a swipe right the previous one.
        public void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.delta.x < -m_swipeThreshold)
            {
                GoToScreen(m_currentPage + 1);
            }
            else if (eventData.delta.x > m_swipeThreshold)
            {
                GoToScreen(m_currentPage - 1);
            }
        }
    }
}
