/*
 * Describes one award: gold and ticket awards carry an amount, while knife, character, box and
 * level awards carry an item key. Awards come from config nodes or from the factory methods.
 * Equals and GetHashCode compare only the part that matters for each type. AwardUtils converts
 * between AwardType values and the lowercase config keys.
 */
using System;
using OEPFramework;

// ReSharper disable InconsistentNaming

namespace Assets.game.model.shared.award {
    public class AwardDef : IEquatable<AwardDef> {
        public AwardType type;
        public int amount;
        public string awardKey;

        public AwardDef() { }

        public AwardDef(RawNode config) {
            type = AwardUtils.GetAwardType(config.GetString("type"));
            // A config award without an amount counts as 1.
            amount = config.GetInt("amount", 1);
            // The nested fallbacks give precedence to knife, then level, then box, then character;
            // with none of them present awardKey falls back to string.Empty.
            awardKey = config.GetString("knife", config.GetString("level", config.GetString("box", config.GetString("character", string.Empty))));
        }

        /// <summary>
        /// The gold and ticket factories leave awardKey null, while the keyed factories below leave
        /// amount at 0, unlike the config constructor's default of 1.
        /// </summary>
        public static AwardDef NewGoldAward(int amount) {
            return new AwardDef {
                type = AwardType.Gold,
                amount = amount
            };
        }

        public static AwardDef NewTicketAward(int amount) {
            return new AwardDef {
                type = AwardType.Ticket,
                amount = amount
            };
        }

        public static AwardDef NewKnifeAward(string knife) {
            return new AwardDef {
                type = AwardType.Knife,
                awardKey = knife
            };
        }

        public static AwardDef NewCharacterAward(string character) {
            return new AwardDef {
                type = AwardType.Character,
                awardKey = character
            };
        }

        public static AwardDef NewBoxAward(string box) {
            return new AwardDef {
                type = AwardType.Box,
                awardKey = box
            };
        }

        public static AwardDef NewLevelAward(string level) {
            return new AwardDef {
                type = AwardType.Level,
                awardKey = level
            };
        }

        /// <summary>
        /// Unknown type values fall back to object.ToString; keyed awards show the key under their
        /// own type's label.
        /// </summary>
        public override string ToString() {
            switch (type) {
                case AwardType.Gold:
                case AwardType.Ticket:
                    return string.Format("[{0}: amount={1}]", type, amount);
                case AwardType.Knife:
                    return string.Format("[{0}: knife={1}]", type, awardKey);
                case AwardType.Character:
                    return string.Format("[{0}: character={1}]", type, awardKey);
                case AwardType.Box:
                    return string.Format("[{0}: box={1}]", type, awardKey);
                case AwardType.Level:
                    return string.Format("[{0}: level={1}]", type, awardKey);
                default:
                    return base.ToString();
            }
        }

        /// <summary>
        /// Equality follows the award's type: two gold awards are equal only when their amounts
        /// match, while two knife awards are equal when their keys match even if their amounts
        /// differ.
        /// </summary>
        public bool Equals(AwardDef other) {
            if (type != other.type) {
                return false;
            }

            if (type == AwardType.Gold || type == AwardType.Ticket) {
                return amount == other.amount;
            }

            return awardKey == other.awardKey;
        }

        /// <summary>
        /// Agrees with Equals, so sets and Union treat equal awards as one.
        /// </summary>
        public override int GetHashCode() {
            // Gold and ticket hash their amount, and other types hash the key, with null treated
            // like an empty key; the type is multiplied by 397 before the XOR so that equal parts
            // of different types usually hash apart.
            var part = type == AwardType.Gold || type == AwardType.Ticket ? amount : (awardKey ?? string.Empty).GetHashCode();
            return ((int)type * 397) ^ part;
        }
    }

    public static class AwardUtils {

        /// <summary>
        /// Inverse of GetAwardType; the keys match the strings the config constructor reads.
        /// </summary>
        public static string GetAwardTypeKey(this AwardType type) {
            switch (type) {
                case AwardType.Gold:
                    return "gold";
                case AwardType.Ticket:
                    return "ticket";
                case AwardType.Knife:
                    return "knife";
                case AwardType.Character:
                    return "character";
                case AwardType.Box:
                    return "box";
                case AwardType.Level:
                    return "level";
                default:
                    throw new ArgumentOutOfRangeException("type", type.ToString());
            }
        }

        /// <summary>
        /// Unknown keys, including null, throw ArgumentOutOfRangeException with the key in its
        /// message.
        /// </summary>
        public static AwardType GetAwardType(string key) {
            switch (key) {
                case "gold":
                    return AwardType.Gold;
                case "ticket":
                    return AwardType.Ticket;
                case "knife":
                    return AwardType.Knife;
                case "character":
                    return AwardType.Character;
                case "box":
                    return AwardType.Box;
                case "level":
                    return AwardType.Level;
                default:
                    throw new ArgumentOutOfRangeException("key", key);
            }
        }
    }
}
