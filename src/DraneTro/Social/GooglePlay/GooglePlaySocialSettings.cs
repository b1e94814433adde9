using UnityEngine;

namespace DraneTro.Social.GooglePlay
{
    public class GooglePlaySocialSettings : ScriptableObject
    {
        #region Fields

        /// <summary>The OAuth web client id the server auth token is issued for.</summary>
        [SerializeField]
        private string m_webClientId = "";

        #endregion

        #region Calls

        public string webClientId { get { return m_webClientId; } }

        #endregion
    }
}
