// Stand-in for UnityEngine.Resources (Unity engine): loads from <Application.dataPath>/Resources/<path>
// (exact, then .json, .txt, .bytes); results are cached per (path, type). GameObject/Component: a prefab JSON
// (a template, in no scene); ScriptableObject: its serialized fields from JSON; TextAsset: the file's text;
// other asset types (Sprite, Texture2D, AudioClip, Material...): a blank placeholder named after the path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
                return null;
            var key = (path, systemTypeInstance);
            if (s_cache.TryGetValue(key, out var cached) && !cached.m_destroyed)
                return cached;
            var result = LoadUncached(path, systemTypeInstance);
            if ((object)result != null)
            {
                result.m_isAsset = true;
                s_cache[key] = result;
            }
            return result;
        }

        static Object LoadUncached(string path, Type type)
        {
            var assetName = Path.GetFileNameWithoutExtension(path);
            bool isPrefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            bool isData = isPrefab || type == typeof(Object) || type == typeof(TextAsset) || typeof(ScriptableObject).IsAssignableFrom(type);
            // Asset types other than prefabs, ScriptableObjects and TextAssets never give null in
            // this stub, even when no file exists at the path, whereas Unity's Resources.Load
            // returns null for a missing asset.
            if (!isData)
            {
                var placeholder = (Object)Activator.CreateInstance(type, true);
                placeholder.name = assetName;
                return placeholder;
            }

            var file = FindFile(path);
            if (file == null)
                return null;

            // A load without a type picks one from the path here: a path whose first folder is
            // "prefabs" gives a GameObject, and any other path gives a TextAsset, while Unity
            // returns whatever asset is stored at the path.
            if (type == typeof(Object))
            {
                var first = path.Replace('\\', '/').Split('/')[0];
                if (string.Equals(first, "prefabs", StringComparison.OrdinalIgnoreCase))
                    return Load(path, typeof(GameObject));
                type = typeof(TextAsset);
            }

            if (isPrefab)
            {
                var template = (object)type == typeof(GameObject) ? null : Load<GameObject>(path);
                if ((object)template != null)
                    return template.GetComponent(type);
                if (type != typeof(GameObject))
                    return null;
                return PrefabLoader.Load(File.ReadAllText(file), assetName);
            }

            if (type == typeof(TextAsset))
                return new TextAsset(File.ReadAllBytes(file)) { name = assetName };

            var so = ScriptableObject.CreateSilently(type);
            if (so == null)
                return null;
            so.name = assetName;
            using (var doc = JsonFill.Parse(File.ReadAllText(file)))
                new JsonFill(true, null, null).Overwrite(so, doc.RootElement, 0);
            ScriptableObject.SendCreated(so);
            return so;
        }

        static string FindFile(string path)
        {
            var basePath = Path.Combine(Application.dataPath, "Resources", path);
            foreach (var ext in new[] { "", ".json", ".txt", ".bytes" })
            {
                if (File.Exists(basePath + ext))
                    return basePath + ext;
            }
            return null;
        }
    }
}
