using System;
using System.IO;
using DraneTro.Logging;
using DraneTro.Security.Crypt;
using DraneTro.Serialization.Json;

namespace DraneTro.Storage.Json
{
    /// <summary>
    /// Storage kept as one JSON object, each key a top-level field, in a file written through an
    /// ICrypt. The file is read once at construction (a missing file is an empty store); writes
    /// land in memory and Save writes the whole object back.
    /// </summary>
    public class JsonFileStorage : IStorage
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(JsonFileStorage));

        #region Fields

        private readonly string m_path;
        private readonly ICrypt m_crypt;
        private JSONObject m_data;

        #endregion

        public JsonFileStorage(string path, ICrypt crypt)
        {
            m_path = path;
            m_crypt = crypt;
            m_data = Load();
        }

        /// <summary>
        /// Raised after each Save.
        /// </summary>
        public event Action dataSaved;

        #region Calls

        /// <summary>
        /// A copy of the whole store.
        /// </summary>
        public JSONObject GetData()
        {
            return m_data.Copy();
        }

        /// <summary>
        /// Replaces the whole store with a copy of data and writes it to the file, so a quit before
        /// the next Save keeps it (dataSaved is not raised: the data came from elsewhere).
        /// </summary>
        public void SetData(JSONObject data)
        {
            if (data == null || data.type != JSONObject.Type.Object)
                throw new ArgumentException("Storage data must be a JSON object.", "data");
            m_data = data.Copy();
            Write();
        }

        #endregion

        #region IStorage

        public int GetInt(string key, int defaultValue)
        {
            var value = m_data[key];
            int result;
            return value != null && value.TryGetInt(out result) ? result : defaultValue;
        }

        public void SetInt(string key, int value)
        {
            m_data.AddField(key, JSONObject.Create(value));
        }

        public float GetFloat(string key, float defaultValue)
        {
            var value = m_data[key];
            float result;
            return value != null && value.TryGetFloat(out result) ? result : defaultValue;
        }

        public void SetFloat(string key, float value)
        {
            m_data.AddField(key, JSONObject.Create(value));
        }

        public string GetString(string key, string defaultValue)
        {
            var value = m_data[key];
            return value != null && value.type == JSONObject.Type.String ? (string)value : defaultValue;
        }

        public void SetString(string key, string value)
        {
            m_data.AddField(key, JSONObject.Create(value ?? string.Empty));
        }

        public bool HasKey(string key)
        {
            var value = m_data[key];
            return value != null && value.type != JSONObject.Type.Null;
        }

        public void Save()
        {
            Write();

            if (dataSaved != null)
                dataSaved();
        }

        public void DeleteAll()
        {
            m_data = JSONObject.CreateObject();
        }

        #endregion

        #region Methods

        private void Write()
        {
            var directory = Path.GetDirectoryName(m_path);
            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);

            File.WriteAllBytes(m_path, m_crypt.Encrypt(m_data.Stringify()));
        }

        /// <summary>
        /// A file that cannot be read as a JSON object is logged and left alone until the next Save
        /// overwrites it; the store starts empty.
        /// </summary>
        private JSONObject Load()
        {
            if (!File.Exists(m_path))
                return JSONObject.CreateObject();

            try
            {
                var data = JSONObject.Parse(m_crypt.Decrypt(File.ReadAllBytes(m_path)));
                if (data.type == JSONObject.Type.Object)
                    return data;
                m_log.ErrorFormat("{0} does not hold a JSON object; starting empty.", m_path);
            }
            catch (Exception ex)
            {
                m_log.ErrorFormat("Cannot read {0}: {1}; starting empty.", m_path, ex.Message);
            }
            return JSONObject.CreateObject();
        }

        #endregion
    }
}
