namespace DraneTro.Storage
{
    /// <summary>
    /// Key/value store of ints, floats and strings. Writes land in memory; Save persists them.
    /// </summary>
    public interface IStorage
    {
        int GetInt(string key, int defaultValue);

        void SetInt(string key, int value);

        float GetFloat(string key, float defaultValue);

        void SetFloat(string key, float value);

        string GetString(string key, string defaultValue);

        void SetString(string key, string value);

        bool HasKey(string key);

        void Save();

        void DeleteAll();
    }
}
