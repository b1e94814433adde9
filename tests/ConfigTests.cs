using System;
using System.IO;
using DraneTro.Config.Resources;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ConfigTests : IDisposable
    {
        public class CountSettings : ScriptableObject
        {
            [SerializeField]
            private int m_count = 0;

            public int count { get { return m_count; } }
        }

        readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "config-tests-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(m_dataPath))
                Directory.Delete(m_dataPath, true);
        }

        void WriteResource(string path, string text)
        {
            var full = Path.Combine(m_dataPath, "Resources", path);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            File.WriteAllText(full, text);
        }

        [Fact]
        public void ResourcesConfig_ReadsConfigFileOnceAsRawNode()
        {
            if (Isolated.Enter(this)) return;

            Application.dataPath = m_dataPath;
            WriteResource("configs/items.json", "{\"count\": 5, \"name\": \"knife\", \"rate\": 0.5}");
            var config = new ResourcesConfig();

            var node = config.GetRawNode("items.json");

            Assert.Equal(5, node.GetInt("count"));
            Assert.Equal("knife", node.GetString("name"));
            Assert.Equal(0.5f, node.GetFloat("rate"));
            Assert.Same(node, config.GetRawNode("items.json"));
            Assert.Throws<FileNotFoundException>(() => config.GetRawNode("missing.json"));
        }

        [Fact]
        public void ResourcesConfig_LoadsScriptableObjectFromConfigsFolder()
        {
            if (Isolated.Enter(this)) return;

            Application.dataPath = m_dataPath;
            WriteResource("configs/Account.json", "{\"m_count\": 3}");

            var settings = new ResourcesConfig().GetScriptableObject<CountSettings>("Account.json");

            Assert.Equal(3, settings.count);
        }

        [Fact]
        public void ResourcesConfig_BuildAndVersionComeFromCloudBuildManifest()
        {
            if (Isolated.Enter(this)) return;

            Application.dataPath = m_dataPath;
            var withoutManifest = new ResourcesConfig();
            Assert.Equal(0, withoutManifest.build);
            Assert.Equal("local", withoutManifest.version);

            WriteResource("UnityCloudBuildManifest.json", "{\"buildNumber\": \"42\", \"scmCommitId\": \"abc123\"}");
            var config = new ResourcesConfig();

            Assert.Equal(42, config.build);
            Assert.Equal("abc123", config.version);
        }
    }
}
