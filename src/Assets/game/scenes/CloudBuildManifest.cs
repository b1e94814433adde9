using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Assets.game.scenes
{
    class CloudBuildManifest
    {
        public int buildNumber;
        public string cloudBuildTargetName = string.Empty;
    }
}
