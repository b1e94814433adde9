/*
 * Six award kinds: two currencies, three item kinds, and Level.
 */
namespace Assets.game.model.shared.award
{
    public enum AwardType
    {
        Gold,
        Ticket,
        Knife,
        Character,
        Box,
        Level
    }
}
