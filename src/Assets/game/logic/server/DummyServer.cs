/*
 * Implements the server interface with no connection at all. It never reports authentication or
 * server-side changes, and each operation just returns Future.Value() with no side effects.
 */
using DraneTro.Async;

namespace Assets.game.logic.server
{
	public class DummyServer : IServer
	{
		public bool isAuthenticated
		{
			get { return false; }
		}

		public bool isUserDataChangedOnServer
		{
			get { return false; }
		}

		public Future AuthGooglePlay(string token)
		{
			return Future.Value();
		}

		public Future AuthGameCenter(string token)
		{
			return Future.Value();
		}

		public Future LinkVK(string token)
		{
			return Future.Value();
		}

		public Future Logout()
		{
			return Future.Value();
		}

		public Future DownloadUserData()
		{
			return Future.Value();
		}

		public Future UploadUserData()
		{
			return Future.Value();
		}
	}
}
