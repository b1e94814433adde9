using OEPFramework;

namespace Assets.game.model.shared.price {
    /// <summary>
    /// Gold, ticket and ads prices use amount; real prices come from the store by item key.
    /// </summary>
    public class PriceDef {
        public PriceType type;
        public int amount;

        public PriceDef() { }

        public PriceDef(RawNode config) {
            // Unknown type strings throw ArgumentOutOfRangeException.
            type = PriceUtils.GetPriceType(config.GetString("type"));
            amount = config.GetInt("amount", 0);
        }

        public static PriceDef NewNone() {
            return new PriceDef {
                type = PriceType.None
            };
        }

        public static PriceDef NewReal() {
            return new PriceDef {
                type = PriceType.Real
            };
        }
    }
}
