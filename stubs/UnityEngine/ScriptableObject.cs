// Stand-in for UnityEngine.ScriptableObject (Unity engine): data assets; CreateInstance sends Awake and OnEnable.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = CreateSilently(type);
            if (so != null)
                SendCreated(so);
            return so;
        }

        // Made without messages, so the loader can fill fields before Awake/OnEnable.
        internal static ScriptableObject CreateSilently(Type type)
        {
            if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
                return null;
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        internal static void SendCreated(ScriptableObject so)
        {
            Messages.Send(so, "Awake");
            Messages.Send(so, "OnEnable");
        }
    }
}
