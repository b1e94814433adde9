/*
 * Builds the quest tree from QuestSystemSettings and routes game events to it. Quests created
 * through CreateQuest, top-level or nested, are recorded in m_questsALL and forward their changes
 * to questChanged, so IncrementProperty and ResetQuests reach sub-quests as well. Lookup by index
 * or ID covers only the top-level quests. The total of an Int quest can come from a named
 * callback, which must be registered before that total is first read because Quest stores it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraneTro.Logging;
using DraneTro.Storage;


namespace DraneTro.Quests
{
    public class QuestSystem
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(QuestSystem));

        #region Fields

        private readonly Quest[] m_quests;
        /// <summary>
        /// Quests created through CreateQuest, in creation order. A sub-quest is added before its
        /// parent because the parent's constructor creates it.
        /// </summary>
        internal readonly List<Quest> m_questsALL = new List<Quest>();


        private Dictionary<string, Func<int>> m_dynamicVariables = new Dictionary<string, Func<int>>();

        #endregion

        #region Calls

        public QuestSystem(QuestSystemSettings settings, IStorage storage)
        {
            var questsList = new List<Quest>();
            m_quests = new Quest[settings.quests.Length];

            for (var i = 0; i < settings.quests.Length; i++)
            {
                var questSettings = settings.quests[i];
                var quest = CreateQuest(storage, questSettings);
                
                questsList.Add(quest);
            }

            m_quests = questsList.ToArray();

            m_log.DebugFormat("Initialized");
        }

        public Quest[] quests { get { return m_quests; } }

        public event QuestChanged questChanged;


        internal Quest CreateQuest(IStorage storage, QuestSettings questSettings)
        {
			var quest = new Quest(questSettings, storage, this);
            quest.questChanged += CheckQuest;
            m_questsALL.Add(quest);
            return quest;
        }

        public Quest GetQuest(int index)
        {
            return m_quests[index];
        }

        /// <summary>
        /// Searches top-level quests only; an unknown ID is logged and returns null.
        /// </summary>
        public Quest GetQuest(string questID)
        {
            int index;
            if (!TryGetQuestIndex(questID, out index))
            {
                m_log.WarnFormat("Quest {0} not exists", questID);
                return null;
            }

            return m_quests[index];
        }

        #endregion

        #region Methods

        public void RegisterDynamicVariable(string name, Func<int> value)
        {
            // Names are unique, so a second registration throws instead of replacing the callback.
            if (m_dynamicVariables.ContainsKey(name))
                throw new InvalidOperationException("DYnamic variable with name " + name + " already registered.");

            m_dynamicVariables.Add(name, value);
        }

        public void IncrementProperty(string propertyID, int added, params string[] filters)
        {
			foreach (var quest in m_questsALL) {
				if (!quest.revealed) {
					continue;
				}

				if (quest.settings.requirementType != RequerementType.Int) {
					continue;
				}

				if (!quest.settings.valueProperty.Equals (propertyID)) {
					continue;
				}

				// Every filter the quest declares must be among those passed, so a quest with no
				// filters counts every call. With filters {perfect_flip}, a call passing
				// perfect_flip and fast_speed increments the quest, while a call passing no
				// filters does not.
				if (quest.settings.filters.Any (o => !filters.Contains (o))) {
					continue;
				}

				quest.Increment (added);
			}
        }

        public void ResetQuests(string tag)
        {
			m_questsALL.ForEach ((quest) => {
				if (!quest.revealed) {
					return;
				}

				if (!quest.settings.tags.Contains (tag)) {
					return;
				}

				// Reset itself skips unlocked quests, so finished quests keep their state.
				quest.Reset ();
				m_log.DebugFormat ("Reset {0}", quest.settings.ID);
			});            
        }

        public void ResetQuests(params string[] tags)
        {
            for (var i = 0; i < tags.Length; i++)
                ResetQuests(tags[i]);
        }


        /// <summary>
        /// Forwards a revealed quest's change, then repeats for its sub-quests so revealed ones are
        /// announced too; a locked sub-quest stops the recursion on its branch.
        /// </summary>
        public void CheckQuest(Quest quest)
        {
            if (!quest.revealed)
                return;

            if (questChanged != null)
                questChanged(quest);

            foreach (var subquest in quest.m_subQuests)
            {
                CheckQuest(subquest);
            }
        }

        private bool TryGetQuestIndex(string questID, out int index)
        {
            for (var i = 0; i < m_quests.Length; i++)
            {
                if (m_quests[i].settings.ID.Equals(questID))
                {
                    index = i;
                    return true;
                }
            }

            index = -1;
            return false;
        }

        internal int GetVariableValue(QuestVariableSettings variable)
        {
            switch (variable.type)
            {
                case QuestVariableType.DynamicValue:
                    Func<int> func;
                    if (m_dynamicVariables.TryGetValue(variable.dynamicName, out func))
                        return func();
                    // An unregistered name logs an error and yields 0, which Quest then stores as
                    // the total.
                    m_log.ErrorFormat("Dynamic variable with name {0} not registered.", variable.dynamicName);
                    return 0;
                case QuestVariableType.ConstValue:
                    return variable.constValue;
                default:
                    // Reached only for a type value outside the two handled ones.
                    throw new ArgumentException("Unknown varisble type " + variable);
            }
        }

        #endregion
    }
}
