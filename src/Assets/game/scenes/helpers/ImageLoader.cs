/*
 * Caches one texture atom per URL and downloads each texture lazily. A download starts when an
 * atom becomes active, is polled on each late update, and on success stores the texture and
 * refreshes observers. A null URL is treated as empty, and an empty URL never downloads, so its
 * atom stays null. Going inactive during a download disposes the request, and a failed download
 * only logs a warning. In both cases the texture stays null, so the next activation starts the
 * download again.
 */
namespace Assets.game.scenes.helpers
{
    using System.Collections.Generic;
    using DraneTro.Async;
    using DraneTro.Unity;
    using DraneTro.Logging;
    using UnityEngine;
    using UnityEngine.Networking;

    public static class ImageLoader
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(ImageLoader));
        private static Dictionary<string, Atom<Texture2D>> m_atoms = new Dictionary<string, Atom<Texture2D>>();

        public static IAtom<Texture2D> Get(string url)
        {
            // Null and empty URLs share one cache entry.
            url = url ?? string.Empty;

            Atom<Texture2D> atom;
            if (!m_atoms.TryGetValue(url, out atom))
            {
                m_atoms.Add(url, atom = new LoaderAtom(url));
            }

            return atom;
        }

        private class LoaderAtom : Atom<Texture2D>
        {
            private readonly string m_url;
            private readonly Holder m_holder;
            private UnityWebRequest m_request;

            public LoaderAtom(string url)
                : this(url, new Holder())
            {
            }

            /// <summary>
            /// The holder is created in the chaining constructor because the base getter lambda
            /// must capture it before this instance exists. The getter then reads whatever texture
            /// is stored later.
            /// </summary>
            private LoaderAtom(string url, Holder holder)
                : base(() => holder.texture)
            {
                m_holder = holder;
                m_url = url;
            }

            protected override void OnActive()
            {
                base.OnActive();
                // A download starts only if none is running, no texture has loaded yet and the URL
                // is not empty.
                if (m_request == null && m_holder.texture == null &&
                    !string.IsNullOrEmpty(m_url))
                {
                    m_request = UnityWebRequestTexture.GetTexture(m_url);
                    m_request.Send();
                    Engine.lateUpdate.Connect(OnUpdate);
                }

            }

            protected override void OnInactive()
            {
                base.OnInactive();
                if (m_request != null)
                {
                    CleanUp();
                }
            }

            private void OnUpdate(params object[] args)
            {
                if (!m_request.isDone)
                {
                    return;
                }

                try
                {
                    if (m_request.isNetworkError)
                    {
                        m_log.WarnFormat("Faled to load {0}", m_url);
                    }
                    else
                    {
                        m_holder.texture = DownloadHandlerTexture.GetContent(m_request);
                        // ForceUpdate makes the atom re-read the holder, so observers get the new
                        // texture.
                        ForceUpdate();
                    }
                }
                finally
                {
                    // The finally block runs cleanup even if reading the texture throws, so the
                    // update handler never keeps polling a disposed request.
                    CleanUp();
                }
            }

            /// <summary>
            /// Expects m_request to be non-null. Both callers check this or run only while a
            /// request is in progress.
            /// </summary>
            private void CleanUp()
            {
                Engine.lateUpdate.Disconnect(OnUpdate);
                m_request.Dispose();
                m_request = null;
            }

            private class Holder
            {
                public Texture2D texture;
            }
        }
    }
}
