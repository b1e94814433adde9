// Stand-in for UnityEngine.UI.Toggle (Unity UI): isOn, with onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private bool m_IsOn;

        [SerializeField]
        private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                m_OnValueChanged.Invoke(value);
            }
        }

        public ToggleEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }
    }
}
