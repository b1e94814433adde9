// Stand-in for UnityEngine.RectOffset (Unity engine): padding values (serialized as m_Left, m_Right, m_Top, m_Bottom).
using System;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        [SerializeField] int m_Left;
        [SerializeField] int m_Right;
        [SerializeField] int m_Top;
        [SerializeField] int m_Bottom;

        public int left { get { return m_Left; } }
        public int right { get { return m_Right; } }
        public int top { get { return m_Top; } }
        public int bottom { get { return m_Bottom; } }
        public int horizontal { get { return m_Left + m_Right; } }
        public int vertical { get { return m_Top + m_Bottom; } }
    }
}
