// Stand-in helper for the devtodev analytics SDK (not an SDK type): one recorded call of DevToDev.Analytics.
using System.Collections.Generic;
using System.Linq;

namespace DevToDev
{
    public sealed class StandInCall
    {
        public readonly string method;       // "ApplicationVersion", "CurrentLevel" or "CustomEvent"
        public readonly string argument;     // the version, the level or the event name
        public readonly Dictionary<string, object> parameters; // CustomEvent parameters in AddParam order, else empty

        public StandInCall(string method, string argument, Dictionary<string, object> parameters)
        {
            this.method = method;
            this.argument = argument;
            this.parameters = parameters != null
                ? new Dictionary<string, object>(parameters)
                : new Dictionary<string, object>();
        }

        public override string ToString()
        {
            var text = method + "(" + argument;
            if (parameters.Count > 0)
                text += ", {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
            return text + ")";
        }
    }
}
