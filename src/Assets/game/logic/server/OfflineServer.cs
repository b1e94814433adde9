/*
 * Syncs the locally stored JSON user data with a remote API through a ServerConnection, and
 * otherwise stays silently offline. Authenticating with a platform token stores the returned user
 * id and the server's data hash. Downloads replace local storage and record the received hash as
 * the local one, while uploads send the data with its MD5 and record the hash the server returns.
 * Every storage save triggers an upload unless the client is unauthenticated or the known server
 * hash differs from the local one. The user id and per-user local hash live in PlayerPrefs, while
 * the server hash lives only in memory.
 */
using DraneTro.Logging;
using DraneTro.Storage;
using DraneTro.Storage.Json;
using DraneTro.Async;
using DraneTro.Unity;
using DraneTro.Serialization.Json;
using DraneTro.Server;

using UnityEngine;

namespace Assets.game.logic.server
{
	public class OfflineServer : IServer
	{
		public OfflineServer(string apiUrl, string cryptKey, int timeout = 5)
		{
			m_connection = new ServerConnection(apiUrl, cryptKey);
			m_timeout = timeout;
			m_storage.dataSaved += OnStorageDataSaved;
		}

		public string serverDataHash { get; private set; }

		public string localDataHash
		{
			// The key includes the user id, so each account keeps its own hash. Before login the
			// id is -1, so that key is used.
			get { return PlayerPrefs.GetString("Server.userDataHash" + this.userId, null); }
			private set { PlayerPrefs.SetString("Server.userDataHash" + this.userId, value); }
		}

		public int userId
		{
			get { return PlayerPrefs.GetInt("Server.userId", -1); }
			private set { PlayerPrefs.SetInt("Server.userId", value); }
		}

		public bool isAuthenticated
		{
			get { return m_connection.isAuthenticated; }
		}

		public bool isUserDataChangedOnServer
		{
			// A null server hash counts as unknown, not changed, e.g. server "a1" against local
			// "b2" reports a change and blocks autosave.
			get { return serverDataHash != null && this.serverDataHash != this.localDataHash; }
		}

		void OnStorageDataSaved()
		{
			if (!m_connection.isAuthenticated)
			{
				return; // silent offline mode
			}

			if (this.isUserDataChangedOnServer)
			{
				m_log.Warn("Autosave canceled due to user data changed on server");
				return;
			}
			// Failures are only logged, so the local hash stays as it was and a later save tries
			// the upload again.
			this.UploadUserData().Catch<System.Exception>(ex =>
			{
				m_log.WarnFormat("Autosave failed: {0}", ex.Message);
			});
		}

		public Future AuthGooglePlay(string token)
		{
			return Future.Run(() =>
			{
				if (this.isAuthenticated)
				{
					throw new ServerException(ServerErrorCode.AlreadyAuthenticated);
				}

				var request = JSONObject.CreateObject();
				request.AddField("token", token);

				m_log.Debug("AuthGooglePlay");
				return m_connection.Send("authGooglePlay", request)
					.Then(response =>
					{
						// The id copied from the connection also switches localDataHash to this
						// user's key.
						this.userId = m_connection.userId;
						this.serverDataHash = (string)response["hash"];
						m_log.DebugFormat("AuthGooglePlay success: userId={0}, hash={1}", this.userId, this.serverDataHash);
					})
					.Timeout(m_timeout, () =>
					{
						m_log.Warn("AuthGooglePlay failed: timeout exceed");
						return Future.Value(JSONObject.CreateObject()); // empty response to prevent Catch() being called
					})
					.Catch<ServerConnectionException>(ex =>
					{
						// Connection errors are rethrown as a ServerException with the same
						// message and the generic Error code.
						throw new ServerException(ex.Message);
					});
			});
		}

		/// <summary>
		/// Follows the same flow as AuthGooglePlay, using the authGameCenter endpoint.
		/// </summary>
		public Future AuthGameCenter(string token)
		{
			return Future.Run(() =>
			{
				if (this.isAuthenticated)
				{
					throw new ServerException(ServerErrorCode.AlreadyAuthenticated);
				}

				var request = JSONObject.CreateObject();
				request.AddField("token", token);

				m_log.Debug("AuthGameCenter");
				return m_connection.Send("authGameCenter", request)
					.Then(response =>
					{
						this.userId = m_connection.userId;
						this.serverDataHash = (string)response["hash"];
						m_log.DebugFormat("AuthGameCenter success: userId={0}, hash={1}", this.userId, this.serverDataHash);
					})
					.Timeout(m_timeout, () =>
					{
						m_log.Warn("AuthGameCenter failed: timeout exceed");
						return Future.Value(JSONObject.CreateObject()); // empty response to prevent Catch() being called
					})
					.Catch<ServerConnectionException>(ex =>
					{
						throw new ServerException(ex.Message);
					});
			});
		}

		public Future LinkVK(string token)
		{
			return Future.Run(() =>
			{
				// Unlike the auth methods, linking requires an existing session, and its response
				// is only logged.
				if (!this.isAuthenticated)
				{
					throw new ServerException(ServerErrorCode.NotAuthenticated);
				}

				var request = JSONObject.CreateObject();
				request.AddField("token", token);

				m_log.Debug("LinkVK");
				return m_connection.Send("linkVK", request)
					.Then(response =>
					{
						m_log.Debug("LinkVK success");
					})
					.Timeout(m_timeout, () =>
					{
						m_log.Warn("LinkVK failed: timeout exceed");
						return Future.Value(JSONObject.CreateObject()); // empty response to prevent Catch() being called
					})
					.Catch<ServerConnectionException>(ex =>
					{
						throw new ServerException(ex.Message);
					});
			});
		}

		public Future Logout()
		{
			return Future.Run(() =>
			{
				m_log.Debug("Logout");
				// Clearing the id and server hash makes isUserDataChangedOnServer false and points
				// localDataHash at the -1 key. The previous user's hash stays in PlayerPrefs.
				this.userId = -1;
				this.serverDataHash = null;
				m_connection.Reset();
			});
		}

		public Future DownloadUserData()
		{
			return Future.Run(() =>
			{
				if (!m_connection.isAuthenticated)
				{
					throw new ServerException(ServerErrorCode.NotAuthenticated);
				}

				m_log.Debug("DownloadUserData");
				return m_connection.Send("getUserData")
					.Then(response =>
					{
						// The hash is removed before conversion so it does not end up among the
						// user data.
						var dataHash = (string)response["hash"];
						response.RemoveField("hash");
						var data = this.GetDataFromResponse(response);
						m_log.DebugFormat("DownloadUserData success: hash={0}", dataHash);

						m_storage.SetData(data);
						// The recorded local hash is the one the server sent with this data, not
						// an MD5 computed locally.
						this.localDataHash = dataHash;
					})
					.Timeout(m_timeout, () =>
					{
						m_log.Warn("DownloadUserData failed: timeout exceed");
						return Future.Value((JSONObject)null); // prevent Catch() being called
					})
					.Catch<ServerConnectionException>(ex =>
					{
						throw new ServerException(ex.Message);
					});
			});
		}

		public Future UploadUserData()
		{
			return Future.Run(() =>
			{
				// Unlike a download, an upload while unauthenticated returns success instead of
				// raising NotAuthenticated.
				if (!m_connection.isAuthenticated)
				{
					return Future.Value();
				}

				var data = m_storage.GetData();
				var dataHash = MD5.Calculate(data.Stringify());

				// The upload is skipped when the MD5 of the serialized data equals the recorded
				// local hash.
				if (this.localDataHash == dataHash)
				{
					return Future.Value(); // skip
				}

				m_log.DebugFormat("UploadUserData: hash={0}", dataHash);
				var request = JSONObject.CreateObject();
				this.PutDataToRequest(request, data);
				request.AddField("hash", dataHash);

				return m_connection.Send("setUserData", request)
					.Then(response =>
					{
						var newDataHash = (string)response["hash"];
						m_log.DebugFormat("UploadUserData success: hash={0}", newDataHash);
						// The server's returned hash is kept rather than the local one, so later
						// comparisons use the server's value. The server now holds this copy, so
						// autosave is no longer blocked.
						this.localDataHash = newDataHash;
						this.serverDataHash = newDataHash;
					})
					.Timeout(m_timeout, () =>
					{
						m_log.Warn("UploadUserData failed: timeout exceed");
						return Future.Value((JSONObject)null); // prevent Catch() being called
					})
					.Catch<ServerConnectionException>(ex =>
					{
						throw new ServerException(ex.Message);
					});
			});
		}

		/// <summary>
		/// Fields named in ROOT_FIELDS go into the request as separate top-level fields. All other
		/// fields are serialized together into one "data" string, and GetDataFromResponse reverses
		/// this split.
		/// </summary>
		void PutDataToRequest(JSONObject request, JSONObject data)
		{
			var secureData = JSONObject.CreateObject();
			foreach (var pair in data)
			{
				string key = pair.Key;
				JSONObject value = pair.Value;

				if (System.Array.IndexOf(ROOT_FIELDS, key) != -1)
				{
					request.AddField(key, value);
				}
				else
				{
					secureData.AddField(key, value);
				}
			}
			request.AddField("data", secureData.Stringify());
		}

		JSONObject GetDataFromResponse(JSONObject response)
		{
			// Parses the "data" string, then copies each ROOT_FIELDS entry back from the top level
			// of the response.
			var secureData = JSONObject.Parse((string)response["data"]);
			foreach (string key in ROOT_FIELDS)
			{
				secureData.AddField(key, response[key]);
			}
			return secureData;
		}

		static readonly ILog m_log = LogManager.GetLogger(typeof(OfflineServer));
		static readonly string[] ROOT_FIELDS = new[] { "best", "gold", "tickets" };

		readonly ServerConnection m_connection;
		/// <summary>
		/// The cast throws InvalidCastException unless the resolved storage is a JsonFileStorage,
		/// which provides GetData, SetData and dataSaved.
		/// </summary>
		readonly JsonFileStorage m_storage = (JsonFileStorage)Locator.Resolve<IStorage>();
		readonly int m_timeout;
	}
}
