// Stand-in for UnityEngine.UI.Selectable / SpriteState (Unity UI): the interactable flag, target graphic and sprite swap states.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct SpriteState
    {
        [SerializeField]
        private Sprite m_PressedSprite;

        public Sprite pressedSprite
        {
            get { return m_PressedSprite; }
            set { m_PressedSprite = value; }
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        [SerializeField]
        private Graphic m_TargetGraphic;

        [SerializeField]
        private SpriteState m_SpriteState;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        // Unset, the target graphic is the Graphic on this object (what Unity's editor assigns).
        public Graphic targetGraphic
        {
            get { return m_TargetGraphic != null ? m_TargetGraphic : (m_TargetGraphic = GetComponent<Graphic>()); }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
        }

        public SpriteState spriteState
        {
            get { return m_SpriteState; }
            set { m_SpriteState = value; }
        }
    }
}
