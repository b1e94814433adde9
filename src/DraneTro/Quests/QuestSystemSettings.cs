/*
 * Lists the top-level quest definitions from which QuestSystem builds its quests, in the order
 * GetQuest(int) indexes them.
 */
using UnityEngine;

namespace DraneTro.Quests
{
    [CreateAssetMenu(fileName = "QuestSystem", menuName = "DraneTro/Quests/Quest System")]
    public class QuestSystemSettings : ScriptableObject
    {
        #region Fields

        [SerializeField, NotNull]
        private QuestSettings[] m_quests = new QuestSettings[0];

        #endregion

        #region Calls

        public QuestSettings[] quests { get { return m_quests; } }

        #endregion
    }
}
