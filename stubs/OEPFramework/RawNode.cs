// Stand-in for OEPFramework.RawNode (OEPFramework): read-only access to a parsed JSON config node.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace OEPFramework
{
    public class RawNode
    {
        // Dictionary<string, object> (file order), List<object>, string, long, double, bool or null.
        private readonly object m_value;
        private readonly string m_path;

        public RawNode(object value, string path = "")
        {
            m_value = value;
            m_path = path ?? "";
        }

        // Parses JSON text; name (e.g. the config file name) prefixes the paths in error messages.
        public static RawNode Parse(string json, string name = "")
        {
            var options = new JsonDocumentOptions
            {
                CommentHandling = JsonCommentHandling.Skip,
                AllowTrailingCommas = true
            };
            using (var document = JsonDocument.Parse(json, options))
            {
                return new RawNode(ToObject(document.RootElement), name);
            }
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (var property in element.EnumerateObject())
                        dictionary[property.Name] = ToObject(property.Value);
                    return dictionary;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in element.EnumerateArray())
                        list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    return element.TryGetInt64(out var l) ? (object)l : element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        #region Containers

        public Dictionary<string, object> dictionary
        {
            get
            {
                if (m_value is Dictionary<string, object> d)
                    return d;
                throw new InvalidOperationException(string.Format("RawNode '{0}' is not an object", m_path));
            }
        }

        public List<object> array
        {
            get
            {
                if (m_value is List<object> l)
                    return l;
                throw new InvalidOperationException(string.Format("RawNode '{0}' is not an array", m_path));
            }
        }

        public bool CheckKey(string key)
        {
            return m_value is Dictionary<string, object> d && d.ContainsKey(key);
        }

        public RawNode GetNode(string key)
        {
            return new RawNode(Required(key), Child(key));
        }

        public RawNode GetNode(int index)
        {
            var list = array;
            if (index < 0 || index >= list.Count)
                throw new IndexOutOfRangeException(string.Format("RawNode '{0}': index {1} is outside the array (count {2})", m_path, index, list.Count));
            return new RawNode(list[index], m_path + "[" + index + "]");
        }

        public T[] GetArray<T>(string key, Func<RawNode, T> factory)
        {
            var node = GetNode(key);
            var list = node.array;
            var result = new T[list.Count];
            for (int i = 0; i < result.Length; i++)
                result[i] = factory(node.GetNode(i));
            return result;
        }

        public Dictionary<string, T> GetDictionary<T>(string key, Func<string, RawNode, T> factory)
        {
            var node = GetNode(key);
            var result = new Dictionary<string, T>();
            foreach (var pair in node.dictionary)
                result.Add(pair.Key, factory(pair.Key, node.GetNode(pair.Key)));
            return result;
        }

        #endregion

        #region Values

        public string GetString(string key)
        {
            return Convert<string>(key, Required(key));
        }

        public string GetString(string key, string defaultValue)
        {
            var value = Optional(key);
            return value == null ? defaultValue : Convert<string>(key, value);
        }

        public int GetInt(string key)
        {
            return Convert<int>(key, RequiredValue(key));
        }

        public int GetInt(string key, int defaultValue)
        {
            var value = Optional(key);
            return value == null ? defaultValue : Convert<int>(key, value);
        }

        public float GetFloat(string key)
        {
            return Convert<float>(key, RequiredValue(key));
        }

        public float GetFloat(string key, float defaultValue)
        {
            var value = Optional(key);
            return value == null ? defaultValue : Convert<float>(key, value);
        }

        public bool GetBool(string key, bool defaultValue)
        {
            var value = Optional(key);
            return value == null ? defaultValue : Convert<bool>(key, value);
        }

        public string[] GetStringArray(string key)
        {
            return GetValueArray<string>(key);
        }

        public int[] GetIntArray(string key)
        {
            return GetValueArray<int>(key);
        }

        public float[] GetFloatArray(string key)
        {
            return GetValueArray<float>(key);
        }

        private T[] GetValueArray<T>(string key)
        {
            var list = Required(key) as List<object>;
            if (list == null)
                throw new InvalidOperationException(string.Format("RawNode: key '{0}' is not an array", Child(key)));
            var result = new T[list.Count];
            for (int i = 0; i < result.Length; i++)
                result[i] = Convert<T>(key + "[" + i + "]", list[i]);
            return result;
        }

        #endregion

        #region Helpers

        private string Child(string key)
        {
            return m_path.Length == 0 ? key : m_path + "/" + key;
        }

        private object Optional(string key)
        {
            if (m_value is Dictionary<string, object> d && d.TryGetValue(key, out var value))
                return value;
            return null;
        }

        private object Required(string key)
        {
            if (!(m_value is Dictionary<string, object> d))
                throw new InvalidOperationException(string.Format("RawNode '{0}' is not an object, cannot read key '{1}'", m_path, key));
            if (!d.TryGetValue(key, out var value))
                throw new KeyNotFoundException(string.Format("RawNode: required key '{0}' is missing", Child(key)));
            return value;
        }

        private object RequiredValue(string key)
        {
            var value = Required(key);
            if (value == null)
                throw new InvalidOperationException(string.Format("RawNode: required key '{0}' is null", Child(key)));
            return value;
        }

        private T Convert<T>(string key, object value)
        {
            if (value == null)
                return default(T);
            if (value is Dictionary<string, object> || value is List<object>)
                throw new InvalidCastException(string.Format("RawNode: key '{0}' holds an object or array, not a {1}", Child(key), typeof(T).Name));
            try
            {
                return (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                throw new InvalidCastException(string.Format("RawNode: key '{0}' value '{1}' is not a {2}", Child(key), value, typeof(T).Name), e);
            }
        }

        #endregion

        public override string ToString()
        {
            return "RawNode(" + m_path + ")";
        }
    }
}
