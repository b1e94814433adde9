/*
 * Keeps per-step tutorial completion flags in local storage. Get hands out one cached Item per
 * key. Each Item reads and writes its flag directly in storage on every access, so the flag
 * persists beyond the Item object.
 */
using System.Collections.Generic;
using DraneTro.Logging;
using DraneTro.Storage;
using DraneTro.Unity;

namespace Assets.game.logic.tutorial {
    internal class Tutorial {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(Tutorial));
        private readonly IStorage m_localStorage = Locator.Resolve<IStorage>(Defines.ServiceNames.LocalStorage);
        private readonly Dictionary<string, Item> m_items = new Dictionary<string, Item>();

        /// <summary>
        /// Creates the Item on first request and returns the same instance afterwards.
        /// </summary>
        public Item Get(string key) {
            Item item;
            if (!m_items.TryGetValue(key, out item)) {
                m_items.Add(key, item = new Item(m_localStorage, key));
            }
            return item;
        }

        public class Item {
            private readonly IStorage m_localStorage;
            private readonly string m_key;

            public Item(IStorage localStorage, string key) {
                m_localStorage = localStorage;
                m_key = "Tutor." + key;
            }

            public bool completed {
                // Only a stored 1 counts as completed; a missing value or any other value reads as
                // false.
                get { return m_localStorage.GetInt(m_key, 0) == 1; }
                private set { m_localStorage.SetInt(m_key, value ? 1 : 0); }
            }

            public void Complete() {
                // Returns early when already completed, so the debug log is written only on the
                // change to completed.
                if (completed) {
                    return;
                }

                completed = true;
                Tutorial.m_log.DebugFormat("Tutorial {0} completed", m_key);
            }
        }
    }
}
