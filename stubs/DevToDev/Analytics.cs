// Stand-in for DevToDev.Analytics (devtodev analytics SDK): records every call in standInCalls and writes it to the log.
using System.Collections.Generic;

namespace DevToDev
{
    public static class Analytics
    {
        // Stub-only: every call, in order.
        public static readonly List<StandInCall> standInCalls = new List<StandInCall>();

        private static string m_applicationVersion;

        public static string ApplicationVersion
        {
            get { return m_applicationVersion; }
            set
            {
                m_applicationVersion = value;
                Record(new StandInCall("ApplicationVersion", value, null));
            }
        }

        public static void CurrentLevel(int level)
        {
            Record(new StandInCall("CurrentLevel", level.ToString(), null));
        }

        public static void CustomEvent(string eventName)
        {
            Record(new StandInCall("CustomEvent", eventName, null));
        }

        public static void CustomEvent(string eventName, CustomEventParams eventParams)
        {
            Record(new StandInCall("CustomEvent", eventName, eventParams.parameters));
        }

        /// <summary>
        /// Only records and logs the call; unlike the devtodev SDK, nothing is sent to its servers.
        /// </summary>
        private static void Record(StandInCall call)
        {
            standInCalls.Add(call);
            UnityEngine.Debug.Log("[DevToDev] " + call);
        }
    }
}
