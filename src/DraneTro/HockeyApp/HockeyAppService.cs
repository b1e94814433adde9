/*
 * Connects the crash reporter to the engine log. The constructor starts the reporter with the
 * given settings and subscribes to logMessageReceived. After that, each exception-type message is
 * forwarded with its stack trace.
 */
using DraneTro.Logging;
using UnityEngine;
using CrashReporter = global::HockeyApp.CrashReporter;

namespace DraneTro.HockeyApp
{
    /// <summary>
    /// Starts the crash reporter and sends it every exception the engine logs (unhandled ones included).
    /// </summary>
    public class HockeyAppService
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(HockeyAppService));

        #region Fields

        private readonly string m_appId;

        #endregion

        public HockeyAppService(string appId, HockeyAppSettings settings)
        {
            m_appId = appId;

            var serverUrl = settings != null ? settings.serverUrl : null;
            // Without settings there is no server URL and crashes upload automatically.
            var autoUpload = settings == null || settings.autoUploadCrashes;
            CrashReporter.Start(appId, serverUrl, autoUpload);

            Application.logMessageReceived += OnLogMessageReceived;
            m_log.DebugFormat("Started: {0}", appId);
        }

        public string appId { get { return m_appId; } }

        private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            // Messages from Debug.LogError arrive as Error, not Exception, so they are not
            // reported.
            if (type != LogType.Exception)
                return;

            CrashReporter.ReportException(condition, stackTrace);
        }
    }
}
