// Stand-in for UnityEngine.JsonUtility (Unity engine), and the JSON-to-fields code that Resources and the prefab
// loader share with it: JSON keys are serialized field names; absent keys keep the field's value.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Creates or overwrites objects from JSON. FromJson builds an instance, allowing non-public
    /// constructors, and hands it to JsonFill.Overwrite. Overwrite walks the serialized fields,
    /// converts each present key by the field's type, recurses into nested values up to ten levels
    /// deep, and then calls OnAfterDeserialize. With unityDefaults set, missing fields get empty
    /// strings, empty lists and new objects. With a prefab loader, local references are deferred to
    /// the loader, and object specs become child objects under the owner.
    /// </summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
            var target = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, target);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json))
                return;
            using (var doc = JsonFill.Parse(json))
                new JsonFill(false, null, null).Overwrite(objectToOverwrite, doc.RootElement, 0);
        }
    }

    // Fills serialized fields from JSON. unityDefaults: null strings, arrays, lists and [Serializable] values
    // become empty ones, as Unity's serializer leaves them (assets and prefabs). prefab: reference fields get
    // children built from specs, or blank placeholders, under owner.
    internal sealed class JsonFill
    {
        const int MaxDepth = 10;

        readonly bool m_unityDefaults;
        readonly PrefabLoader m_prefab;
        readonly GameObject m_owner;

        public JsonFill(bool unityDefaults, PrefabLoader prefab, GameObject owner)
        {
            m_unityDefaults = unityDefaults;
            m_prefab = prefab;
            m_owner = owner;
        }

        public static JsonDocument Parse(string json)
        {
            return JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
        }

        public void Overwrite(object target, JsonElement? json, int depth)
        {
            if (depth > MaxDepth)
                return;
            bool hasObject = json.HasValue && json.Value.ValueKind == JsonValueKind.Object;
            foreach (var f in SerializedFields.Of(target.GetType()))
            {
                var current = f.GetValue(target);
                if (hasObject && json.Value.TryGetProperty(f.Name, out var value))
                {
                    if (m_prefab != null && PrefabLoader.IsLocalRef(value) && typeof(Object).IsAssignableFrom(f.FieldType))
                        m_prefab.DeferLocalRef(value.GetString(), f.FieldType, found => f.SetValue(target, found));
                    else
                        f.SetValue(target, Read(value, f.FieldType, current, f.Name, depth));
                }
                else if (m_unityDefaults)
                {
                    if (current == null)
                        f.SetValue(target, Default(f.FieldType, f.Name, depth));
                    else if (!(current is Object) && !SerializedFields.IsPlainValue(f.FieldType) && !(current is IList))
                    {
                        Overwrite(current, null, depth + 1);
                        if (f.FieldType.IsValueType)
                            f.SetValue(target, current);
                    }
                }
            }
            if (target is ISerializationCallbackReceiver r)
                r.OnAfterDeserialize();
        }

        object Read(JsonElement e, Type type, object existing, string name, int depth)
        {
            if (e.ValueKind == JsonValueKind.Null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string))
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (type == typeof(bool))
            {
                if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False)
                    return e.GetBoolean();
                if (e.ValueKind == JsonValueKind.Number)
                    return e.GetDouble() != 0;
                return bool.Parse(e.GetString());
            }
            if (type.IsEnum)
            {
                if (e.ValueKind == JsonValueKind.String)
                    return Enum.Parse(type, e.GetString(), true);
                return Enum.ToObject(type, e.GetInt64());
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                if (e.ValueKind == JsonValueKind.String)
                {
                    var s = e.GetString();
                    return type == typeof(char) ? (object)(s.Length > 0 ? s[0] : '\0') : Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
                }
                if (type == typeof(float) || type == typeof(double))
                    return Convert.ChangeType(e.GetDouble(), type, CultureInfo.InvariantCulture);
                return Convert.ChangeType(e.GetDecimal(), type, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(type))
                return ReadReference(e, type, name, depth);
            if (type.IsArray || SerializedFields.IsList(type))
                return ReadList(e, type, existing, name, depth);
            if (e.ValueKind != JsonValueKind.Object)
                return existing;
            var instance = existing ?? Activator.CreateInstance(type, true);
            Overwrite(instance, e, depth + 1);
            return instance;
        }

        object ReadReference(JsonElement e, Type type, string name, int depth)
        {
            // A string is taken as a Resources path and loaded, unlike Unity's JsonUtility, which
            // stores object references as instance IDs rather than paths.
            if (e.ValueKind == JsonValueKind.String)
                return LoadAsset(e.GetString(), type);
            if (e.ValueKind != JsonValueKind.Object)
                return null;
            if (m_prefab != null && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
                return m_prefab.BuildChildValue(e, type, name, m_owner, depth);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var so = ScriptableObject.CreateSilently(type);
                if (so == null)
                    return null;
                so.name = name;
                Overwrite(so, e, depth + 1);
                ScriptableObject.SendCreated(so);
                return so;
            }
            return null;
        }

        // A reference given as a Resources path: a prefab (or a component on its root) or any other asset.
        public static Object LoadAsset(string path, Type type)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = Resources.Load<GameObject>(path);
                if ((object)go == null)
                    return null;
                return type == typeof(GameObject) ? (Object)go : go.GetComponent(type);
            }
            return Resources.Load(path, type);
        }

        object ReadList(JsonElement e, Type type, object existing, string name, int depth)
        {
            var et = SerializedFields.ElementType(type);
            var items = new List<object>();
            var localRefs = new List<int>();
            if (e.ValueKind == JsonValueKind.Array)
            {
                int i = 0;
                foreach (var item in e.EnumerateArray())
                {
                    if (m_prefab != null && PrefabLoader.IsLocalRef(item) && typeof(Object).IsAssignableFrom(et))
                    {
                        localRefs.Add(i++);
                        items.Add(null);
                        continue;
                    }
                    items.Add(Read(item, et, null, name + i++, depth));
                }
                if (localRefs.Count > 0)
                {
                    var list = (IList)MakeList(type, et, items);
                    foreach (var index in localRefs)
                        m_prefab.DeferLocalRef(e[index].GetString(), et, found => list[index] = found);
                    return list;
                }
            }
            else if (e.ValueKind == JsonValueKind.Number)
            {
                int n = e.GetInt32();
                for (int i = 0; i < n; i++)
                    items.Add(ElementDefault(et, name + i, depth));
            }
            else
                return existing;
            return MakeList(type, et, items);
        }

        static object MakeList(Type type, Type et, List<object> items)
        {
            if (type.IsArray)
            {
                var arr = Array.CreateInstance(et, items.Count);
                for (int i = 0; i < items.Count; i++)
                    arr.SetValue(items[i], i);
                return arr;
            }
            var list = (IList)Activator.CreateInstance(type);
            foreach (var item in items)
                list.Add(item);
            return list;
        }

        object ElementDefault(Type et, string name, int depth)
        {
            if (typeof(Object).IsAssignableFrom(et))
                return m_prefab != null ? m_prefab.Placeholder(et, name, m_owner, depth) : null;
            var d = Default(et, name, depth);
            return d ?? (et.IsValueType ? Activator.CreateInstance(et) : null);
        }

        object Default(Type type, string name, int depth)
        {
            if (type == typeof(string))
                return "";
            if (type.IsArray || SerializedFields.IsList(type))
                return MakeList(type, SerializedFields.ElementType(type), new List<object>());
            if (typeof(Object).IsAssignableFrom(type))
                return m_prefab != null ? m_prefab.Placeholder(type, name, m_owner, depth) : null;
            if (type.IsValueType || type.IsAbstract || depth >= MaxDepth - 3)
                return null;
            object instance;
            try
            {
                instance = Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return null;
            }
            Overwrite(instance, null, depth + 1);
            return instance;
        }
    }
}
