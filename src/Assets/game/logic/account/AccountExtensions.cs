/*
 * Ownership checks on an account: each Has method looks up a key in the matching account
 * collection, and the ItemDef and LevelDef overloads pass the definition's key instead of a raw
 * string. HasChapter has only a string overload. CanSpin tests whether either currency covers its
 * spin fee.
 */
using System.Linq;
using Assets.game.model.item;
using Assets.game.model.levels;

namespace Assets.game.logic.account {
    public static class AccountExtensions {
        public static bool HasKnife(this IAccount account, string knife) {
            return account.knives.value.Contains(knife);
        }

        public static bool HasKnife(this IAccount account, ItemDef knife) {
            return account.knives.value.Contains(knife.key);
        }

        public static bool HasCharacter(this IAccount account, string character) {
            return account.characters.value.Contains(character);
        }

        public static bool HasCharacter(this IAccount account, ItemDef character) {
            return account.characters.value.Contains(character.key);
        }

        public static bool HasBox(this IAccount account, string box) {
            return account.boxes.value.Contains(box);
        }

        public static bool HasBox(this IAccount account, ItemDef box) {
            return account.boxes.value.Contains(box.key);
        }

        public static bool HasLevel(this IAccount account, string level) {
            return account.levels.value.Contains(level);
        }

        public static bool HasLevel(this IAccount account, LevelDef level) {
            return account.levels.value.Contains(level.key);
        }

        public static bool HasChapter(this IAccount account, string chapter) {
            return account.chapters.value.Contains(chapter);
        }

        public static bool CanSpin(this IAccount account) {
            // Either currency suffices and equal amounts count as enough; e.g. gold 50 against a
            // fee of 100 fails, but tickets 1 against a fee of 1 passes, so the result is true.
            return account.gold.value >= account.spinGoldFee.value || account.tickets.value >= account.spinTicketsFee.value;
        }
    }
}
