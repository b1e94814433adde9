// Stand-in for the game's own server (AppSettings.serverApiUrl, serverVersionUrl): an HTTP server on 127.0.0.1 that
// keeps each player's data and answers the version string it is given. Follows the protocol written at the top of
// src/DraneTro/Server/ServerConnection.cs. Compiled into Stubs (tests start their own instance on a
// free port) and into the GameServer console (the start).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    public sealed class StandInGameServer : IDisposable
    {
        // The sign-in stand-in's server auth code (GooglePlayGames.PlayGamesSimulation.TokenFor).
        const string GOOGLE_TOKEN_PREFIX = "gp-token:";

        readonly HttpListener m_listener = new HttpListener();
        readonly byte[] m_key;
        readonly string m_dataPath;
        readonly TextWriter m_log;
        readonly object m_lock = new object();
        readonly Dictionary<string, int> m_sessions = new Dictionary<string, int>();
        JsonObject m_players = new JsonObject(); // player key ("gp:<id>") -> {"userId", "vk", "stored"}
        int m_nextUserId = 1;
        Thread m_thread;

        /// <param name="port">0 picks a free port.</param>
        /// <param name="dataPath">where the players' data is kept across runs; null keeps it in memory.</param>
        public StandInGameServer(int port, string version, string cryptKey, string dataPath = null, TextWriter log = null)
        {
            this.port = port != 0 ? port : FreePort();
            this.version = version;
            m_key = string.IsNullOrEmpty(cryptKey) ? null : Encoding.UTF8.GetBytes(cryptKey);
            m_dataPath = dataPath;
            m_log = log;
            if (m_dataPath != null && File.Exists(m_dataPath))
            {
                var saved = JsonNode.Parse(File.ReadAllText(m_dataPath));
                m_players = saved["players"].AsObject();
                m_nextUserId = (int)saved["nextUserId"];
            }
            m_listener.Prefixes.Add("http://127.0.0.1:" + this.port + "/");
        }

        public int port { get; private set; }

        // Stub-only: the API calls answered so far.
        public int apiCalls { get; private set; }

        // Answered by GET /version; may be changed while running.
        public volatile string version;

        public string apiUrl
        {
            get { return "http://127.0.0.1:" + port + "/api"; }
        }

        public StandInGameServer Start()
        {
            m_listener.Start();
            m_thread = new Thread(Serve) { IsBackground = true, Name = "StandInGameServer" };
            m_thread.Start();
            Log("listening on " + apiUrl + ", version " + version);
            return this;
        }

        public void Dispose()
        {
            m_listener.Close();
        }

        /// <summary>
        /// What the server keeps for a player (setUserData's params as given), or null.
        /// </summary>
        public JsonObject StoredData(string playerId)
        {
            lock (m_lock)
            {
                var stored = m_players["gp:" + playerId]?["stored"];
                return stored != null ? stored.DeepClone().AsObject() : null;
            }
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var free = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return free;
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (Exception)
                {
                    return; // closed
                }
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Log("error: " + ex.Message);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        void Answer(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath;
            string body;
            if (context.Request.HttpMethod == "GET" && path == "/version")
            {
                body = version;
                Log("version: " + body);
            }
            else if (context.Request.HttpMethod == "POST" && path == "/api")
            {
                string text;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    text = reader.ReadToEnd();
                }
                var answer = Call(JsonNode.Parse(m_key == null ? text : Encoding.UTF8.GetString(Xor(Convert.FromBase64String(text))))).ToJsonString();
                body = m_key == null ? answer : Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(answer)));
            }
            else
            {
                context.Response.StatusCode = 404;
                return;
            }
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        JsonObject Call(JsonNode request)
        {
            var method = (string)request["method"];
            var session = (string)request["session"];
            var args = request["params"] as JsonObject ?? new JsonObject();
            lock (m_lock)
            {
                apiCalls++;
                try
                {
                    var result = Dispatch(method, session, args);
                    return new JsonObject { ["ok"] = true, ["result"] = result };
                }
                catch (InvalidOperationException ex)
                {
                    Log(method + " refused: " + ex.Message);
                    return new JsonObject { ["ok"] = false, ["error"] = ex.Message };
                }
            }
        }

        JsonObject Dispatch(string method, string session, JsonObject args)
        {
            if (method == "authGooglePlay")
            {
                var token = (string)args["token"];
                if (token == null || !token.StartsWith(GOOGLE_TOKEN_PREFIX, StringComparison.Ordinal))
                    throw new InvalidOperationException("invalid Google Play token");
                return SignIn("gp:" + token.Substring(GOOGLE_TOKEN_PREFIX.Length));
            }

            int userId;
            if (session == null || !m_sessions.TryGetValue(session, out userId))
                throw new InvalidOperationException("not authenticated");
            var player = PlayerOf(userId);
            switch (method)
            {
                case "getUserData":
                    var stored = player["stored"]?.DeepClone().AsObject();
                    Log("getUserData user " + userId + ": hash " + (string)stored?["hash"]);
                    return stored ?? new JsonObject { ["hash"] = null, ["data"] = "{}" };
                case "setUserData":
                    player["stored"] = args.DeepClone();
                    Save();
                    Log("setUserData user " + userId + ": hash " + (string)args["hash"]);
                    return new JsonObject { ["hash"] = args["hash"]?.DeepClone() };
                default:
                    throw new InvalidOperationException("unknown method " + method);
            }
        }

        JsonObject SignIn(string playerKey)
        {
            var player = m_players[playerKey] as JsonObject;
            if (player == null)
            {
                m_players[playerKey] = player = new JsonObject { ["userId"] = m_nextUserId++ };
                Save();
            }
            var userId = (int)player["userId"];
            var session = Guid.NewGuid().ToString("N");
            m_sessions[session] = userId;
            var hash = (string)player["stored"]?["hash"];
            Log("sign-in " + playerKey + ": user " + userId + ", hash " + hash);
            return new JsonObject { ["userId"] = userId, ["session"] = session, ["hash"] = hash };
        }

        JsonObject PlayerOf(int userId)
        {
            foreach (var pair in m_players)
            {
                if ((int)pair.Value["userId"] == userId)
                    return pair.Value.AsObject();
            }
            throw new InvalidOperationException("no user " + userId);
        }

        void Save()
        {
            if (m_dataPath == null)
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_dataPath)));
            var saved = new JsonObject { ["nextUserId"] = m_nextUserId, ["players"] = m_players.DeepClone() };
            File.WriteAllText(m_dataPath, saved.ToJsonString());
        }

        byte[] Xor(byte[] bytes)
        {
            var output = new byte[bytes.Length];
            for (var i = 0; i < bytes.Length; i++)
                output[i] = (byte)(bytes[i] ^ m_key[i % m_key.Length]);
            return output;
        }

        void Log(string line)
        {
            if (m_log != null)
                m_log.WriteLine("[GameServer] " + line);
        }
    }
}
