// Stand-in for the game's own server: the console that runs it for the start (see StandInGameServer).
// Usage: GameServer [VERSION] [--data FILE]. The port and the crypt key are those of the game's
// Resources/system/AppSettings.json; VERSION (answered by /version, "<build>/<bundles>") defaults to the
// build the settings name, so the game goes on without the update alert.
using System;
using System.IO;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var settings = JsonNode.Parse(File.ReadAllText(FindSettings()));
            var apiUrl = new Uri((string)settings["m_serverApiUrl"]);
            string version = null, dataPath = null;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                    dataPath = args[++i];
                else
                    version = args[i];
            }
            version = version ?? (int)settings["m_applicationBuild"] + "/default";

            using (new StandInGameServer(apiUrl.Port, version, (string)settings["m_serverCryptKey"], dataPath, Console.Out).Start())
            {
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
                stop.Wait();
            }
            return 0;
        }

        static string FindSettings()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var path = Path.Combine(dir.FullName, "src", "Assets", "Resources", "system", "AppSettings.json");
                if (File.Exists(path))
                    return path;
            }
            throw new FileNotFoundException("Resources/system/AppSettings.json not found above " + AppContext.BaseDirectory);
        }
    }
}
