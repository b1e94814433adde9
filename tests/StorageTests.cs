using System;
using System.IO;
using DraneTro.Security.Crypt;
using DraneTro.Serialization.Json;
using DraneTro.Storage;
using DraneTro.Storage.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StorageTests : IDisposable
    {
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "storage-tests-" + Guid.NewGuid().ToString("N"));

        string file
        {
            get { return Path.Combine(m_dir, "progress.dat"); }
        }

        public void Dispose()
        {
            if (Directory.Exists(m_dir))
                Directory.Delete(m_dir, true);
        }

        #region JsonFileStorage

        [Fact]
        public void JsonFileStorage_RoundTripsExactValuesThroughXorCryptFile()
        {
            var storage = new JsonFileStorage(file, new XorCrypt("secret"));
            storage.SetInt("gold", 2147483647);
            storage.SetFloat("rate", 0.1f);
            storage.SetFloat("tiny", 1.17549435E-38f);
            storage.SetString("name", "Ёж \"quoted\" \\ /");
            storage.Save();

            var text = File.ReadAllText(file);
            Assert.DoesNotContain("gold", text);
            Assert.DoesNotContain("name", text);

            var reloaded = new JsonFileStorage(file, new XorCrypt("secret"));
            Assert.Equal(2147483647, reloaded.GetInt("gold", 0));
            Assert.Equal(0.1f, reloaded.GetFloat("rate", 0f));
            Assert.Equal(1.17549435E-38f, reloaded.GetFloat("tiny", 0f));
            Assert.Equal("Ёж \"quoted\" \\ /", reloaded.GetString("name", null));
            Assert.True(reloaded.HasKey("gold"));
            Assert.False(reloaded.HasKey("missing"));
            Assert.Equal(-1, reloaded.GetInt("missing", -1));
        }

        [Fact]
        public void JsonFileStorage_MissingFileIsEmptyStore()
        {
            var storage = new JsonFileStorage(file, new XorCrypt("secret"));

            Assert.False(storage.HasKey("gold"));
            Assert.Equal("{}", storage.GetData().Stringify());
        }

        [Fact]
        public void JsonFileStorage_RaisesDataSavedAfterEachSave()
        {
            var storage = new JsonFileStorage(file, new XorCrypt("secret"));
            var saved = 0;
            storage.dataSaved += () =>
            {
                Assert.True(File.Exists(file));
                saved++;
            };

            storage.SetInt("gold", 1);
            Assert.Equal(0, saved);
            storage.Save();
            storage.Save();

            Assert.Equal(2, saved);
        }

        [Fact]
        public void JsonFileStorage_GetDataIsACopyInInsertionOrder()
        {
            var storage = new JsonFileStorage(file, new XorCrypt("secret"));
            storage.SetInt("gold", 5);
            storage.SetString("name", "x");
            storage.SetFloat("rate", 0.25f);
            storage.SetInt("gold", 6);

            var data = storage.GetData();
            data.RemoveField("gold");

            Assert.Equal("{\"name\":\"x\",\"rate\":0.25}", data.Stringify());
            Assert.Equal("{\"gold\":6,\"name\":\"x\",\"rate\":0.25}", storage.GetData().Stringify());
        }

        [Fact]
        public void JsonFileStorage_SetDataReplacesTheStore()
        {
            var storage = new JsonFileStorage(file, new XorCrypt("secret"));
            storage.SetInt("old", 1);

            storage.SetData(JSONObject.Parse("{\"gold\":7,\"name\":\"n\"}"));

            Assert.False(storage.HasKey("old"));
            Assert.Equal(7, storage.GetInt("gold", 0));
            Assert.Equal("n", storage.GetString("name", null));
        }

        [Fact]
        public void JsonFileStorage_DeleteAllEmptiesTheStore()
        {
            var storage = new JsonFileStorage(file, new XorCrypt("secret"));
            storage.SetInt("gold", 1);
            storage.DeleteAll();
            storage.Save();

            Assert.False(new JsonFileStorage(file, new XorCrypt("secret")).HasKey("gold"));
        }

        #endregion

        #region PlayerPrefsStorage

        [Fact]
        public void PlayerPrefsStorage_PersistsThroughPlayerPrefs()
        {
            if (Isolated.Enter(this)) return;

            var first = Path.Combine(m_dir, "a");
            Application.persistentDataPath = first;
            var storage = new PlayerPrefsStorage();
            storage.SetInt("tutorial", 3);
            storage.SetFloat("volume", 0.5f);
            storage.SetString("locale", "ru");
            storage.Save();
            Assert.True(File.Exists(Path.Combine(first, "PlayerPrefs.json")));

            // Another save folder, then back: PlayerPrefs reloads from the file.
            Application.persistentDataPath = Path.Combine(m_dir, "b");
            Assert.False(storage.HasKey("tutorial"));
            Application.persistentDataPath = first;

            Assert.Equal(3, storage.GetInt("tutorial", 0));
            Assert.Equal(0.5f, storage.GetFloat("volume", 0f));
            Assert.Equal("ru", storage.GetString("locale", null));

            storage.DeleteAll();
            Assert.False(storage.HasKey("tutorial"));
        }

        #endregion
    }
}
