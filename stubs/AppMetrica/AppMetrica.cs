// Stand-in for AppMetrica (AppMetrica analytics SDK, global namespace): records every reported event in standInEvents and writes it to the log.
using System.Collections.Generic;
using System.Linq;

public class AppMetrica
{
    // Stub-only: every ReportEvent call, in order.
    public static readonly List<StandInEvent> standInEvents = new List<StandInEvent>();

    private static readonly IYandexAppMetrica m_instance = new Reporter();

    public static IYandexAppMetrica Instance
    {
        get { return m_instance; }
    }

    public sealed class StandInEvent
    {
        public readonly string message;
        public readonly Dictionary<string, object> parameters; // null for ReportEvent(string)

        public StandInEvent(string message, Dictionary<string, object> parameters)
        {
            this.message = message;
            this.parameters = parameters;
        }

        public override string ToString()
        {
            return parameters == null ? message : message + " " + Format(parameters);
        }

        private static string Format(object value)
        {
            var dictionary = value as Dictionary<string, object>;
            if (dictionary == null)
                return value == null ? "null" : value.ToString();
            return "{" + string.Join(", ", dictionary.Select(p => p.Key + ": " + Format(p.Value))) + "}";
        }
    }

    private sealed class Reporter : IYandexAppMetrica
    {
        /// <summary>
        /// Nothing is sent: each event is only kept in standInEvents and logged, unlike the
        /// AppMetrica SDK, which reports it.
        /// </summary>
        public void ReportEvent(string message)
        {
            Record(new StandInEvent(message, null));
        }

        public void ReportEvent(string message, Dictionary<string, object> parameters)
        {
            Record(new StandInEvent(message, parameters));
        }

        private static void Record(StandInEvent e)
        {
            standInEvents.Add(e);
            UnityEngine.Debug.Log("[AppMetrica] " + e);
        }
    }
}
