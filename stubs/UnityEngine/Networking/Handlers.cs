// Stand-in for the UnityEngine.Networking download and upload handlers (Unity engine).
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    /// <summary>
    /// A download handler keeps the body bytes passed to Receive, and text decodes them as UTF-8.
    /// The file handler writes the body to disk instead and keeps no bytes.
    /// </summary>
    public class DownloadHandler : IDisposable
    {
        byte[] m_data;

        public virtual string text
        {
            get { return m_data != null ? Encoding.UTF8.GetString(m_data) : null; }
        }

        internal virtual void Receive(byte[] body, string url)
        {
            m_data = body;
        }

        internal virtual void Abort()
        {
        }

        public virtual void Dispose()
        {
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    // Writes the body to a file; the file goes when the request fails and removeFileOnAbort is set.
    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string m_path;

        public DownloadHandlerFile(string path)
        {
            m_path = path;
        }

        public bool removeFileOnAbort { get; set; }

        public override string text
        {
            get { throw new NotSupportedException("String access is not supported"); }
        }

        internal override void Receive(byte[] body, string url)
        {
            var dir = Path.GetDirectoryName(m_path);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllBytes(m_path, body);
            base.Receive(null, url);
        }

        internal override void Abort()
        {
            if (removeFileOnAbort && File.Exists(m_path))
                File.Delete(m_path);
        }
    }

    // Gives a blank Texture2D named after the URL: images are not decoded.
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        internal override void Receive(byte[] body, string url)
        {
            base.Receive(body, url);
            texture = new Texture2D { name = url };
        }

        public static Texture2D GetContent(UnityWebRequest www)
        {
            return (www.downloadHandler as DownloadHandlerTexture)?.texture;
        }
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }

        public virtual void Dispose()
        {
        }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }
}
