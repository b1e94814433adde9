/*
 * Sets how a SimulateCurrency position is read; Legacy is the default.
 */
namespace Assets.game.views.currencies
{
    public enum CurrencyPositionType
    {
        Legacy,
        ScreenPoint,
    }
}
