// Stand-in for the JSONObject library, which the code names under DraneTro.Serialization.Json: a small JSON tree over System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace DraneTro.Serialization.Json
{
    /// <summary>
    /// A JSON value: an object (fields kept in insertion order), an array, a string, a number, a
    /// boolean or null. Numbers keep their JSON text, so ints and floats round-trip exactly, and
    /// Stringify writes the same text for the same content.
    /// </summary>
    public class JSONObject : IEnumerable<KeyValuePair<string, JSONObject>>
    {
        public enum Type
        {
            Null,
            Object,
            Array,
            String,
            Number,
            Bool
        }

        #region Fields

        private static readonly JsonWriterOptions m_writerOptions = new JsonWriterOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        private readonly Type m_type;
        // String value, number text (invariant culture) or "true"/"false".
        private readonly string m_value;
        private readonly List<KeyValuePair<string, JSONObject>> m_fields;
        private readonly List<JSONObject> m_items;

        #endregion

        private JSONObject(Type type, string value = null)
        {
            m_type = type;
            m_value = value;
            if (type == Type.Object)
                m_fields = new List<KeyValuePair<string, JSONObject>>();
            else if (type == Type.Array)
                m_items = new List<JSONObject>();
        }

        #region Factories

        public static JSONObject CreateObject()
        {
            return new JSONObject(Type.Object);
        }

        public static JSONObject Create(string value)
        {
            return value == null ? new JSONObject(Type.Null) : new JSONObject(Type.String, value);
        }

        public static JSONObject Create(int value)
        {
            return new JSONObject(Type.Number, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// NaN and infinities have no JSON number form; they are kept as strings.
        /// </summary>
        public static JSONObject Create(float value)
        {
            var text = value.ToString("R", CultureInfo.InvariantCulture);
            return float.IsFinite(value) ? new JSONObject(Type.Number, text) : new JSONObject(Type.String, text);
        }

        /// <summary>
        /// Parses JSON text; throws FormatException if it is not valid JSON.
        /// </summary>
        public static JSONObject Parse(string json)
        {
            try
            {
                using (var document = JsonDocument.Parse(json ?? string.Empty))
                {
                    return FromElement(document.RootElement);
                }
            }
            catch (JsonException ex)
            {
                throw new FormatException("Invalid JSON: " + ex.Message, ex);
            }
        }

        private static JSONObject FromElement(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = CreateObject();
                    foreach (var property in element.EnumerateObject())
                        obj.AddField(property.Name, FromElement(property.Value));
                    return obj;
                case JsonValueKind.Array:
                    var array = new JSONObject(Type.Array);
                    foreach (var item in element.EnumerateArray())
                        array.m_items.Add(FromElement(item));
                    return array;
                case JsonValueKind.String:
                    return new JSONObject(Type.String, element.GetString());
                case JsonValueKind.Number:
                    return new JSONObject(Type.Number, element.GetRawText());
                case JsonValueKind.True:
                    return new JSONObject(Type.Bool, "true");
                case JsonValueKind.False:
                    return new JSONObject(Type.Bool, "false");
                default:
                    return new JSONObject(Type.Null);
            }
        }

        #endregion

        #region Calls

        public Type type
        {
            get { return m_type; }
        }

        /// <summary>
        /// The field's value, or null when this is not an object or has no such field.
        /// </summary>
        public JSONObject this[string key]
        {
            get
            {
                var index = IndexOf(key);
                return index < 0 ? null : m_fields[index].Value;
            }
        }

        public void AddField(string key, string value)
        {
            AddField(key, Create(value));
        }

        /// <summary>
        /// Sets the field; a new key goes last, an existing one keeps its place. A null value is
        /// stored as JSON null.
        /// </summary>
        public void AddField(string key, JSONObject value)
        {
            if (m_type != Type.Object)
                throw new InvalidOperationException("AddField on a JSON " + m_type + ".");
            if (key == null)
                throw new ArgumentNullException("key");

            var pair = new KeyValuePair<string, JSONObject>(key, value ?? new JSONObject(Type.Null));
            var index = IndexOf(key);
            if (index < 0)
                m_fields.Add(pair);
            else
                m_fields[index] = pair;
        }

        public void RemoveField(string key)
        {
            var index = IndexOf(key);
            if (index >= 0)
                m_fields.RemoveAt(index);
        }

        /// <summary>
        /// A deep copy.
        /// </summary>
        public JSONObject Copy()
        {
            var copy = new JSONObject(m_type, m_value);
            if (m_fields != null)
            {
                foreach (var pair in m_fields)
                    copy.m_fields.Add(new KeyValuePair<string, JSONObject>(pair.Key, pair.Value.Copy()));
            }
            if (m_items != null)
            {
                foreach (var item in m_items)
                    copy.m_items.Add(item.Copy());
            }
            return copy;
        }

        /// <summary>
        /// Compact JSON text, fields in insertion order.
        /// </summary>
        public string Stringify()
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, m_writerOptions))
                {
                    Write(writer);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// A string's value; a number's or boolean's JSON text; an object or array as JSON; null for
        /// null.
        /// </summary>
        public static explicit operator string(JSONObject json)
        {
            if (json == null)
                return null;

            switch (json.m_type)
            {
                case Type.Null:
                    return null;
                case Type.Object:
                case Type.Array:
                    return json.Stringify();
                default:
                    return json.m_value;
            }
        }

        /// <summary>
        /// A number's value (a fraction is truncated).
        /// </summary>
        public bool TryGetInt(out int result)
        {
            result = 0;
            if (m_type != Type.Number)
                return false;
            if (int.TryParse(m_value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return true;

            double number;
            if (!double.TryParse(m_value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return false;
            result = (int)number;
            return true;
        }

        /// <summary>
        /// A number's value, or a string holding NaN or an infinity (see Create(float)).
        /// </summary>
        public bool TryGetFloat(out float result)
        {
            result = 0f;
            if (m_type != Type.Number && m_type != Type.String)
                return false;
            return float.TryParse(m_value, NumberStyles.Float, CultureInfo.InvariantCulture, out result)
                && (m_type == Type.Number || !float.IsFinite(result));
        }

        #endregion

        #region IEnumerable

        /// <summary>
        /// The fields of an object, in order; nothing for other values.
        /// </summary>
        public IEnumerator<KeyValuePair<string, JSONObject>> GetEnumerator()
        {
            var fields = m_fields ?? new List<KeyValuePair<string, JSONObject>>();
            return fields.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Methods

        private int IndexOf(string key)
        {
            if (m_fields == null)
                return -1;
            for (var i = 0; i < m_fields.Count; i++)
            {
                if (m_fields[i].Key == key)
                    return i;
            }
            return -1;
        }

        private void Write(Utf8JsonWriter writer)
        {
            switch (m_type)
            {
                case Type.Object:
                    writer.WriteStartObject();
                    foreach (var pair in m_fields)
                    {
                        writer.WritePropertyName(pair.Key);
                        pair.Value.Write(writer);
                    }
                    writer.WriteEndObject();
                    break;
                case Type.Array:
                    writer.WriteStartArray();
                    foreach (var item in m_items)
                        item.Write(writer);
                    writer.WriteEndArray();
                    break;
                case Type.String:
                    writer.WriteStringValue(m_value);
                    break;
                case Type.Number:
                    writer.WriteRawValue(m_value, true);
                    break;
                case Type.Bool:
                    writer.WriteBooleanValue(m_value == "true");
                    break;
                default:
                    writer.WriteNullValue();
                    break;
            }
        }

        #endregion
    }
}
