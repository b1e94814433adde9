/*
 * Maps price type strings from config to PriceType values and back; both switches cover the same
 * five keys, so converting a key to a type and back returns the original key.
 */
using System;

namespace Assets.game.model.shared.price {
    public static class PriceUtils {

        /// <summary>
        /// Unknown or null keys throw ArgumentOutOfRangeException naming only the parameter, not
        /// the bad key.
        /// </summary>
        public static PriceType GetPriceType(string key) {
            switch (key) {
                case "none":
                    return PriceType.None;
                case "real":
                    return PriceType.Real;
                case "gold":
                    return PriceType.Gold;
                case "ticket":
                    return PriceType.Ticket;
                case "ads":
                    return PriceType.Ads;
                default:
                    throw new ArgumentOutOfRangeException("key");
            }
        }

        /// <summary>
        /// An undefined enum value, such as one cast from an out-of-range int, throws.
        /// </summary>
        public static string GetPriceTypeKey(PriceType type) {
            switch (type) {
                case PriceType.None:
                    return "none";
                case PriceType.Real:
                    return "real";
                case PriceType.Gold:
                    return "gold";
                case PriceType.Ticket:
                    return "ticket";
                case PriceType.Ads:
                    return "ads";
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }
    }
}
