/*
 * Loads config assets from Resources when first asked for and reads build info from the cloud
 * build manifest. GetRawNode parses a TextAsset and caches the result per config name, while
 * GetScriptableObject loads the asset again on every call. The build and version getters both call
 * LoadManifest, which reads the manifest only on the first access. No setup call is needed before
 * any member is used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using OEPFramework;
using UnityEngine;

namespace DraneTro.Config.Resources
{
    /// <summary>
    /// Configs from the Resources folder: config "X.json" is the TextAsset "configs/X" (the file
    /// Resources/configs/X.json), parsed once and cached. build and version come from the
    /// "buildNumber" and "scmCommitId" fields of the UnityCloudBuildManifest.json TextAsset; without
    /// that asset they are 0 and "local".
    /// </summary>
    public class ResourcesConfig : IConfig
    {
        private const string FOLDER = "configs/";
        private const string MANIFEST = "UnityCloudBuildManifest.json";

        #region Fields

        /// <summary>
        /// Parsed configs are keyed by the name exactly as passed. "items.json" and "items" load
        /// the same asset, but each is parsed and cached on its own.
        /// </summary>
        private readonly Dictionary<string, RawNode> m_nodes = new Dictionary<string, RawNode>();
        private bool m_manifestLoaded;
        private int m_build;
        private string m_version = "local";

        #endregion

        #region IConfig

        public RawNode GetRawNode(string configName)
        {
            RawNode node;
            if (m_nodes.TryGetValue(configName, out node))
                return node;

            var path = GetPath(configName);
            var asset = UnityEngine.Resources.Load<TextAsset>(path);
            // A missing asset throws and nothing is cached, so the next call looks it up again.
            if (asset == null)
                throw new FileNotFoundException("Config not found in Resources: " + path, configName);

            node = RawNode.Parse(asset.text, configName);
            m_nodes.Add(configName, node);
            return node;
        }

        public T GetScriptableObject<T>(string configName) where T : ScriptableObject
        {
            var path = GetPath(configName);
            // Nothing is cached here; each call goes to Resources.Load.
            var asset = UnityEngine.Resources.Load<T>(path);
            if (asset == null)
                throw new FileNotFoundException("Config not found in Resources: " + path, configName);
            return asset;
        }

        public int build
        {
            get
            {
                LoadManifest();
                return m_build;
            }
        }

        public string version
        {
            get
            {
                LoadManifest();
                return m_version;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// "items.json" -> "configs/items": Resources paths leave out the extension.
        /// </summary>
        private static string GetPath(string configName)
        {
            // A name that already has no extension, such as "items", gives the same path
            // "configs/items".
            return FOLDER + Path.ChangeExtension(configName, null);
        }

        private void LoadManifest()
        {
            if (m_manifestLoaded)
                return;
            // The flag is set before loading, so the manifest is not read again if it is missing
            // or fails to parse. Later calls then keep 0 and "local".
            m_manifestLoaded = true;

            var asset = UnityEngine.Resources.Load<TextAsset>(MANIFEST);
            if (asset == null)
                return;

            using (var document = JsonDocument.Parse(asset.text))
            {
                var root = document.RootElement;
                JsonElement value;
                if (root.TryGetProperty("buildNumber", out value))
                {
                    int number;
                    // A number goes through GetInt32, so it must fit in an int. A string is
                    // parsed, so "42" gives 42. Any other kind, or a string that does not parse,
                    // leaves build at 0.
                    if (value.ValueKind == JsonValueKind.Number)
                        m_build = value.GetInt32();
                    else if (value.ValueKind == JsonValueKind.String && int.TryParse(value.GetString(), out number))
                        m_build = number;
                }
                // An scmCommitId that is not a string keeps "local".
                if (root.TryGetProperty("scmCommitId", out value) && value.ValueKind == JsonValueKind.String)
                    m_version = value.GetString();
            }
        }

        #endregion
    }
}
