/*
 * Implements ISocialManager over PlayGamesPlatform, which the constructor activates with the
 * settings' web client id. Authenticate and GetToken wrap the plugin's callbacks in a Completer,
 * turning a failed sign-in or an empty server auth code into a future failed with SocialException.
 * GetToken then maps completion to the stored code. Both check IsAuthenticated first, so
 * Authenticate returns at once when already signed in and GetToken fails without a sign-in.
 */
using DraneTro.Async;
using DraneTro.Logging;
using GooglePlayGames;

namespace DraneTro.Social.GooglePlay
{
    /// <summary>
    /// Google Play Games sign-in through the Play Games plugin.
    /// </summary>
    public class GooglePlaySocialManager : ISocialManager
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(GooglePlaySocialManager));

        #region Fields

        private readonly PlayGamesPlatform m_platform;

        #endregion

        public GooglePlaySocialManager(GooglePlaySocialSettings settings)
        {
            // Null settings are treated like an empty id: only a warning is logged and null is
            // passed to Activate.
            var webClientId = settings != null ? settings.webClientId : null;
            if (string.IsNullOrEmpty(webClientId))
                m_log.Warn("No web client id set: server tokens are issued for the default client");

            m_platform = PlayGamesPlatform.Activate(webClientId);
        }

        #region ISocialManager

        public bool isAuthenticated
        {
            get { return m_platform.IsAuthenticated(); }
        }

        public Future Authenticate(bool silent)
        {
            // Already signed in: a completed future, with no plugin call.
            if (m_platform.IsAuthenticated())
                return Future.Value();

            var completer = new Completer();
            m_log.DebugFormat("Authenticating ({0})...", silent ? "silent" : "interactive");

            m_platform.Authenticate(silent, status =>
            {
                if (status == SignInStatus.Success)
                {
                    m_log.DebugFormat("Authenticated: {0}", m_platform.userId);
                    completer.Complete();
                }
                else
                {
                    m_log.WarnFormat("Authentication failed: {0}", status);
                    completer.CompleteException(new SocialException("Google Play sign-in failed: " + status));
                }
            });

            return completer.future;
        }

        public Future<string> GetToken()
        {
            if (!m_platform.IsAuthenticated())
                return Future.Error<string>(new SocialException("Not signed in to Google Play"));

            var completer = new Completer();
            // The callback writes the code here, and the Then below reads it only after Complete,
            // so it is set by then.
            string token = null;
            m_platform.RequestServerAuthCode(code =>
            {
                if (string.IsNullOrEmpty(code))
                {
                    completer.CompleteException(new SocialException("Google Play gave no server auth code"));
                    return;
                }
                token = code;
                completer.Complete();
            });

            return completer.future.Then(() => Future.Value(token));
        }

        public Future LogOut()
        {
            // SignOut is wrapped in Future.Run to match the Future return of the interface.
            return Future.Run(() =>
            {
                m_platform.SignOut();
                m_log.Debug("Signed out");
            });
        }

        #endregion
    }
}
