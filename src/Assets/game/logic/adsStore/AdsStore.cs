/*
 * Keeps integer counters per key in storage atoms under an "as." prefix. Each atom is fetched on
 * first access and cached, so later additions and reads reuse it. Left returns how much of a
 * target remains, clamped at zero: a target of 5 with 3 recorded gives 2, and with 7 recorded
 * gives 0.
 */
using System;
using System.Collections.Generic;
using DraneTro.Async;
using DraneTro.Storage;
using DraneTro.Unity;

namespace Assets.game.logic.adsStore {
    public class AdsStore {
        private readonly IStorage m_storage = Locator.Resolve<IStorage>();
        private Dictionary<string, Atom<int>> m_values = new Dictionary<string, Atom<int>>();

        public void Add(string key, int valueToAdd) {
            GetAtom(key).value += valueToAdd;
        }

        public int Left(string key, int value) {
            return Math.Max(0, value - GetAtom(key).value);
        }

        private Atom<int> GetAtom(string key) {
            Atom<int> atom;
            if (!m_values.TryGetValue(key, out atom)) {
                atom = m_storage.IntValue("as." + key, 0);
                m_values.Add(key, atom);
            }

            return atom;
        }
    }
}
