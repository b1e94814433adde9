/*
 * An asset that lists every achievement's settings; it is created from the editor's DraneTro menu
 * and read through achievements.
 */
using UnityEngine;

namespace DraneTro.Achievements
{
    [CreateAssetMenu(fileName = "Achievements", menuName = "DraneTro/Achievements/Achievements")]
    public class AchievementsSettings : ScriptableObject
    {
        #region Fields

        /// <summary>
        /// Initialized empty, so a newly created asset lists no achievements.
        /// </summary>
        [SerializeField]
        private AchievementSettings[] m_achievements = new AchievementSettings[0];

        #endregion

        #region Calls

        public AchievementSettings[] achievements { get { return m_achievements; } }

        #endregion
    }
}
