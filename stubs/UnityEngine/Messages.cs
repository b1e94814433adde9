// Part of the Unity engine stand-in: finds and calls message methods (Awake, Update...) by reflection, any
// visibility, walking base types, as Unity does. Exceptions are logged, not thrown, as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Finds a message method by name and argument count, walking base types up to the engine
    /// classes. It caches each lookup, misses included, then invokes the method and logs any
    /// exception it throws.
    /// </summary>
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo> s_cache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Find(Type type, string name, object[] args)
        {
            var key = (type, name);
            if (s_cache.TryGetValue(key, out var m))
                return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                foreach (var candidate in t.GetMethods(Flags))
                {
                    if (candidate.Name != name || candidate.IsGenericMethodDefinition)
                        continue;
                    var ps = candidate.GetParameters();
                    if (ps.Length == args.Length)
                    {
                        m = candidate;
                        break;
                    }
                }
                if (m != null)
                    break;
            }
            s_cache[key] = m;
            return m;
        }

        public static void Send(object target, string name, params object[] args)
        {
            var m = Find(target.GetType(), name, args);
            if (m == null)
                return;
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }
}
