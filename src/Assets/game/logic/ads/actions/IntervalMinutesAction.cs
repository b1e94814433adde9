/*
 * Implements a rate-limit rule that allows up to countPerInterval uses per rolling window of value
 * minutes. The rule passes when the oldest recorded use time is at least value minutes old. Each
 * use overwrites the oldest slot with the current time, and when serializeAs names a storage key
 * the array is saved there, so the limit carries over between runs. Views do not count.
 */
using System;
using Assets.game.model.ads;
using DraneTro.Logging;
using DraneTro.Storage;
using DraneTro.Unity;

namespace Assets.game.logic.ads.actions {
    internal class IntervalMinutesAction : IAction {
        private static readonly ILog m_log = LogManager.GetLogger("Ads");

        private readonly AdsActionDef m_def;
        private readonly IStorage m_storage = Locator.Resolve<IStorage>();

        private DateTime[] m_times;

        public IntervalMinutesAction(AdsActionDef def) {
            m_def = def;

            if (m_def.serializeAs != null && m_storage.HasKey(m_def.serializeAs)) {
                m_times = AtomStorage.ParseDateTimeArray(m_storage.GetString(m_def.serializeAs, string.Empty));
            } else {
                // A single slot holding DateTime.MinValue stands for no recorded use, so the first
                // check passes.
                m_times = new[] {DateTime.MinValue};
            }

            if (def.value < 0) {
                throw new ArgumentOutOfRangeException("value", def.value + " at " + name);
            }
        }

        public string name { get { return m_def.name; } }
        
        public bool IsTrue(string caller) {
            // Example: value 30, countPerInterval 2, uses at 10:00 and 10:20. At 10:25 the oldest
            // use is 25 minutes old and the rule fails; at 10:30 it passes.
            var interval = (DateTime.Now - GetMinDefeatAdsWatchTime()).TotalMinutes;
            if (interval >= m_def.value) {
                return true;
            }

            m_log.DebugFormat("{0} locked by {1}: {2} < {3}", caller, m_def.name, Math.Round(interval, 2), m_def.value);
            return false;
        }

        public void OnUse() {
            SetDefeatAdsLastWatchTime(DateTime.Now);
        }

        public void OnView() {
        }

        private DateTime GetMinDefeatAdsWatchTime() {
            var index = GetMinDateIndex(m_times);
            // An empty array yields MinValue, which passes any non-negative interval.
            return index == -1 ? DateTime.MinValue : m_times[index];
        }

        private void SetDefeatAdsLastWatchTime(DateTime dt) {
            // Resizing on every use follows the configured slot count. Growing adds
            // DateTime.MinValue slots, which count as oldest and are overwritten first, while
            // shrinking keeps only the leading entries.
            Array.Resize(ref m_times, m_def.countPerInterval);
            var index = GetMinDateIndex(m_times);
            m_times[index] = dt;

            if (m_def.serializeAs != null) {
                m_log.DebugFormat("Save {0} as {1}", m_def.name, m_def.serializeAs);
                m_storage.SetString(m_def.serializeAs, AtomStorage.Stringify(m_times));
            }
        }

        private static int GetMinDateIndex(DateTime[] arr) {
            var index = -1;
            for (var i = 0; i < arr.Length; ++i) {
                // Ties keep the first index, because only a strictly earlier date replaces it.
                if (index == -1 || arr[i] < arr[index]) {
                    index = i;
                }
            }

            return index;
        }
    }
}
