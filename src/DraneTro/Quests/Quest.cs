/*
 * Tracks one quest's progress in IStorage under keys built from the quest ID, so quests sharing an
 * ID share progress. The stored value encodes the state: -1 is locked, 0 up to total is revealed
 * and in progress, and total or more is unlocked. An Int quest is advanced by QuestSystem through
 * Increment. A Quests quest walks a chain of sub-quests built through QuestSystem.CreateQuest,
 * listening only to the sub-quest at index value, advancing when it unlocks and rewinding the
 * chain when it resets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraneTro.Storage;

namespace DraneTro.Quests
{
    public class Quest
    {
        #region Fields

		private readonly IStorage m_storage;
        private readonly QuestSettings m_settings;
        private readonly QuestSystem m_system;
      		/// <summary>
      		/// Sub-quests in requiredQuests order; value doubles as the index of the one currently
      		/// followed.
      		/// </summary>
      		internal List<Quest> m_subQuests = new List<Quest>();

        #endregion

        #region Calls

        public Quest(QuestSettings settings, IStorage storage, QuestSystem system)
        {
            m_settings = settings;
            m_storage = storage;
            m_system = system;

            if (m_settings.requirementType == RequerementType.Quests)
            {
                foreach (var requiredQuest in m_settings.requiredQuests) {
		  m_subQuests.Add (m_system.CreateQuest (m_storage, requiredQuest));
		}

                // Resubscribes after stored progress is loaded; a locked or finished chain has no
                // current sub-quest to follow.
                if (revealed && !unlocked)
					RegisterSubQuestCallbacks();
            }
        }

        public event QuestChanged questChanged;
        public event QuestChanged questReseted;
        public event QuestChanged questUnlocked;

        public bool revealed { get { return value >= 0; } }

        public bool unlocked { get { return value >= total; } }

        public int total
        {
            get
            {
                if (m_settings.requirementType == RequerementType.Int)
                {
                    // An Int quest's total is resolved once and then stored, so later changes to a
                    // dynamic variable do not move it; -1 marks it as not yet stored.
                    var total = m_storage.GetInt("Acht_" + m_settings.ID, -1);
                    if (total == -1)
                    {
                        total = m_system.GetVariableValue(m_settings.total);
                        m_storage.SetInt("Acht_" + m_settings.ID, total);
                    }
                            
                    return total;
                }

                // For a Quests chain the total is the number of sub-quests, so unlocking each one
                // in turn unlocks this quest.
                return m_settings.requiredQuests.Length;
            }
        }

        public int value
        {
            get
            {
                return m_storage.GetInt("Ach_" + m_settings.ID, -1);
            }
            private set
            {
                m_storage.SetInt("Ach_" + m_settings.ID, value);
            }
        }

        public QuestSettings settings { get { return m_settings; } }

        /// <summary>
        /// Requires value to be a valid sub-quest index, from 0 to total minus 1. Revealing the
        /// sub-quest here is what starts it.
        /// </summary>
        private void RegisterSubQuestCallbacks()
        {
            m_subQuests[value].questReseted += OnSubQuestReseted;
            m_subQuests[value].questUnlocked += OnSubQuestUnlocked;
            m_subQuests[value].Reveal();
        }

        private void UnregisterSubQuestCallback()
        {
            m_subQuests[value].questReseted -= OnSubQuestReseted;
            m_subQuests[value].questUnlocked -= OnSubQuestUnlocked;
        }

        private void OnSubQuestUnlocked(Quest quest)
        {
            if (unlocked || !revealed)
                return;

            // Increment moves value on but does not subscribe to the next sub-quest; Apply does
            // that when it finds the current one still locked.
            UnregisterSubQuestCallback();
            Increment(1);
        }

        private void OnSubQuestReseted(Quest quest)
        {
            if (unlocked || !revealed)
                return;

            UnregisterSubQuestCallback();
			// Locks every sub-quest up to and including the current one, then restarts at 0. With
			// value 2, sub-quests 0, 1 and 2 go back to -1 and sub-quest 0 is revealed again.
			for (int last = value, current = 0; current <= last; current++) {
			m_subQuests [current].Lock ();
			}
            Reset();
            RegisterSubQuestCallbacks();
        }

        public void Apply()
        {
            if (settings.requirementType == RequerementType.Quests)
            {
                // The index below is in range only while the quest is revealed and not unlocked,
                // which keeps value below total.
                if (unlocked || !revealed)
                    return;

                var currentQuest = m_subQuests[value];
                if (!currentQuest.revealed)
                    RegisterSubQuestCallbacks();
            }
        }

        public void Reset()
        {
            // Only an in-progress quest resets; questReseted fires before questChanged.
            if (unlocked || !revealed)
                return;

            value = 0;

            if (questReseted != null)
                questReseted(this);
            if (questChanged != null)
                questChanged(this);
        }

        /// <summary>
        /// Private but called on sub-quests by their parent chain. It sets the locked state without
        /// the checks that Reset and Reveal apply.
        /// </summary>
        private void Lock()
        {
            value = -1;

            if (questChanged != null)
                questChanged(this);
        }

        public void Reveal()
        {
            Reveal(0);
        }

        public void Reveal(int initialValue)
        {
            // A quest is revealed only from the locked state. initialValue becomes the progress
            // and, for a chain, also the index of the first sub-quest followed.
            if (unlocked || revealed)
                return;

            value = initialValue;

            if (m_settings.requirementType == RequerementType.Quests)
            {
                RegisterSubQuestCallbacks();
            }

            if (questChanged != null)
                questChanged(this);
        }

        public void Update(int val)
        {
            if (unlocked || !revealed)
                return;

            // Progress is clamped to total, and questUnlocked fires only on reaching it because an
            // unlocked quest returns early. With total 10 and value 8, Increment(5) stores 10 and
            // fires questUnlocked once.
            value = Math.Min(val, total);
            if (questChanged != null)
                questChanged(this);

            if (unlocked && questUnlocked != null)
                questUnlocked(this);
        }

        public void Increment(int added)
        {
            Update(value + added);
        }

        #endregion

        #region System.Object

        public override string ToString()
        {
            return string.Format("[Quest {0} {1} {2}/{3}]", m_settings.ID, (unlocked ? "unlocked" : (revealed ? "revealed" : "locked")),
                value, total);
        }

        #endregion
    }
}
