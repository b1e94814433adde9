// Stand-in for UnityEngine.PlayerPrefs (Unity engine): key/value store written through to
// <Application.persistentDataPath>/PlayerPrefs.json on every change (reloaded when that path changes).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
        static string s_loadedFile;

        /// <summary>
        /// Unity keeps PlayerPrefs in the registry on Windows and a plist on macOS, not in a JSON
        /// file under persistentDataPath as this stub does.
        /// </summary>
        static string file
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, object> values
        {
            get
            {
                var f = file;
                if (f != s_loadedFile)
                    Load(f);
                return s_values;
            }
        }

        static void Load(string f)
        {
            s_loadedFile = f;
            s_values.Clear();
            if (!File.Exists(f))
                return;
            var root = JsonNode.Parse(File.ReadAllText(f)) as JsonObject;
            if (root == null)
                return;
            foreach (var kind in new[] { "int", "float", "string" })
            {
                if (!(root[kind] is JsonObject section))
                    continue;
                foreach (var kv in section)
                {
                    if (kind == "int")
                        s_values[kv.Key] = kv.Value.GetValue<int>();
                    else if (kind == "float")
                        s_values[kv.Key] = kv.Value.GetValue<float>();
                    else
                        s_values[kv.Key] = kv.Value.GetValue<string>();
                }
            }
        }

        static void Write()
        {
            var ints = new JsonObject();
            var floats = new JsonObject();
            var strings = new JsonObject();
            foreach (var kv in s_values)
            {
                if (kv.Value is int i)
                    ints[kv.Key] = i;
                else if (kv.Value is float fl)
                    floats[kv.Key] = fl;
                else
                    strings[kv.Key] = (string)kv.Value;
            }
            var root = new JsonObject { ["int"] = ints, ["float"] = floats, ["string"] = strings };
            var f = file;
            Directory.CreateDirectory(Path.GetDirectoryName(f));
            File.WriteAllText(f, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }

        static void Set(string key, object value)
        {
            values[key] = value;
            Write();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static string GetString(string key) { return GetString(key, ""); }

        /// <summary>
        /// Unity also offers GetInt and GetFloat overloads without a default that return 0; this
        /// stub has only the forms that take a default.
        /// </summary>
        public static int GetInt(string key, int defaultValue)
        {
            return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (values.Remove(key))
                Write();
        }

        public static void DeleteAll()
        {
            values.Clear();
            Write();
        }

        /// <summary>
        /// Empty in this stub because Set, DeleteKey and DeleteAll already write every change to
        /// the file; in Unity, Save is what writes pending changes to disk.
        /// </summary>
        public static void Save()
        {
        }
    }
}
