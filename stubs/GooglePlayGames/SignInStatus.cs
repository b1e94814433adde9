// Stand-in for the Google Play Games sign-in plugin for Unity (GooglePlayGames): the result of a sign-in.
namespace GooglePlayGames
{
    public enum SignInStatus
    {
        Success,
        // A silent sign-in found no player who signed in before on this device.
        UiSignInRequired,
        Canceled
    }
}
