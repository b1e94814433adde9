/*
 * Wraps an ItemSetsDef's array of item sets and exposes the count, the array itself and a lookup
 * by key that returns null when no set matches.
 */
using System;
using Assets.game.model.itemSet;

namespace Assets.game.logic.itemsSetsRepo {
  public class ItemSetsRepo {
    readonly ItemSetsDef m_def;

    public ItemSetsRepo(ItemSetsDef def) {
      m_def = def;
    }

    public int setsCount {
      get {
        return m_def.sets.Length;
      }
    }

    public ItemSetDef[] GetItemsSets() {
      return m_def.sets;
    }

    public ItemSetDef GetItemSet(string key) {
      return Array.Find(m_def.sets, s => s.key == key);
    }
  }
}
