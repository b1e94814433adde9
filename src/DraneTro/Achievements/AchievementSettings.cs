using UnityEngine;

namespace DraneTro.Achievements
{
    [CreateAssetMenu(fileName = "Achievement", menuName = "DraneTro/Achievements/Achievement")]
    public class AchievementSettings : ScriptableObject
    {
        #region Fields

        [SerializeField]
        private string m_id;

        [SerializeField]
        private int m_totalSteps = 1;

        [SerializeField]
        private bool m_hidden;

        [SerializeField]
        private AchievementSettings m_next;

        [SerializeField]
        private AchievementSettings[] m_revealed = new AchievementSettings[0];

        [SerializeField]
        private string m_property;

        [SerializeField]
        private string[] m_tags = new string[0];

        #endregion

        #region Calls

        public string id { get { return m_id; } }

        public int totalSteps { get { return m_totalSteps; } }

        /// <summary>
        /// A hidden achievement is revealed only through another one's next or revealed list.
        /// </summary>
        public bool hidden { get { return m_hidden; } }

        /// <summary>
        /// Revealed with the unlocked value when this one unlocks.
        /// </summary>
        public AchievementSettings next { get { return m_next; } }

        /// <summary>
        /// Revealed at 0 when this one unlocks.
        /// </summary>
        public AchievementSettings[] revealed { get { return m_revealed; } }

        public string property { get { return m_property; } }

        public string[] tags { get { return m_tags; } }

        #endregion
    }
}
