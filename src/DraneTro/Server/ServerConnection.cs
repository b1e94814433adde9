// Protocol
//
// Every call is one HTTP POST to apiUrl. The request body is the JSON text
//     {"method": "<name>", "session": "<session>" or null, "params": {...}}
// and the response body (status 200) the JSON text
//     {"ok": true, "result": {...}}   or   {"ok": false, "error": "<message>"}
// With a non-empty cryptKey both bodies travel encrypted: the UTF-8 JSON bytes XORed with the
// UTF-8 bytes of the key, repeated (XorCrypt), then base64, sent as text/plain. With an empty key the
// bodies are the plain JSON, sent as application/json.
//
// Methods, params -> result:
//   authGooglePlay {"token": str} -> {"userId": int, "session": str, "hash": str or null}
//       Signs the player in (the same token gives the same user). The session goes into every
//       later request; "hash" is that of the user data the server holds (null if none).
//   getUserData   {} -> {"hash": str or null, "data": str, <root fields>}
//       "data" is the JSON text of the stored progress ("{}" and hash null if nothing is stored);
//       root fields ("best", "gold", "tickets") come back as they were given to setUserData.
//   setUserData   {"data": str, "hash": str, <root fields>} -> {"hash": str}
//       Stores the fields as given and answers the hash it stored (the one sent).
// Calls other than auth* need a valid session; the server answers ok=false otherwise.
// A transport failure, an HTTP error status, an unreadable response or ok=false fails the
// call with ServerConnectionException.

using System;
using System.Text;
using DraneTro.Async;
using DraneTro.Logging;
using DraneTro.Security.Crypt;
using DraneTro.Serialization.Json;
using DraneTro.Unity;
using UnityEngine.Networking;

namespace DraneTro.Server
{
    /// <summary>
    /// JSON calls to the game's server over HTTP (protocol at the top of this file). After a
    /// successful auth call the connection holds the session and the user id.
    /// </summary>
    public class ServerConnection
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(ServerConnection));

        #region Fields

        private readonly string m_apiUrl;
        private readonly ICrypt m_crypt;

        private string m_session;
        private int m_userId = -1;

        #endregion

        public ServerConnection(string apiUrl, string cryptKey)
        {
            m_apiUrl = apiUrl;
            m_crypt = string.IsNullOrEmpty(cryptKey) ? null : new XorCrypt(cryptKey);
        }

        #region Calls

        public bool isAuthenticated
        {
            get { return m_session != null; }
        }

        /// <summary>
        /// The signed-in user's id; -1 when not authenticated.
        /// </summary>
        public int userId
        {
            get { return m_userId; }
        }

        public Future<JSONObject> Send(string method, JSONObject request = null)
        {
            var body = JSONObject.CreateObject();
            body.AddField("method", method);
            body.AddField("session", m_session);
            body.AddField("params", request ?? JSONObject.CreateObject());

            m_log.DebugFormat("Send {0}", method);
            return WebApi.Send(CreateRequest(body.Stringify()))
                .Then(done => Future.Value(OnResponse(method, done)));
        }

        /// <summary>
        /// Drops the session; the next calls go unauthenticated.
        /// </summary>
        public void Reset()
        {
            m_session = null;
            m_userId = -1;
        }

        #endregion

        #region Methods

        private UnityWebRequest CreateRequest(string json)
        {
            var body = m_crypt == null ? json : Convert.ToBase64String(m_crypt.Encrypt(json));
            var request = new UnityWebRequest(m_apiUrl, "POST");
            request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body));
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", m_crypt == null ? "application/json" : "text/plain");
            return request;
        }

        private JSONObject OnResponse(string method, UnityWebRequest done)
        {
            string text;
            try
            {
                text = WebApi.ReadText(m_apiUrl, done);
            }
            catch (WebException ex)
            {
                throw new ServerConnectionException(method + ": " + ex.Message, ex);
            }

            JSONObject response;
            try
            {
                response = JSONObject.Parse(m_crypt == null ? text : m_crypt.Decrypt(Convert.FromBase64String(text)));
            }
            catch (FormatException ex)
            {
                throw new ServerConnectionException(method + ": unreadable response", ex);
            }

            var ok = response["ok"];
            if (ok == null || (string)ok != "true")
            {
                var error = (string)response["error"] ?? "unknown error";
                m_log.WarnFormat("{0} failed: {1}", method, error);
                throw new ServerConnectionException(error);
            }

            var result = response["result"];
            if (result == null || result.type != JSONObject.Type.Object)
                result = JSONObject.CreateObject();

            if (method.StartsWith("auth", StringComparison.Ordinal))
                OnAuthenticated(method, result);

            return result;
        }

        private void OnAuthenticated(string method, JSONObject result)
        {
            var session = (string)result["session"];
            int userId;
            if (session == null || result["userId"] == null || !result["userId"].TryGetInt(out userId))
                throw new ServerConnectionException(method + ": response lacks session or userId");

            m_session = session;
            m_userId = userId;
            m_log.DebugFormat("{0}: userId={1}", method, userId);
        }

        #endregion
    }
}
