/*
 * Caches one Atom per key and creates it on the first Get for that key. Each Atom gets a getter
 * that calls the pull delegate with the key and a setter that calls push with the key and the new
 * value. Repeated Gets for the same key return the same instance.
 */
using System;
using System.Collections.Generic;
using DraneTro.Async;

namespace Assets.game.logic {
  public class AtomCollection<TKey, TValue> {
    readonly Func<TKey, TValue> m_pull;
    readonly Action<TKey, TValue> m_push;
    Dictionary<TKey, Atom<TValue>> m_dict;

    public AtomCollection(Func<TKey, TValue> pull, Action<TKey, TValue> push) {
      m_pull = pull;
      m_push = push;
    }

    public Atom<TValue> Get(TKey key) {
      // The dictionary is created on first use, so a collection that is never queried allocates
      // none.
      if (m_dict == null) {
        m_dict = new Dictionary<TKey, Atom<TValue>>();
      }
      Atom<TValue> atom;
      if (!m_dict.TryGetValue(key, out atom)) {
        m_dict.Add(key, atom = Atom.Func(() => m_pull(key), (next) => m_push(key, next)));
      }
      return atom;
    }
  }
}
