/*
 * Declares server session calls: sign-in with a platform token, logout, user data download and
 * upload, and VK linking, each returning a Future.
 */
using DraneTro.Async;

namespace Assets.game.logic.server
{
    public interface IServer
    {
        bool isAuthenticated { get; }

        bool isUserDataChangedOnServer { get; }

        Future AuthGooglePlay(string token);
        Future AuthGameCenter(string token);

        Future Logout();

        Future DownloadUserData();

        Future UploadUserData();

        Future LinkVK(string token);
    }
}
