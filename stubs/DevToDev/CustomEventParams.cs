// Stand-in for DevToDev.CustomEventParams (devtodev analytics SDK): the parameters of a custom event.
using System.Collections.Generic;

namespace DevToDev
{
    public class CustomEventParams
    {
        // A repeated key keeps its first place and takes the last value.
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void AddParam(string key, string value)
        {
            parameters[key] = value;
        }

        public void AddParam(string key, int value)
        {
            parameters[key] = value;
        }

        public void AddParam(string key, float value)
        {
            parameters[key] = value;
        }
    }
}
