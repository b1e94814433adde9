using DraneTro.Async;

namespace DraneTro.Social
{
    /// <summary>
    /// A platform sign-in. Failures (including a cancelled sign-in) fail the futures with SocialException.
    /// </summary>
    public interface ISocialManager
    {
        bool isAuthenticated { get; }

        /// <summary>silent: no UI; succeeds only for a player who signed in before on this device.</summary>
        Future Authenticate(bool silent);

        /// <summary>A token for the signed-in player, for the game's server.</summary>
        Future<string> GetToken();

        Future LogOut();
    }
}
