/*
 * Implements IStorage by passing each call straight to Unity's PlayerPrefs, so its rules apply:
 * writes stay in memory until Save, a missing key returns the given default, and DeleteAll clears
 * every PlayerPrefs key, including ones set outside this class.
 */
using UnityEngine;

namespace DraneTro.Storage
{
    /// <summary>
    /// Device-local storage over PlayerPrefs.
    /// </summary>
    public class PlayerPrefsStorage : IStorage
    {
        #region IStorage

        public int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public float GetFloat(string key, float defaultValue)
        {
            return PlayerPrefs.GetFloat(key, defaultValue);
        }

        public void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
        }

        public string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        /// <summary>
        /// Unlike JsonFileStorage, a null value is passed to PlayerPrefs unchanged rather than
        /// turned into an empty string.
        /// </summary>
        public void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public void Save()
        {
            PlayerPrefs.Save();
        }

        public void DeleteAll()
        {
            PlayerPrefs.DeleteAll();
        }

        #endregion
    }
}
