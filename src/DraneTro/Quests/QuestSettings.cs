/*
 * Holds the authored definition of one quest as an asset; Quest reads it and keeps runtime
 * progress in storage.
 */
using UnityEngine;
using DraneTro.Localization;

namespace DraneTro.Quests
{
    [CreateAssetMenu(fileName = "Quest", menuName = "DraneTro/Quests/Quest")]
    public class QuestSettings : ScriptableObject
    {
        #region Fields

        [SerializeField]
        private string m_id;

        /// <summary>
        /// Chooses how progress is counted: Int uses valueProperty, total and filters, while Quests
        /// uses requiredQuests, whose length becomes the total.
        /// </summary>
        [SerializeField]
        private RequerementType m_type;

        [SerializeField, NotNull]
        private QuestSettings[] m_requiredQuests;

        [SerializeField]
        private string m_valueProperty;

        [SerializeField]
        private QuestVariableSettings m_total;

        [SerializeField]
        private LocalizationEntry m_localization;

        /// <summary>
        /// Tags name the events that reset this quest through QuestSystem.ResetQuests. Filters must
        /// all be present in an IncrementProperty call for that call to count.
        /// </summary>
        [SerializeField]
        private string[] m_tags = new string[0];

        [SerializeField]
        private string[] m_filters = new string[0];
        #endregion



        #region Calls

        /// <summary>
        /// Also serves as the storage key suffix for progress and the stored total, so distinct
        /// quests need distinct IDs.
        /// </summary>
        public string ID { get { return m_id; } }

        public RequerementType requirementType { get { return m_type; } }

        public QuestSettings[] requiredQuests { get { return m_requiredQuests; } }

        public string valueProperty { get { return m_valueProperty; } }

        public QuestVariableSettings total { get { return m_total; } }

        public string[] tags { get { return m_tags; } }

        public string[] filters { get { return m_filters; } }

        public LocalizationEntry localization { get { return m_localization; } }

        #endregion
    }
}
