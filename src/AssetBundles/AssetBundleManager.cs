using UnityEngine;

namespace AssetBundles
{
    public static class AssetBundleManager
    {
        /// <summary>
        /// The manifest of all bundles, set once it has been loaded.
        /// </summary>
        public static AssetBundleManifest AssetBundleManifestObject { get; set; }
    }
}
