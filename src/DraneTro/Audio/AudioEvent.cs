using UnityEngine;

namespace DraneTro.Audio
{
    /// <summary>
    /// A sound the game plays by name (the asset's name, e.g. "MenuTheme" for Resources "Audios/MenuTheme"):
    /// its group ("music" or "effect"), the clips to pick from and whether it loops.
    /// </summary>
    public class AudioEvent : ScriptableObject
    {
        #region Fields

        [SerializeField]
        private string m_group = "effect";

        [SerializeField]
        private AudioClip[] m_clips = new AudioClip[0];

        [SerializeField]
        private bool m_loop;

        #endregion

        #region Calls

        public string group { get { return m_group; } }

        public AudioClip[] clips { get { return m_clips; } }

        public bool loop { get { return m_loop; } }

        #endregion
    }
}
