// Stand-in for the Google Play Games sign-in plugin for Unity (GooglePlayGames): stub-only knobs for tests and the host.
namespace GooglePlayGames
{
    /// <summary>
    /// What the local player does: the account that signs in, and how an interactive sign-in ends.
    /// </summary>
    public static class PlayGamesSimulation
    {
        public static string playerId = "local-player";

        // Success, or Canceled to make interactive and silent sign-ins fail.
        public static SignInStatus signInResult = SignInStatus.Success;

        public static string TokenFor(string id)
        {
            return "gp-token:" + id;
        }
    }
}
