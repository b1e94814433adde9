/*
 * Fetches the asset bundle manifest in three polled stages and registers it on
 * `AssetBundleManager`. First it downloads the manifest bundle to a file under the persistent data
 * path. Then it loads that file as an asset bundle. Finally it loads the asset named
 * "AssetBundleManifest" from it. The download is skipped when the version saved in `PlayerPrefs`
 * equals the requested one, so the earlier cached file is reused. `Update` must be called
 * repeatedly: each call advances the stage whose request has finished and returns true while work
 * is still pending.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace AssetBundles
{
    public class AssetBundleLoadManifestOperation : AssetBundleLoadOperation
    {
        internal const string PREFS_VERSION = "AssetBundleManager.version";

        private string m_AssetBundleName;
        private string m_Version;
        private string m_Url;

        private string m_Error;
        private UnityWebRequest m_WebRequest;
        private AssetBundleCreateRequest m_CacheRequest;
        private AssetBundleRequest m_ManifestRequest;

        public AssetBundleLoadManifestOperation(string assetBundleName, string url, string version)
        {
            m_AssetBundleName = assetBundleName;
            m_Url = url;
            m_Version = version;

            // With no saved version this yields null. Any non-null version then differs from it,
            // so a download is started.
            var lastVersion = PlayerPrefs.GetString(PREFS_VERSION, null);

            // Skip download if manifest already downloaded from this version
            if (lastVersion != version)
            {
                m_WebRequest = UnityWebRequest.Get(url);
                // The response is written straight to the cache file. A partial file is deleted if
                // the request is aborted.
                m_WebRequest.downloadHandler = new DownloadHandlerFile(GetCachePath()) { removeFileOnAbort = true };
                m_WebRequest.SendWebRequest();
            }
        }

        public override string error
        {
            get
            {
                return m_Error;
            }
        }

        public string assetBundleName { get { return m_AssetBundleName; } }

        public override float progress
        {
            get
            {
                // Stages are weighted 40/40/20. For example, download 0.5 gives 0.2, bundle load
                // 0.5 gives 0.6, and manifest load 0.5 gives 0.9.
                if (m_WebRequest != null)
                    return m_WebRequest.downloadProgress * 0.4f;
                if (m_CacheRequest != null && m_ManifestRequest == null)
                    return 0.4f + m_CacheRequest.progress * 0.4f;
                if (m_ManifestRequest != null)
                    return 0.8f + m_ManifestRequest.progress * 0.2f;
                return 1;
            }
        }

        public override AssetBundleLoadState state
        {
            get
            {
                if (m_WebRequest != null)
                    return AssetBundleLoadState.Downloading;
                if (m_ManifestRequest != null && m_ManifestRequest.isDone)
                    return AssetBundleLoadState.Completed;
                return AssetBundleLoadState.Creating;
            }
        }

        public override bool Update()
        {
            if (m_WebRequest != null)
            {
                if (!m_WebRequest.isDone)
                    return true;

                // The version is saved only after an error-free download. Even after a failed
                // download, the code still goes on to read whatever file is at the cache path.
                if (string.IsNullOrEmpty(m_WebRequest.error))
                {
                    PlayerPrefs.SetString(PREFS_VERSION, m_Version);
                }
                m_WebRequest.Dispose();
                m_WebRequest = null;
            }

            // The bundle load is started once, on the first call after any download finishes, and
            // is then polled on later calls.
            if (m_CacheRequest == null)
                m_CacheRequest = AssetBundle.LoadFromFileAsync(GetCachePath());
            if (!m_CacheRequest.isDone)
                return true;

            if (m_ManifestRequest == null)
            {
                var assetBundle = m_CacheRequest.assetBundle;
                // A null bundle sets the error, which makes `IsDone` true and ends polling.
                if (assetBundle == null)
                {
                    m_Error = string.Format("Failed to read AssetBundleManifest from {0}", GetCachePath());
                    return false;
                }
                m_ManifestRequest = assetBundle.LoadAssetAsync("AssetBundleManifest", typeof(AssetBundleManifest));
            }
            if (!m_ManifestRequest.isDone)
                return true;

            // Register manifest
            var manifest = m_ManifestRequest.asset as AssetBundleManifest;
            if (manifest == null)
            {
                m_Error = string.Format("Failed to create manifest from " + GetCachePath());
                return false;
            }
            AssetBundleManager.AssetBundleManifestObject = manifest;
            // Success and failure both return false; only the error value tells them apart.
            return false;
        }

        public override bool IsDone()
        {
            return m_Error != null || (m_ManifestRequest != null && m_ManifestRequest.isDone);
        }

        static private string GetCachePath()
        {
            var path = Application.persistentDataPath;
            // Ensures a separator before the file name, so paths with or without a trailing slash
            // resolve to the same file.
            if (!path.EndsWith("/"))
                path += "/";
            return path + "AssetBundleCache.cache";
        }
    }
}
