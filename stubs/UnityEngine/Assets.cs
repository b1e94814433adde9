// Stand-in for Unity's asset types (Unity engine): art the code only passes around is a blank placeholder
// object named after its Resources path; TextAsset holds text.
using System;
using System.Text;

namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        readonly byte[] m_bytes;

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(m_bytes); }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public sealed class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public sealed class Texture2D : Texture
    {
    }

    public sealed class AudioClip : Object
    {
    }

    public class Material : Object
    {
        public void SetTextureOffset(string name, Vector2 value)
        {
        }
    }

    public sealed class AssetBundleManifest : Object
    {
    }

    // Asset bundles are not available: loading one fails cleanly (a finished request with no bundle).
    public sealed class AssetBundle : Object
    {
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            Debug.LogWarning("AssetBundle.LoadFromFileAsync: asset bundles are not available (" + path + ")");
            var request = new AssetBundleCreateRequest();
            request.Complete();
            return request;
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var request = new AssetBundleRequest();
            request.Complete();
            return request;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            MarkDestroyed();
        }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; }
    }
}
