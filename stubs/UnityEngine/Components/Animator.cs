// Stand-in for UnityEngine.Animator (Unity engine): keeps the parameters the code sets; nothing is animated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [NonSerialized]
        private Dictionary<string, float> m_floats;

        public void SetFloat(string name, float value)
        {
            if (m_floats == null)
            {
                m_floats = new Dictionary<string, float>();
            }
            m_floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return m_floats != null && m_floats.TryGetValue(name, out value) ? value : 0f;
        }
    }
}
