// Part of the Unity engine stand-in: which fields Unity would serialize (public or [SerializeField], instance,
// not [NonSerialized], not readonly, of a serializable type). Used by JsonUtility, Resources and Instantiate.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_serializable = new Dictionary<Type, bool>();

        public static FieldInfo[] Of(Type type)
        {
            if (s_fields.TryGetValue(type, out var fields))
                return fields;
            var list = new List<FieldInfo>();
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                chain.Insert(0, t);
            foreach (var t in chain)
            {
                foreach (var f in t.GetFields(Flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
                        continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                        continue;
                    if (IsSerializable(f.FieldType))
                        list.Add(f);
                }
            }
            fields = list.ToArray();
            s_fields[type] = fields;
            return fields;
        }

        public static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        public static Type ElementType(Type t)
        {
            return t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
        }

        public static bool IsSerializable(Type t)
        {
            if (s_serializable.TryGetValue(t, out bool ok))
                return ok;
            s_serializable[t] = false;   // guards recursive types while deciding
            ok = Decide(t);
            s_serializable[t] = ok;
            return ok;
        }

        static bool Decide(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
                return true;
            if (typeof(Object).IsAssignableFrom(t))
                return true;
            if ((t.IsArray && t.GetArrayRank() == 1) || IsList(t))
            {
                var e = ElementType(t);
                return !e.IsArray && !IsList(e) && IsSerializable(e);
            }
            // Abstract and interface field types are always rejected here, even on fields marked
            // [SerializeReference], which Unity serializes by reference.
            if (t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition || t.IsPointer || typeof(Delegate).IsAssignableFrom(t))
                return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal))
                return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        // Reference types and value types that hold references need a field-by-field copy.
        public static bool IsPlainValue(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
                return true;
            if (!t.IsValueType)
                return false;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.FieldType != t && !IsPlainValue(f.FieldType))
                    return false;
            }
            return true;
        }
    }
}
