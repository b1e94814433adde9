// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity engine): real HTTP with HttpClient on a background
// task. Results are applied on the game thread at the start of the next frame (EngineRunner waits for requests
// in flight, up to a few seconds of real time each), so the network is instant in simulated time.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Sends each request through one shared HttpClient on a background task and adds it to a
    /// static in-flight list. CompleteInFlight, run each frame, waits for requests still inside
    /// their wait window. It then finishes every completed one, setting responseCode, result and
    /// error, feeding or aborting the download handler, and completing the operation. A second
    /// SendWebRequest returns the first operation.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Unity's enum also has InProgress = 0 and DataProcessingError. Here result stays at an
        /// unnamed 0 until the request finishes.
        /// </summary>
        public enum Result
        {
            Success = 1,
            ConnectionError = 2,
            ProtocolError = 3
        }

        public const string kHttpVerbGET = "GET";

        sealed class Response
        {
            public int status;
            public string reason;
            public byte[] body;
        }

        static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        static readonly List<UnityWebRequest> s_inFlight = new List<UnityWebRequest>();

        readonly Dictionary<string, string> m_requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Task<Response> m_task;
        CancellationTokenSource m_cancel;
        UnityWebRequestAsyncOperation m_operation;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
            : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool isDone { get; private set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; }
        public bool isNetworkError { get { return result == Result.ConnectionError; } }
        public bool isHttpError { get { return result == Result.ProtocolError; } }
        /// <summary>
        /// Jumps straight from 0 to 1 on completion, unlike Unity, which reports partial progress
        /// while the body downloads.
        /// </summary>
        public float downloadProgress { get { return isDone ? 1f : 0f; } }

        public void SetRequestHeader(string name, string value)
        {
            m_requestHeaders[name] = value;
        }

        public string GetRequestHeader(string name)
        {
            return m_requestHeaders.TryGetValue(name, out var v) ? v : null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_operation != null)
                return m_operation;
            m_operation = new UnityWebRequestAsyncOperation();
            m_cancel = new CancellationTokenSource();
            var token = m_cancel.Token;
            try
            {
                var message = BuildMessage();
                m_task = Task.Run(() => Send(message, token));
            }
            catch (Exception e)
            {
                // a malformed URL fails the request, as in Unity, rather than throwing here
                m_task = Task.FromException<Response>(e);
            }
            m_waitUntil = DateTime.UtcNow.AddSeconds(kFrameWaitSeconds);
            s_inFlight.Add(this);
            return m_operation;
        }

        public AsyncOperation Send()
        {
            return SendWebRequest();
        }

        HttpRequestMessage BuildMessage()
        {
            var message = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), url);
            if (uploadHandler != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                var contentType = GetRequestHeader("Content-Type");
                if (contentType != null)
                    message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            foreach (var kv in m_requestHeaders)
            {
                if (string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    continue;
                if (!message.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && message.Content != null)
                    message.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
            }
            return message;
        }

        static async Task<Response> Send(HttpRequestMessage message, CancellationToken token)
        {
            using (message)
            using (var response = await s_client.SendAsync(message, token).ConfigureAwait(false))
            {
                var r = new Response
                {
                    status = (int)response.StatusCode,
                    reason = response.ReasonPhrase,
                    body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false)
                };
                return r;
            }
        }

        // Called by the frame loop: waits for requests in flight, then applies the finished ones.
        // Frames wait (in real time) for a request's answer up to this long after it was sent, so a local server's
        // answer comes within a frame; past that the request goes on as a slow one and frames no longer wait.
        const double kFrameWaitSeconds = 3;

        DateTime m_waitUntil;

        internal static void CompleteInFlight()
        {
            if (s_inFlight.Count == 0)
                return;
            var now = DateTime.UtcNow;
            var tasks = new List<Task>();
            var until = now;
            foreach (var r in s_inFlight)
            {
                if (r.m_waitUntil > now)
                {
                    tasks.Add(r.m_task);
                    until = r.m_waitUntil > until ? r.m_waitUntil : until;
                }
            }
            try
            {
                Task.WaitAll(tasks.ToArray(), until - now);
            }
            catch (AggregateException)
            {
            }
            foreach (var r in s_inFlight.ToArray())
            {
                if (r.m_task.IsCompleted)
                {
                    s_inFlight.Remove(r);
                    r.Finish();
                }
            }
        }

        void Finish()
        {
            if (m_task.Status == TaskStatus.RanToCompletion)
            {
                var response = m_task.Result;
                responseCode = response.status;
                downloadHandler?.Receive(response.body, url);
                if (response.status >= 400)
                {
                    result = Result.ProtocolError;
                    error = "HTTP/1.1 " + response.status + " " + response.reason;
                }
                else
                    result = Result.Success;
            }
            else
            {
                result = Result.ConnectionError;
                var e = m_task.Exception?.GetBaseException();
                error = m_task.IsCanceled ? "Request timeout" : e is HttpRequestException ? "Cannot connect to destination host" : e?.Message;
                downloadHandler?.Abort();
            }
            isDone = true;
            m_operation.Complete();
        }

        public void Dispose()
        {
            if (!isDone && m_task != null)
                m_cancel?.Cancel();
            downloadHandler?.Dispose();
            uploadHandler?.Dispose();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation()
        {
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null);
        }
    }
}
