/*
 * Keeps a name-keyed registry of audio events, one cached player per event name, and cached
 * per-group mute flags backed by PlayerPrefs. Init should run first: it empties all three caches,
 * registers the events and loads each event's group mute flag. GetPlayer returns cached players,
 * creating and storing one on first use. SetGroupMuted writes a changed flag to both the cache and
 * PlayerPrefs and then raises groupMutedChanged.
 */
using System;
using System.Collections.Generic;
using DraneTro.Logging;
using UnityEngine;

namespace DraneTro.Audio
{
    /// <summary>
    /// Audio events by name and mute state per group ("music", "effect"). The mute state is kept in PlayerPrefs
    /// "Audio.muted.&lt;group&gt;" and read back by Init.
    /// </summary>
    public static class Audio
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(Audio));

        private const string MUTED_PREF = "Audio.muted.";

        #region Fields

        private static readonly Dictionary<string, AudioEvent> m_events = new Dictionary<string, AudioEvent>();
        private static readonly Dictionary<string, AudioPlayer> m_players = new Dictionary<string, AudioPlayer>();
        private static readonly Dictionary<string, bool> m_muted = new Dictionary<string, bool>();

        #endregion

        #region Calls

        public static event Action<string, bool> groupMutedChanged;

        public static void Init(AudioEvent[] events)
        {
            if (events == null)
                throw new ArgumentNullException("events");

            // Clearing m_muted as well makes the mute flags reload from PlayerPrefs instead of
            // keeping values cached before this Init.
            m_events.Clear();
            m_players.Clear();
            m_muted.Clear();

            foreach (var e in events)
            {
                if (e == null)
                {
                    m_log.Warn("Init: a missing audio event is skipped");
                    continue;
                }
                // A later event with the same name replaces an earlier one. The isGroupMuted call
                // only fills the mute cache, and its result is unused.
                m_events[e.name] = e;
                isGroupMuted(e.group);
            }

            m_log.DebugFormat("Initialized: {0} events", m_events.Count);
        }

        public static AudioPlayer GetPlayer(string eventName)
        {
            AudioPlayer player;
            if (eventName != null && m_players.TryGetValue(eventName, out player))
                return player;

            AudioEvent audioEvent = null;
            if (eventName == null || !m_events.TryGetValue(eventName, out audioEvent))
                m_log.WarnFormat("Unknown audio event: {0}", eventName);

            // Unknown or null names still get a player with a null event, but that player is not
            // cached, so each such call builds a new one.
            player = new AudioPlayer(audioEvent, eventName);
            if (audioEvent != null)
                m_players[eventName] = player;
            return player;
        }

        public static AudioPlayer GetPlayer(AudioEvent audioEvent)
        {
            if (audioEvent == null)
            {
                m_log.Warn("GetPlayer: no audio event");
                return new AudioPlayer(null, null);
            }

            AudioPlayer player;
            // The cached player is reused only if it wraps this same event instance. A different
            // event under the same name replaces the cache entry.
            if (m_players.TryGetValue(audioEvent.name, out player) && player.audioEvent == audioEvent)
                return player;

            player = new AudioPlayer(audioEvent, audioEvent.name);
            m_players[audioEvent.name] = player;
            return player;
        }

        public static bool isGroupMuted(string group)
        {
            if (group == null)
                return false;

            bool muted;
            if (!m_muted.TryGetValue(group, out muted))
            {
                muted = PlayerPrefs.GetInt(MUTED_PREF + group, 0) != 0;
                m_muted[group] = muted;
            }
            return muted;
        }

        public static void SetGroupMuted(string group, bool muted)
        {
            if (group == null)
                throw new ArgumentNullException("group");

            // Going through isGroupMuted first loads an uncached flag from PlayerPrefs, so an
            // unchanged value skips the write and the event.
            if (isGroupMuted(group) == muted)
                return;

            m_muted[group] = muted;
            PlayerPrefs.SetInt(MUTED_PREF + group, muted ? 1 : 0);
            m_log.DebugFormat("Group {0} {1}", group, muted ? "muted" : "unmuted");

            if (groupMutedChanged != null)
                groupMutedChanged(group, muted);
        }

        #endregion
    }
}
