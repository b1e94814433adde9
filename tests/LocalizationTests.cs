using System.IO;
using DraneTro.Localization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Texts by key: placeholders, locale switch kept in PlayerPrefs, missing keys.
    /// </summary>
    public class LocalizationTests
    {
        const string JSON = @"{""m_defaultLocale"": ""en"", ""m_locales"": [
            {""name"": ""en"", ""entries"": [{""key"": ""TIME"", ""value"": ""{hour}h {min}m""}, {""key"": ""HELLO"", ""value"": ""Hello""}]},
            {""name"": ""ru"", ""entries"": [{""key"": ""TIME"", ""value"": ""{hour}ч {min}м""}, {""key"": ""HELLO"", ""value"": ""Привет""}]}]}";

        static LocalizationSettings Settings()
        {
            var settings = ScriptableObject.CreateInstance<LocalizationSettings>();
            JsonUtility.FromJsonOverwrite(JSON, settings);
            return settings;
        }

        static string NewSaveDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "framework-ui-tests", Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void Fills_placeholders_and_returns_missing_keys_as_is()
        {
            if (Isolated.Enter(this)) return;
            Application.persistentDataPath = NewSaveDir();
            Localization.Initialize(Settings());

            Assert.Equal("en", Localization.currentLocale);
            Assert.Equal("2h 5m", Localization.Localize("TIME", "hour", 2, "min", 5, "sec", 9));
            Assert.Equal("NO_SUCH_KEY", Localization.Localize("NO_SUCH_KEY", "num", 1));
            Assert.Equal("Hello", JsonUtility.FromJson<LocalizationEntry>(@"{""m_key"": ""HELLO""}").Localize());
        }

        [Fact]
        public void SetLocale_switches_texts_and_is_restored_from_PlayerPrefs()
        {
            if (Isolated.Enter(this)) return;
            var dir = Application.persistentDataPath = NewSaveDir();
            Localization.Initialize(Settings());

            Localization.SetLocale("ru");
            Assert.Equal("ru", Localization.currentLocale);
            Assert.Equal("Привет", Localization.Localize("HELLO"));

            // Another save folder forgets the choice; coming back reads it from the file again.
            Application.persistentDataPath = NewSaveDir();
            Localization.Initialize(Settings());
            Assert.Equal("en", Localization.currentLocale);
            Application.persistentDataPath = dir;
            Localization.Initialize(Settings());
            Assert.Equal("ru", Localization.currentLocale);
            Assert.Equal("1ч 2м", Localization.Localize("TIME", "hour", 1, "min", 2));
        }
    }
}
