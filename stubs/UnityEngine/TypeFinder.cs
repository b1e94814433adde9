// Part of the Unity engine stand-in: finds a type by its full name (prefab files name their components).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Loader;

namespace UnityEngine
{
    internal static class TypeFinder
    {
        static readonly Dictionary<string, Type> s_cache = new Dictionary<string, Type>();

        // Looks in the load context the stand-in itself runs in (tests isolate the game in their own contexts).
        static IEnumerable<Assembly> assemblies
        {
            get
            {
                var context = AssemblyLoadContext.GetLoadContext(typeof(TypeFinder).Assembly);
                return context != null ? context.Assemblies : AppDomain.CurrentDomain.GetAssemblies();
            }
        }

        public static Type Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            if (s_cache.TryGetValue(name, out var type))
                return type;
            foreach (var asm in assemblies)
            {
                type = asm.GetType(name, false);
                if (type != null)
                    break;
            }
            if (type == null)
            {
                // a short name is accepted when the full one is not found
                foreach (var asm in assemblies)
                {
                    Type[] types;
                    try
                    {
                        types = asm.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types;
                    }
                    foreach (var t in types)
                    {
                        if (t != null && t.Name == name && typeof(Object).IsAssignableFrom(t))
                        {
                            type = t;
                            break;
                        }
                    }
                    if (type != null)
                        break;
                }
            }
            s_cache[name] = type;
            return type;
        }
    }
}
