/*
 * Shares an int through an asset. The serialized value is copied into a runtime-only field on
 * load, so writes through value are not serialized.
 */
using System;
using UnityEngine;

namespace DraneTro.Refs
{
    [Serializable]
    [CreateAssetMenu(fileName = "Int Reference", menuName = "DraneTro/Refs/Int Reference")]
    public class IntReference : ScriptableObject, ISerializationCallbackReceiver
    {
        [SerializeField]
        private int m_value;

        [NonSerialized]
        private int m_runtimeValue;

        public int value {
            get { return m_runtimeValue; }
            set { m_runtimeValue = value; }
        }

        public void OnAfterDeserialize()
        {
            m_runtimeValue = m_value;
        }

        /// <summary>
        /// Left empty so the runtime value never overwrites the serialized one.
        /// </summary>
        public void OnBeforeSerialize()
        {
        }
    }
}
