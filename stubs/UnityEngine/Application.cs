// Stand-in for UnityEngine.Application (Unity engine): paths and identity of the app; Quit/OpenURL are recorded
// for EngineRunner. dataPath/persistentDataPath have stub-only setters for host and tests.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string s_dataPath;
        static string s_persistentDataPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        // Default: the game's Assets folder, found by walking up from the running program.
        public static string dataPath
        {
            get
            {
                if (s_dataPath == null)
                    s_dataPath = FindDataPath();
                return s_dataPath;
            }
            set { s_dataPath = value; }
        }

        public static string persistentDataPath
        {
            get
            {
                // Unlike Unity's per-platform folder, this is a fixed folder under the system temp
                // path, created on each read.
                if (s_persistentDataPath == null)
                    s_persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
                Directory.CreateDirectory(s_persistentDataPath);
                return s_persistentDataPath;
            }
            set { s_persistentDataPath = value; }
        }

        static string FindDataPath()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var candidate = Path.Combine(dir.FullName, "src", "Assets");
                if (Directory.Exists(Path.Combine(candidate, "Resources")))
                    return candidate;
            }
            throw new DirectoryNotFoundException("src/Assets/Resources not found above " + AppContext.BaseDirectory);
        }

        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Fixed values; Unity reads these from the project's player settings.
        /// </summary>
        public static string productName { get; } = "Game";
        public static string identifier { get; } = "com.company.game";
        public static string version { get; } = "1.0";
        public static int targetFrameRate { get; set; } = -1;

        public static void Quit()
        {
            EngineLoop.RequestQuit();
        }

        public static void OpenURL(string url)
        {
            // Nothing is opened; Unity hands the URL to the system.
            EngineLoop.s_lastOpenedUrl = url;
            Debug.Log("Application.OpenURL: " + url);
        }
    }
}
