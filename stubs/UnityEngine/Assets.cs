// Stand-in for Unity's asset types (Unity engine): art the code only passes around is a blank placeholder
// object named after its Resources path; TextAsset holds text.
using System;
using System.Text;

namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        readonly byte[] m_bytes;

        public TextAsset()
            : this("")
        {
        }

        public TextAsset(string text)
        {
            m_bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(m_bytes); }
        }

        public byte[] bytes
        {
            get { return m_bytes; }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public bool LoadImage(byte[] data)
        {
            return data != null && data.Length > 0;
        }

        public void Apply()
        {
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get { return 1f; } }
    }

    public class Material : Object
    {
        public Material()
        {
        }

        public Material(Material source)
        {
            name = source != null ? source.name : "";
            color = source != null ? source.color : Color.white;
        }

        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }

        public void SetTextureOffset(string name, Vector2 value)
        {
            mainTextureOffset = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            return mainTextureOffset;
        }
    }

    public sealed class Mesh : Object
    {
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
        public AssetBundle assetBundle { get; internal set; }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
