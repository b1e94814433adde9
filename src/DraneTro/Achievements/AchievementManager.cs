/*
 * Builds one Achievement per configured setting, all sharing one storage, and coordinates how they
 * progress. Until Initialize's work has run the array is empty, so lookups fail and the other
 * calls do nothing. Property increments reach every achievement whose property matches. Each
 * change event comes back to CheckAchievement, which reveals non-hidden achievements, forwards
 * progress past the baseline to achievementIncremented, and on unlock reveals the follow-up
 * achievements named in the settings.
 */
namespace DraneTro.Achievements {
	using System;
	using System.Linq;
	using DraneTro.Async;
	using DraneTro.Logging;
	using DraneTro.Storage;

	public sealed class AchievementManager {
		public event AchievementChanged achievementIncremented;
		private Achievement[] m_achievements = new Achievement[0];
		static private ILog m_log = LogManager.GetLogger(typeof(AchievementManager));

		public AchievementManager() {}

		public Achievement[] achievements { get { return m_achievements; } }

		public Future Initialize(AchievementsSettings settings, IStorage storage) {
			return Future.Run(() => {
				if(settings == null) {
					throw new ArgumentNullException("settings");
				}
				m_achievements = new Achievement[settings.achievements.Length];
				for(int i = 0; i < settings.achievements.Length; ++i) {
					var achievementSettings = settings.achievements[i];
					var achievement = new Achievement(achievementSettings, storage);
					m_achievements[i] = achievement;
					// This subscription routes every Reveal and qualifying Increment back through
					// CheckAchievement.
					achievement.achievementChanged += CheckAchievement;
				}
				m_log.DebugFormat("Initialized");
			});
		}

		public Achievement GetAchievement(string achievementID) {
			int index;
			if(!TryGetAchievementIndex(achievementID, out index)) {
				m_log.WarnFormat("Achievement {0} not exists", achievementID);
				return null;
			}
			return m_achievements[index];
		}

		public void IncrementProperty(string propertyID, int added) {
			for(int i = 0; i < m_achievements.Length; ++i) {
				if(m_achievements[i].settings.property.Equals(propertyID)) {
					m_achievements[i].Increment(added);
				}
			}
		}

		/// <summary>
		/// Matching uses LINQ Contains over the tags; Achievement.Reset then skips unlocked and
		/// unrevealed entries.
		/// </summary>
		public void ResetAchievements(string tag) {
			for(int i = 0; i < m_achievements.Length; ++i) {
				if(m_achievements[i].settings.tags.Contains(tag)) {
					m_achievements[i].Reset();
				}
			}
		}

		public void ResetAchievements(params string[] tags) {
			foreach(var tag in tags) {
				ResetAchievements(tag);
			}
		}

		public void CheckAchevements() {
			foreach(var ach in m_achievements) {
				CheckAchievement(ach);
			}
		}

		/// <summary>
		/// Hidden achievements are never revealed here; they appear only when another achievement's
		/// unlock reveals them. Reveal(0) raises achievementChanged, which re-enters this method
		/// for the same achievement before the rest of this call runs.
		/// </summary>
		public void CheckAchievement(Achievement achievement) {
			if(!achievement.revealed) {
				if(achievement.settings.hidden) {
					return;
				}
				achievement.Reveal(0);
			}
			if(achievement.value > achievement.currentSteps && achievementIncremented != null) {
				achievementIncremented(achievement);
			}
			if(achievement.unlocked) {
				// The next achievement starts from this one's value, while each entry in revealed
				// starts at 0.
				if(achievement.settings.next) {
					CheckRevealed(achievement, achievement.settings.next, achievement.value);
				}
				CheckRevealed(achievement, achievement.settings.revealed, 0);
			}
		}

		void CheckRevealed(Achievement sender, AchievementSettings[] achsSettings, int initialValue) {
			foreach(var achSettings in achsSettings) {
				CheckRevealed(sender, achSettings, initialValue);
			}
		}

		/// <summary>
		/// Only unrevealed targets are revealed, so achievements that already have progress keep
		/// their stored value.
		/// </summary>
		void CheckRevealed(Achievement sender, AchievementSettings achSettings, int initialValue) {
			var achievement = GetAchievement(achSettings.id);
			if(!achievement.revealed) {
				achievement.Reveal(initialValue);
			}
		}

		/// <summary>
		/// Linear ordinal search; with duplicate ids the first match wins.
		/// </summary>
		bool TryGetAchievementIndex(string achievementID, out int index) {
			for(int i = 0; i < m_achievements.Length; ++i) {
				if(m_achievements[i].settings.id.Equals(achievementID, StringComparison.Ordinal)) {
					index = i;
					return true;
				}
			}
			index = -1;
			return false;
		}
	}
}
