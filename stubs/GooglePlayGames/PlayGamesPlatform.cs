// Stand-in for the Google Play Games sign-in plugin for Unity (GooglePlayGames): signs in one local player
// (PlayGamesSimulation.playerId) and issues a server auth code "gp-token:<playerId>" for it; callbacks come a frame later.
using System;
using UnityEngine;

namespace GooglePlayGames
{
    public sealed class PlayGamesPlatform
    {
        // The player who last signed in on this device; silent sign-in needs it.
        const string SIGNED_IN_PREF = "GooglePlayGames.signedInPlayer";

        static PlayGamesPlatform s_instance;

        string m_userId;

        PlayGamesPlatform()
        {
        }

        /// <summary>Makes the plugin the active platform; webClientId is the client server auth codes are for.</summary>
        public static PlayGamesPlatform Activate(string webClientId)
        {
            if (s_instance == null)
                s_instance = new PlayGamesPlatform();
            return s_instance;
        }

        public string userId
        {
            get { return m_userId; }
        }

        public bool IsAuthenticated()
        {
            return m_userId != null;
        }

        public void Authenticate(bool silent, Action<SignInStatus> callback)
        {
            var player = PlayGamesSimulation.playerId;
            var status = PlayGamesSimulation.signInResult;
            if (status == SignInStatus.Success && silent && PlayerPrefs.GetString(SIGNED_IN_PREF, "") != player)
                status = SignInStatus.UiSignInRequired;

            StandInNextFrame.Run(() =>
            {
                if (status == SignInStatus.Success)
                {
                    m_userId = player;
                    PlayerPrefs.SetString(SIGNED_IN_PREF, player);
                }
                Debug.Log("[GooglePlayGames] " + (silent ? "silent" : "interactive") + " sign-in: " + status +
                          (status == SignInStatus.Success ? " (" + player + ")" : ""));
                if (callback != null)
                    callback(status);
            });
        }

        /// <summary>Hands a one-time code for the signed-in player to the callback, or null when signed out.</summary>
        public void RequestServerAuthCode(Action<string> callback)
        {
            var player = m_userId;
            StandInNextFrame.Run(() =>
            {
                if (callback != null)
                    callback(player != null ? PlayGamesSimulation.TokenFor(player) : null);
            });
        }

        public void SignOut()
        {
            m_userId = null;
            PlayerPrefs.DeleteKey(SIGNED_IN_PREF);
            Debug.Log("[GooglePlayGames] signed out");
        }
    }
}
