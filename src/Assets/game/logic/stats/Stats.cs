/*
 * Keeps play statistics in storage. Each construction increments the stored session count, and
 * Start/Stop pairs add up total play time in minutes under "stats.sl". Start loads the stored
 * total and marks the resume moment; Stop writes that total plus the time since Start. Both check
 * m_tracking, so repeated calls are no-ops.
 */
using System;
using DraneTro.Storage;
using DraneTro.Unity;

namespace Assets.game.logic.stats {
    public class Stats {
        private readonly IStorage m_storage = Locator.Resolve<IStorage>();
        private DateTime m_currentResumeStartTime = DateTime.Now;
        private DateTime m_sessionStartTime = DateTime.Now;
        private bool m_tracking;
        private float m_startTotalSessionLengthMinutes;
        private int m_sessionsCount;

        public Stats() {
            // A stored Int32.MaxValue - 1 stays there instead of climbing further.
            m_sessionsCount = Math.Min(m_storage.GetInt("stats.sc", 0) + 1, Int32.MaxValue - 1);
            m_storage.SetInt("stats.sc", m_sessionsCount);
        }

        public int sessionsCount {
            get { return m_sessionsCount; }
        }

        public TimeSpan currentSessionTimeSpan {
            get { return DateTime.Now - m_sessionStartTime; }
        }

        public TimeSpan currentResumeTimeSpan {
            get { return DateTime.Now - m_currentResumeStartTime; }
        }

        public TimeSpan totalSessionsTimeSpan {
            // Before the first Start the loaded total is 0; after Stop the resume span keeps
            // growing from the last Start.
            get { return TimeSpan.FromMinutes(m_startTotalSessionLengthMinutes) + currentResumeTimeSpan; }
        }

        public void Start() {
            if (m_tracking) {
                return;
            }

            m_tracking = true;
            m_currentResumeStartTime = DateTime.Now;
            m_startTotalSessionLengthMinutes = m_storage.GetFloat("stats.sl", 0);
        }

        public void Stop() {
            if (!m_tracking) {
                return;
            }

            m_tracking = false;
            // Example: 12.5 stored minutes plus 90 s since Start saves 14.0, rounded to three
            // decimals.
            m_storage.SetFloat("stats.sl", (float)Math.Round(totalSessionsTimeSpan.TotalMinutes, 3));
        }
    }
}
