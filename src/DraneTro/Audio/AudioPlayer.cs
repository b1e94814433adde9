using DraneTro.Logging;
using UnityEngine;

namespace DraneTro.Audio
{
    /// <summary>
    /// Plays one AudioEvent. There is no sound output here: a play picks a clip and is logged; while the
    /// event's group is muted it plays silently. A looped event keeps playing until Stop; a one-shot ends at once.
    /// </summary>
    public class AudioPlayer
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(AudioPlayer));

        #region Fields

        private readonly AudioEvent m_event;
        private readonly string m_name;
        private bool m_playing;
        private AudioClip m_clip;

        #endregion

        internal AudioPlayer(AudioEvent audioEvent, string name)
        {
            m_event = audioEvent;
            m_name = name;
        }

        #region Calls

        public string name { get { return m_name; } }

        public AudioEvent audioEvent { get { return m_event; } }

        public bool isPlaying { get { return m_playing; } }

        public AudioClip clip { get { return m_clip; } }

        public void Play()
        {
            if (m_event == null)
            {
                m_log.WarnFormat("Play: no audio event {0}", m_name);
                return;
            }

            var clips = m_event.clips;
            m_clip = clips != null && clips.Length > 0 ? clips[Random.Range(0, clips.Length)] : null;
            m_playing = m_event.loop;

            var muted = Audio.isGroupMuted(m_event.group);
            m_log.DebugFormat("Play {0} ({1}{2}{3})", m_name, m_event.group,
                m_event.loop ? ", loop" : "", muted ? ", muted" : "");
        }

        public void Stop()
        {
            if (!m_playing)
                return;

            m_playing = false;
            m_log.DebugFormat("Stop {0}", m_name);
        }

        #endregion
    }
}
