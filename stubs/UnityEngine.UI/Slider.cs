// Stand-in for UnityEngine.UI.Slider (Unity UI): a value kept within [minValue, maxValue].
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField]
        private float m_MinValue = 0f;

        [SerializeField]
        private float m_MaxValue = 1f;

        [SerializeField]
        private float m_Value;

        public float value
        {
            get { return m_Value; }
            set { m_Value = value < m_MinValue ? m_MinValue : (value > m_MaxValue ? m_MaxValue : value); }
        }
    }
}
