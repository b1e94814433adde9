/*
 * Looks up item definitions by key from an ItemRepoDef that holds separate knife, character and
 * box arrays. Counts and arrays are read straight from the def, and the arrays returned are the
 * def's own. Lookups by key throw ArgumentException when nothing matches, rather than returning
 * null.
 */
using System;
using Assets.game.model.item;
using Assets.game.model.shared.award;

namespace Assets.game.logic.itemRepo {
  public class ItemRepo {
    readonly ItemRepoDef m_def;

    public ItemRepo(ItemRepoDef def) {
      m_def = def;
    }

    public int knivesCount {
      get { return m_def.knives.Length; }
    }

    public int charactersCount {
      get { return m_def.characters.Length; }
    }

    public int boxesCount {
      get { return m_def.boxes.Length; }
    }

    public ItemDef[] GetKnives() {
      return m_def.knives;
    }

    public ItemDef[] GetCharacters() {
      return m_def.characters;
    }

    public ItemDef[] GetBoxes() {
      return m_def.boxes;
    }

    public ItemDef GetItem(AwardDef award) {
      // Only Box, Character and Knife awards map to items; Gold, Ticket or any other type throws
      // an ArgumentException with no message.
      switch (award.type) {
        case AwardType.Box:
          return GetBox(award.awardKey);
        case AwardType.Character:
          return GetCharacter(award.awardKey);
        case AwardType.Knife:
          return GetKnife(award.awardKey);
        default:
          throw new ArgumentException();
      }
    }

    public ItemDef GetKnife(string knife) {
      return FindItem(m_def.knives, knife, "Knife");
    }

    public ItemDef GetCharacter(string chracter) {
      return FindItem(m_def.characters, chracter, "Character");
    }

    public ItemDef GetBox(string box) {
      return FindItem(m_def.boxes, box, "Box");
    }

    static ItemDef FindItem(ItemDef[] items, string key, string type) {
      // Linear scan in array order, so if keys repeat the first match wins. A miss gives a message
      // such as "Unknown Knife - x".
      var it = Array.Find(items, o => o.key == key);
      if (it == null) {
        throw new ArgumentException("Unknown " + type + " - " + key);
      }
      return it;
    }
  }
}
