/*
 * Three alert box buttons; where AlertButton has Cancel, this enum has Close.
 */
namespace Assets.game.scenes.alertBox
{
    public enum AlertBoxButton
    {
        Close,
        Positive,
        Negative,
    }
}
