/*
 * Asset holding options for HockeyAppService: a server URL, empty by default, and whether crashes
 * upload automatically, on by default.
 */
using UnityEngine;

namespace DraneTro.HockeyApp
{
    public class HockeyAppSettings : ScriptableObject
    {
        #region Fields

        [SerializeField]
        private string m_serverUrl = "";

        [SerializeField]
        private bool m_autoUploadCrashes = true;

        #endregion

        #region Calls

        public string serverUrl { get { return m_serverUrl; } }

        public bool autoUploadCrashes { get { return m_autoUploadCrashes; } }

        #endregion
    }
}
