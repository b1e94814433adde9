/*
 * Tracks the player's current quest and the best progress reached toward it. Storage atoms persist
 * the quest id, that best value and the gold price for skipping a quest. Quests come from the
 * resolved quest system in array order, and the first one not yet unlocked is revealed and made
 * current. OnGameStart clears the approval flag and resets the best value, and OnGameEnd sets the
 * flag again and rechecks the quest, so quest changes raised during a game are not applied.
 * Properties describing the current quest throw when there is none.
 */
using System;
using System.Linq;

using Assets.game.model.quests;
using Assets.game.model.shared.award;
using Assets.game.logic.account;

using DraneTro.Async;
using DraneTro.Quests;
using DraneTro.Storage;
using DraneTro.Unity;

namespace Assets.game.logic.quests
{
	public class Quests
	{
		public Quests(QuestsDef def)
		{
			m_def = def;
			m_skipQuestGoldPrice = AtomStorage.IntValue(m_storage, "qst.sgp", m_def.skipGold);
			m_questBestValue = AtomStorage.IntValue(m_storage, "qst.best", 0);
			m_questId = AtomStorage.StringValue(m_storage, "qst.q", null);

			// The variable is evaluated on each use as one more than the account's best score,
			// e.g. a best of 120 gives 121.
			m_system.RegisterDynamicVariable(QuestDefines.DynamicVariables.BetterScore, () => m_account.bestScore.value + 1);
			m_system.questChanged += this.OnQuestChanged;

			// When no quest id is stored, NextQuest picks one; if a quest then exists, it is
			// checked right away.
			if (currentQuest == null)
			{
				NextQuest();
			}
			if (currentQuest != null)
			{
				m_system.CheckQuest(currentQuest);
			}
		}

		public int questCompleteGold
		{
			get { return m_def.awardGold; }
		}

		public int skipQuestGold
		{
			get { return m_skipQuestGoldPrice.value; }
		}

		public int currentQuestNum
		{
			get
			{
				EnsureCurrentQuest();
				// The quest number is the one-based position in the system's array, e.g. the third
				// quest gives 3.
				return Array.IndexOf(m_system.quests, currentQuest) + 1;
			}
		}

		public int totalQuestsNum
		{
			get { return m_system.quests.Length; }
		}

		public Quest currentQuest
		{
			get
			{
				string questid = m_questId.value;
				return string.IsNullOrEmpty(questid) ? null : m_system.GetQuest(questid);
			}
		}
		public int currentQuestValue
		{
			get
			{
				EnsureCurrentQuest();
				return m_questBestValue.value;
			}
		}
		public int currentQuestTotal
		{
			get
			{
				EnsureCurrentQuest();
				return currentQuest.total;
			}
		}

		public bool currentHasExtraAward
		{
			get
			{
				EnsureCurrentQuest();
				return m_def.extraAwards.ContainsKey(m_questId.value);
			}
		}

		public AwardDef[] currentExtraAward
		{
			get
			{
				EnsureCurrentQuest();
				return m_def.extraAwards[m_questId.value];
			}
		}

		/// <summary>
		/// Scans the extra awards in dictionary order and returns the first quest whose list holds
		/// an award equal to def. When nothing matches, questId is null.
		/// </summary>
		public bool IsQuestExtraAward(AwardDef def, out string questId)
		{
			foreach (var pair in m_def.extraAwards)
			{
				if (pair.Value.Any(a => a.Equals(def)))
				{
					questId = pair.Key;
					return true;
				}
			}
			questId = null;
			return false;
		}

		public void OnGameStart()
		{
			m_approve = false;
			if (currentQuest != null)
			{
				// Each game starts the stored best from the quest's present value.
				m_questBestValue.value = this.currentQuest.value;
			}
		}

		public void OnGameEnd()
		{
			m_approve = true;
			if (currentQuest != null)
			{
				m_system.CheckQuest(currentQuest); 
			}
		}

		void OnQuestChanged(Quest quest)
		{
			if (quest == currentQuest)
			{
				// Only changes to the current quest raise the stored best, and it never drops
				// here, e.g. a best of 7 with a new value of 5 stays 7.
				m_questBestValue.value = Math.Max(m_questBestValue.value, quest.value);
			}
			if (m_approve)
			{
				quest.Apply();
			}
		}

		void EnsureCurrentQuest()
		{
			if (currentQuest == null)
			{
				throw new InvalidOperationException("No current quest");
			}
		}

		public void NextQuest()
		{
			// Advancing is refused until the current quest reports unlocked.
			if (currentQuest != null && !currentQuest.unlocked)
			{
				throw new InvalidOperationException();
			}
			foreach (var quest in this.m_system.quests)
			{
				if (!quest.unlocked)
				{
					quest.Reveal();
					m_questId.value = quest.settings.ID;
					m_questBestValue.value = quest.value;
					return;
				}
			}
			// When every quest is unlocked, the id is cleared and the best value reset, so
			// currentQuest becomes null and the Ensure-guarded properties throw.
			m_questId.value = null;
			m_questBestValue.value = 0;
		}

		public void CompleteQuest()
		{
			if (currentQuest == null)
			{
				throw new InvalidOperationException();
			}

			// Setting the quest's value to its total completes it, and each call raises the skip
			// price, e.g. 50 with a progression of 25 becomes 75.
			currentQuest.Update(currentQuest.total);
			m_skipQuestGoldPrice.value += m_def.skipGoldProgression;
		}

		readonly QuestsDef m_def;
		readonly QuestSystem m_system = Locator.Resolve<QuestSystem>();
		readonly IStorage m_storage = Locator.Resolve<IStorage>();
		readonly IAccount m_account = Locator.Resolve<IAccount>();
		Atom<int> m_skipQuestGoldPrice;
		Atom<int> m_questBestValue;
		Atom<string> m_questId;
		/// <summary>
		/// True outside a game. While false, quest changes still update the best value but are not
		/// applied.
		/// </summary>
		bool m_approve = true;
	}
}
