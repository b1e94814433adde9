// Stand-in for the HockeyApp crash reporter SDK for Unity: one recorded crash/exception report.
using System;

namespace HockeyApp
{
    public sealed class CrashReport
    {
        public string appId;
        public string condition;
        public string stackTrace;
        public DateTime time;

        public override string ToString()
        {
            return "[" + appId + "] " + condition;
        }
    }
}
