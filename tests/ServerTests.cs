using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Assets.game;
using Assets.game.logic.account;
using Assets.game.logic.server;
using DraneTro.Async;
using DraneTro.Security.Crypt;
using DraneTro.Serialization.Json;
using DraneTro.Server;
using DraneTro.Storage;
using DraneTro.Storage.Json;
using DraneTro.Unity;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Sign-in and cloud save through the game's server stand-in, OfflineServer's rules, the update check.
    /// Each test runs its own server on a free port and points the loaded AppSettings at it.
    /// </summary>
    public class ServerTests
    {
        const string Player = "local-player";
        const string Token = "gp-token:" + Player;

        /// <summary>
        /// Starts a stand-in server on a free port answering <paramref name="version"/> and points the game's settings at it.
        /// </summary>
        internal static StandInGameServer Serve(string version = "1/default")
        {
            var server = new StandInGameServer(0, version, Settings().serverCryptKey);
            PointAt(server.port);
            return server.Start();
        }

        internal static AppSettings PointAt(int port)
        {
            // Set before the URLs are written, so KeepOffTheSettingsAddress leaves alone settings
            // that any test has pointed itself.
            s_pointed = true;
            var settings = Settings();
            foreach (var field in new[] { "m_serverApiUrl", "m_serverVersionUrl" })
            {
                typeof(AppSettings).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(settings, "http://127.0.0.1:" + port + (field == "m_serverApiUrl" ? "/api" : "/version"));
            }
            return settings;
        }

        /// <summary>
        /// Only PointAt sets this flag, and nothing here clears it.
        /// </summary>
        static bool s_pointed;

        /// <summary>
        /// Unless the test pointed the settings at a server of its own, points them at a closed port: no test reaches
        /// the address the settings name, where the start's server may be running.
        /// </summary>
        internal static void KeepOffTheSettingsAddress()
        {
            if (!s_pointed)
            {
                PointAt(ClosedPort);
            }
        }

        static AppSettings Settings()
        {
            // PointAt writes its URLs into the instance loaded from this Resources path.
            return Resources.Load<AppSettings>("system/AppSettings");
        }

        // Nothing listens there, and the test servers are given ports in the ephemeral range, never this one.
        const int ClosedPort = 1;

        internal static void Await(Future future)
        {
            var done = false;
            Exception error = null;
            // Catch keeps any failure and WhenComplete ends the wait either way, so a failed
            // future fails on Assert.Null instead of running into the time limit.
            future.Catch(ex => { error = ex; }).WhenComplete(() => done = true);
            // Pumps frames until done is set, with a limit of 30.
            Assert.True(EngineRunner.RunUntil(() => done, 30f), "not done");
            Assert.Null(error);
        }

        [Fact]
        public void GoogleSignInSavesToTheServerLaterStartsSignInSilentlyOrAskAgainAndAnotherDeviceLoadsItWhenChosen()
        {
            // The rest of the body runs only when Isolated.Enter returns false.
            if (Isolated.Enter(this)) return;
            var dir = MenuDriver.NewSaveDir();
            // One server spans every phase, so each later start and the second device see what the
            // earlier phases stored.
            using (var server = Serve())
            {
                Isolated.Call(this, nameof(FirstDevice), server.port, dir);
                // The same start runs twice: first the simulated silent sign-in succeeds, then it
                // is canceled and the sign-in button has to come back.
                Isolated.Call(this, nameof(LaterStart), server.port, dir, true);
                Isolated.Call(this, nameof(LaterStart), server.port, dir, false);
                // The gold is read straight from the server's stored copy, so the second device's
                // loaded gold is compared with what the server really holds.
                var gold = (int)server.StoredData(Player)["gold"];
                Isolated.Call(this, nameof(SecondDevice), server.port, gold);
            }
            // Removed here because FirstDevice and LaterStart leave their games undisposed on this
            // folder.
            Directory.Delete(dir, true);
        }

        void FirstDevice(int port, string dir)
        {
            PointAt(port);
            var game = GameDriver.Boot(dir, toMainMenu: false); // not disposed: that would delete the save folder
            game.Press("authButton");
            game.ToMainMenu();
            game.Press("grabButton"); // the week bonus's award is saved, and uploaded
            game.Press("grabButton");
            game.Press("settingsButton");
            Assert.Contains("socialText: Connected", game.screen);
            // Each press on socialButton toggles the sign-in, and isAuthenticated follows the
            // label both ways.
            game.Press("socialButton");
            Assert.Contains("socialText: Not connected", game.screen);
            Assert.False(game.Resolve<IServer>().isAuthenticated);
            game.Press("socialButton");
            Assert.Contains("socialText: Connected", game.screen);
            Assert.True(game.Resolve<IServer>().isAuthenticated);
            Application.Quit();
        }

        void LaterStart(int port, string dir, bool signedIn)
        {
            PointAt(port);
            // Set before Boot so that the silent sign-in at startup gets this result.
            GooglePlayGames.PlayGamesSimulation.signInResult = signedIn ? GooglePlayGames.SignInStatus.Success : GooglePlayGames.SignInStatus.Canceled;
            var game = GameDriver.Boot(dir, toMainMenu: false);
            // The sign-in button shows only when the silent sign-in did not succeed.
            Assert.Equal(!signedIn, game.Shows("[authButton]"));
            Assert.Equal(signedIn, game.Resolve<IServer>().isAuthenticated);
            // The upload sent on the last quit reached the server but its answer came after the app had quit.
            if (game.Shows("title: Saved progress found"))
            {
                // The same button loads the server copy in SecondDevice.
                game.Press("positioveButton");
            }
            game.ToMainMenu();
            Application.Quit();
        }

        void SecondDevice(int port, int serverGold)
        {
            PointAt(port);
            // No save folder is given, so this device starts with nothing local and signing in
            // finds the server's copy.
            using (var game = GameDriver.Boot(toMainMenu: false))
            {
                game.Press("authButton");
                Assert.Contains("title: Saved progress found", game.screen);
                game.Press("positioveButton"); // Load
                game.ToMainMenu();
                Assert.Equal(serverGold, game.Resolve<IAccount>().gold.value);
            }
        }

        [Fact]
        public void PlayingAnonymouslyNeverCallsTheServer()
        {
            if (Isolated.Enter(this)) return;
            using (var server = Serve())
            using (var game = GameDriver.Boot())
            {
                game.Press("grabButton");
                Assert.Equal("anon", PlayerPrefs.GetString("login_state"));
                Assert.Equal(0, server.apiCalls);
            }
        }

        [Fact]
        public void SignInLetsTheGameGoOnWhenTheServerIsDown()
        {
            if (Isolated.Enter(this)) return;
            // Every request fails at connect. Sign-in must still record "gplay" and reach the
            // menu, with isAuthenticated false.
            PointAt(ClosedPort);
            using (var game = GameDriver.Boot(toMainMenu: false))
            {
                game.Press("authButton");
                game.ToMainMenu();
                Assert.Equal("gplay", PlayerPrefs.GetString("login_state"));
                Assert.False(game.Resolve<IServer>().isAuthenticated);
            }
        }

        [Fact]
        public void OfflineServerKeepsRootFieldsOutOfDataAndAutosavesOnlyWhileTheCopiesAgree()
        {
            if (Isolated.Enter(this)) return;
            using (var stand = Serve())
            {
                var key = Settings().serverCryptKey;
                Application.persistentDataPath = MenuDriver.NewSaveDir();
                var file = Path.Combine(Application.persistentDataPath, "save.dat");
                var storage = new JsonFileStorage(file, new XorCrypt("k"));
                Locator.Register<IStorage>(storage);
                var server = new OfflineServer(stand.apiUrl, key, 5);
                Await(server.AuthGooglePlay(Token));
                Assert.False(server.isUserDataChangedOnServer); // the server holds nothing yet

                storage.SetInt("gold", 10);
                storage.SetInt("k", 3);
                storage.Save(); // autosave
                EngineRunner.Frame();
                var stored = stand.StoredData(Player);
                Assert.Equal(10, (int)stored["gold"]);
                Assert.Equal("{\"k\":3}", (string)stored["data"]);

                // Another device stores its copy: this one must choose before it autosaves again.
                var other = new ServerConnection(stand.apiUrl, key);
                var auth = JSONObject.CreateObject();
                auth.AddField("token", Token);
                Await(other.Send("authGooglePlay", auth));
                // The hash "other" marks this copy, so a later hash check shows whether an
                // autosave overwrote it.
                var copy = JSONObject.Parse("{\"data\":\"{\\\"k\\\":7}\",\"gold\":99,\"hash\":\"other\"}");
                Await(other.Send("setUserData", copy));
                // Signing out and in again is what brings the server's changed copy to light in
                // isUserDataChangedOnServer.
                Await(server.Logout());
                Await(server.AuthGooglePlay(Token));
                Assert.True(server.isUserDataChangedOnServer);
                storage.Save();
                EngineRunner.Frame();
                // The hash is still "other", so the save just above was held back.
                Assert.Equal("other", (string)stand.StoredData(Player)["hash"]);

                // Download replaces the local copy, on disk too.
                Await(server.DownloadUserData());
                Assert.Equal(99, storage.GetInt("gold", 0));
                // A second JsonFileStorage over the same file reads k as 7, which shows the
                // download was written to disk and not only kept in memory.
                Assert.Equal(7, new JsonFileStorage(file, new XorCrypt("k")).GetInt("k", 0));
                Assert.False(server.isUserDataChangedOnServer);

                // Upload keeps it, and autosave goes on after it.
                Await(other.Send("setUserData", copy));
                Await(server.Logout());
                Await(server.AuthGooglePlay(Token));
                Await(server.UploadUserData());
                // After the download the local copy holds gold 99, so uploading it leaves the
                // server at 99.
                Assert.Equal(99, (int)stand.StoredData(Player)["gold"]);
                storage.SetInt("gold", 12);
                storage.Save();
                EngineRunner.Frame();
                // The autosave is no longer held back: gold 12 reaches the server after one frame.
                Assert.Equal(12, (int)stand.StoredData(Player)["gold"]);
                Assert.False(server.isUserDataChangedOnServer);
            }
        }

        [Fact]
        public void AServerThatNeverAnswersTimesOutWithAnEmptyAnswer()
        {
            if (Isolated.Enter(this)) return;
            // Port 0 picks a free loopback port. Nothing reads from or writes to the accepted
            // connections.
            var silent = new TcpListener(IPAddress.Loopback, 0); // takes connections, never answers
            silent.Start();
            try
            {
                Application.persistentDataPath = MenuDriver.NewSaveDir();
                Locator.Register<IStorage>(new JsonFileStorage(Path.Combine(Application.persistentDataPath, "save.dat"), new XorCrypt("k")));
                var server = new OfflineServer("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/api", "", 5);
                var done = false;
                // done is set only through Then. The test expects that to happen once the timeout
                // passes, with isAuthenticated still false.
                server.AuthGooglePlay(Token).Then(() => done = true);
                EngineRunner.Frame(6f); // the frame waits a few real seconds for the request, then 6 s of game time pass
                Assert.True(done);
                Assert.False(server.isAuthenticated);
            }
            finally
            {
                // Stopped even when an assert fails, so the listener's port is given back.
                silent.Stop();
            }
        }

        [Fact]
        public void TheUpdateCheckUsesTheServerAnswerElseTheLastOneKept_ANewerBuildAsksToUpdateAndQuits()
        {
            if (Isolated.Enter(this)) return;
            Isolated.Call(this, nameof(StartWith), "1/default", "2/default", false, "1/default"); // the answer, not the kept one: the same build goes on
            Isolated.Call(this, nameof(StartWith), null, "2/default", true, "2/default");  // server down: the kept answer
            Isolated.Call(this, nameof(StartWith), null, null, false, null);               // nothing kept: "0/default"
        }

        void StartWith(string served, string kept, bool alert, string keptAfter)
        {
            Application.persistentDataPath = MenuDriver.NewSaveDir();
            if (kept != null)
            {
                PlayerPrefs.SetString("WebConfig.version", kept);
            }
            // A using on a null resource is allowed in C#; with no server there is nothing to
            // dispose.
            using (served != null ? Serve(served) : null)
            {
                if (served == null)
                {
                    // The version request fails at connect, so the game falls back on the kept
                    // answer.
                    PointAt(ClosedPort);
                }
                using (var game = GameDriver.Boot(Application.persistentDataPath, toMainMenu: false))
                {
                    Assert.Equal(alert, game.Shows("title: Update available"));
                    Assert.Equal(!alert, game.Shows("[authButton]"));
                    // Null as the default makes a missing key read as null, which matches the case
                    // where nothing was kept.
                    Assert.Equal(keptAfter, PlayerPrefs.GetString("WebConfig.version", null));
                    if (alert)
                    {
                        game.Press("positioveButton");
                        // Accepting opens the settings' updateLink and requests a quit.
                        Assert.Equal(Settings().updateLink, EngineRunner.lastOpenedUrl);
                        Assert.True(EngineRunner.quitRequested);
                    }
                }
            }
        }
    }
}
