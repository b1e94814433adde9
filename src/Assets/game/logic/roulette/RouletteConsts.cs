/*
 * Holds the constant AMOUNT_GOLD_MULTIPLIED, whose string value is gold.
 */
namespace Assets.game.logic.roulette
{
    public static class RouletteConsts
    {
        public const string AMOUNT_GOLD_MULTIPLIED = "gold";
    }
}
