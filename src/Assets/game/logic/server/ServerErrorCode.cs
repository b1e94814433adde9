/*
 * Three codes: not authenticated, already authenticated, and a general Error.
 */
namespace Assets.game.logic.server
{
    public enum ServerErrorCode
    {
        NotAuthenticated,
        AlreadyAuthenticated,
        Error,
    }
}
