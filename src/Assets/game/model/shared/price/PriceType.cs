/*
 * The ways something can be priced: None, Real, Ads, Gold or Ticket.
 */
namespace Assets.game.model.shared.price
{
    public enum PriceType
    {
        None,
        Real,
        Ads,
        Gold,
        Ticket,
    }
}
