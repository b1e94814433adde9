// Stand-in for UnityEngine.UI.Button (Unity UI): onClick, pressed by the host or a test.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    // Every UI button carries an Image in practice; requiring one gives placeholder buttons an image too.
    [RequireComponent(typeof(Image))]
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }
    }
}
