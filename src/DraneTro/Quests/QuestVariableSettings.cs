/*
 * Describes a quest total either as a fixed number or as the name of a callback registered on
 * QuestSystem; GetVariableValue picks by type, which defaults to ConstValue.
 */
using System;
using UnityEngine;

namespace DraneTro.Quests
{
    [Serializable]
    public class QuestVariableSettings
    {
        #region Fields

        [SerializeField]
        private int m_constValue;

        [SerializeField]
        private QuestVariableType m_type = QuestVariableType.ConstValue;

        [SerializeField]
        private string m_dynamicName = string.Empty;

        #endregion

        #region Calls

        public QuestVariableType type { get { return m_type; } }

        public string dynamicName { get { return m_dynamicName; } }

        public int constValue { get { return m_constValue; } }

        #endregion
    }
}
