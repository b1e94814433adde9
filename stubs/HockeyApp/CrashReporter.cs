// Stand-in for the HockeyApp crash reporter SDK for Unity: records the reports it is given in `reports` and logs them;
// nothing is sent anywhere.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HockeyApp
{
    public static class CrashReporter
    {
        static readonly List<CrashReport> s_reports = new List<CrashReport>();
        static string s_appId;

        // Stub-only: every report given since start.
        public static IList<CrashReport> reports
        {
            get { return s_reports.AsReadOnly(); }
        }

        public static void Start(string appId, string serverUrl, bool autoUploadCrashes)
        {
            s_appId = appId ?? "";
            Debug.Log("[HockeyApp] started for app " + s_appId +
                      (string.IsNullOrEmpty(serverUrl) ? "" : " at " + serverUrl) +
                      (autoUploadCrashes ? ", auto upload" : ""));
        }

        public static void ReportException(string condition, string stackTrace)
        {
            if (s_appId == null)
                throw new InvalidOperationException("CrashReporter.Start was not called.");

            var report = new CrashReport
            {
                appId = s_appId,
                condition = condition,
                stackTrace = stackTrace,
                time = DateTime.UtcNow
            };
            s_reports.Add(report);
            // Plain Log: a report must not come back as a new exception report.
            Debug.Log("[HockeyApp] crash report: " + condition);
        }
    }
}
