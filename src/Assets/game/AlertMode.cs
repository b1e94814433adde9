/*
 * Two alert modes; IAppRouter.Alert uses Default when none is given.
 */
namespace Assets.game
{
    public enum AlertMode
    {
        Default,
        Ads,
    }
}
