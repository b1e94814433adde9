/*
 * Tracks one achievement's progress as an integer kept in storage under a key built from its id.
 * -1, the default when nothing is stored, means unrevealed, and reaching totalSteps means
 * unlocked. m_currentSteps is a separately supplied baseline: Increment raises achievementChanged
 * only when the stored value passes it.
 */
namespace DraneTro.Achievements {
	using Storage;

	public class Achievement {
		private readonly IStorage m_storage;
		private readonly AchievementSettings m_settings;
		private int m_currentSteps;
		public event AchievementChanged achievementChanged;

		internal Achievement(AchievementSettings settings, IStorage storage) {
			m_settings = settings;
			m_storage = storage;
		}

		public bool revealed { get { return value >= 0; } }
		public bool unlocked { get { return value >= m_settings.totalSteps; } }
		public int currentSteps { get { return m_currentSteps; } }
		public int value {
			get { return m_storage.GetInt("Ach_" + m_settings.id, -1); }
			private set { m_storage.SetInt("Ach_" + m_settings.id, value); }
		}
		public AchievementSettings settings { get { return m_settings; } }

		/// <summary>
		/// The stored value only grows to meet the new baseline, then is capped; e.g. totalSteps 5,
		/// stored 2, SetCurrentSteps(7) stores 7 and then 5, while the baseline stays 7.
		/// </summary>
		public void SetCurrentSteps(int currentSteps) {
			m_currentSteps = currentSteps;
			if (value < m_currentSteps) {
				value = m_currentSteps;
			}
			if (value > m_settings.totalSteps) {
				value = m_settings.totalSteps;
			}
		}

		/// <summary>
		/// A revealed but not unlocked achievement drops back to 0; the others keep their stored
		/// value.
		/// </summary>
		internal void Reset() {
			if (unlocked || !revealed) {
				return;
			}
			value = 0;
		}

		/// <summary>
		/// Unlike Increment, this overwrites the value and notifies even when the achievement is
		/// already revealed.
		/// </summary>
		internal void Reveal(int initialValue) {
			if (unlocked) {
				return;
			}
			value = initialValue;
			if(achievementChanged != null) {
				achievementChanged(this);
			}
		}

		internal void Increment(int added) {
			if (unlocked || !revealed) {
				return;
			}
			value = value + added;
			if(value > m_currentSteps && achievementChanged != null) {
				achievementChanged(this);
			}
		}

		public override string ToString() {
			return string.Format("[Achievement {0} {1} {2}({3})/{4}]", m_settings.id, unlocked ? "unlocked" : revealed ? "revealed" : "locked", value, m_currentSteps, m_settings.totalSteps);
		}
	}

}
