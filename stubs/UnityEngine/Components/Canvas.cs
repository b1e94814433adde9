// Stand-in for UnityEngine.Canvas / CanvasGroup (Unity UI): the canvas hierarchy and the group alpha/interaction flags; nothing is drawn.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        // The topmost Canvas up the hierarchy (this one when no parent has a Canvas).
        public Canvas rootCanvas
        {
            get
            {
                var root = this;
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var canvas = t.GetComponent<Canvas>();
                    if (canvas != null)
                    {
                        root = canvas;
                    }
                }
                return root;
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;

        [SerializeField]
        private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }
    }
}
