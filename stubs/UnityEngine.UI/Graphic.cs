// Stand-in for UnityEngine.UI.Graphic / MaskableGraphic (Unity UI): the base of drawn UI elements; holds a colour, draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color m_Color = new Color(1f, 1f, 1f);

        [System.NonSerialized]
        private RectTransform m_RectTransform;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform
        {
            get { return m_RectTransform != null ? m_RectTransform : (m_RectTransform = GetComponent<RectTransform>()); }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
