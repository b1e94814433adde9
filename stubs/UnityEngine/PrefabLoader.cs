// Part of the Unity engine stand-in: builds a template GameObject (in no scene, no messages) from a prefab JSON
// file (format in the project notes: name, view, components, values, children, active). Serialized references
// the file leaves unset get blank child placeholders of the field's type, so a view finds its parts.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    internal sealed class PrefabLoader
    {
        const int MaxDepth = 8;

        // component types being filled on the current path: a type never gets a placeholder inside itself
        readonly List<Type> m_path = new List<Type>();

        // references written as "./path/inside/this/prefab", set once the whole hierarchy is built
        readonly List<Action<Transform>> m_localRefs = new List<Action<Transform>>();

        public static GameObject Load(string json, string defaultName)
        {
            using (var doc = JsonFill.Parse(json))
            {
                var loader = new PrefabLoader();
                var root = loader.Build(doc.RootElement, null, defaultName, null, 0);
                foreach (var resolve in loader.m_localRefs)
                    resolve(root.transform);
                return root;
            }
        }

        public static bool IsLocalRef(JsonElement value)
        {
            return value.ValueKind == JsonValueKind.String && value.GetString().StartsWith("./", StringComparison.Ordinal);
        }

        public void DeferLocalRef(string path, Type type, Action<object> set)
        {
            m_localRefs.Add(root =>
            {
                var node = root.Find(path.Substring(2));
                if ((object)node == null)
                    Debug.LogError("Prefab '" + root.name + "': no object at " + path);
                else
                    set(Pick(node.gameObject, type));
            });
        }

        GameObject Build(JsonElement spec, Transform parent, string defaultName, Type requiredType, int depth)
        {
            string name = defaultName;
            if (spec.TryGetProperty("name", out var n) && n.ValueKind == JsonValueKind.String)
                name = n.GetString();
            var go = NewObject(name, parent);
            if (spec.TryGetProperty("active", out var active) && active.ValueKind == JsonValueKind.False)
                go.SetActiveSilently(false);
            if (spec.TryGetProperty("size", out var size) && size.ValueKind == JsonValueKind.Array && size.GetArrayLength() == 2)
                go.GetComponent<RectTransform>().sizeDelta = new Vector2(size[0].GetSingle(), size[1].GetSingle());

            if (spec.TryGetProperty("components", out var comps) && comps.ValueKind == JsonValueKind.Array)
            {
                foreach (var c in comps.EnumerateArray())
                {
                    var t = TypeFinder.Find(c.GetString());
                    if (t == null)
                        Debug.LogError("Prefab '" + name + "': unknown component type " + c.GetString());
                    else if (go.GetComponent(t) == null)
                        go.AddComponentInternal(t, false);
                }
            }

            Type viewType = null;
            if (spec.TryGetProperty("view", out var v) && v.ValueKind == JsonValueKind.String)
            {
                viewType = TypeFinder.Find(v.GetString());
                if (viewType == null)
                    Debug.LogError("Prefab '" + name + "': unknown view type " + v.GetString());
            }
            if (viewType == null && requiredType != null && typeof(Component).IsAssignableFrom(requiredType) && !typeof(Transform).IsAssignableFrom(requiredType))
                viewType = requiredType;
            Component view = null;
            if (viewType != null && !viewType.IsAbstract)
                view = go.GetComponent(viewType) ?? go.AddComponentInternal(viewType, false);

            JsonElement? values = null;
            if (spec.TryGetProperty("values", out var vals) && vals.ValueKind == JsonValueKind.Object)
                values = vals;
            FillComponents(go, view, values, depth);

            if (spec.TryGetProperty("children", out var children) && children.ValueKind == JsonValueKind.Array)
            {
                int i = 0;
                foreach (var child in children.EnumerateArray())
                    Build(child, go.transform, "child" + i++, null, depth + 1);
            }
            return go;
        }

        static GameObject NewObject(string name, Transform parent)
        {
            var go = new GameObject(name, null, true);
            go.m_isAsset = parent == null;
            if ((object)parent != null)
                go.transform.SetParent(parent, false);
            return go;
        }

        // Fills every component the loader put on go; the file's values go to the view.
        void FillComponents(GameObject go, Component view, JsonElement? values, int depth)
        {
            foreach (var c in go.m_components.ToArray())
            {
                if (c is Transform)
                    continue;
                m_path.Add(c.GetType());
                new JsonFill(true, this, go).Overwrite(c, c == view ? values : null, depth);
                m_path.RemoveAt(m_path.Count - 1);
            }
        }

        public object BuildChildValue(JsonElement spec, Type fieldType, string fieldName, GameObject owner, int depth)
        {
            var go = Build(spec, owner.transform, StripPrefix(fieldName), fieldType, depth + 1);
            return Pick(go, fieldType);
        }

        /// <summary>
        /// Unity leaves a serialized reference that a prefab does not set as null; this loader
        /// instead fills it with a new child object holding the field's type, or with a fresh
        /// ScriptableObject, and gives null only in the cases checked below.
        /// </summary>
        public object Placeholder(Type fieldType, string fieldName, GameObject owner, int depth)
        {
            if (depth >= MaxDepth || fieldType.IsAbstract || fieldType.IsInterface)
                return null;
            if (typeof(ScriptableObject).IsAssignableFrom(fieldType))
            {
                var so = ScriptableObject.CreateInstance(fieldType);
                if (so != null)
                    so.name = StripPrefix(fieldName);
                return so;
            }
            if (fieldType != typeof(GameObject) && !typeof(Component).IsAssignableFrom(fieldType))
                return null;
            if (m_path.Contains(fieldType))
                return null;
            var go = NewObject(StripPrefix(fieldName), owner.transform);
            if (typeof(Component).IsAssignableFrom(fieldType) && !typeof(Transform).IsAssignableFrom(fieldType))
                go.AddComponentInternal(fieldType, false);
            FillComponents(go, null, null, depth + 1);
            return Pick(go, fieldType);
        }

        static object Pick(GameObject go, Type type)
        {
            if (type == typeof(GameObject))
                return go;
            return go.GetComponent(type);
        }

        static string StripPrefix(string fieldName)
        {
            return fieldName.StartsWith("m_", StringComparison.Ordinal) && fieldName.Length > 2 ? fieldName.Substring(2) : fieldName;
        }
    }
}
