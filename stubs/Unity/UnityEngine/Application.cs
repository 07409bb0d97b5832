// Stand-in for UnityEngine.Application (Unity engine): levels, paths, platform, quit and the log callback.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static volatile LogCallback _logCallback;

        // Stand-in: the folder for PlayerPrefs and downloads; this environment variable moves it.
        public const string PersistentDataPathVariable = "GAME_PERSISTENT_DATA_PATH";

        public static string loadedLevelName { get; internal set; } = "";

        public static void LoadLevel(string name)
        {
            EngineLoop.RequestLoad(name, null);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            EngineLoop.RequestLoad(name, op);
            return op;
        }

        /// <summary>
        /// Fixed at LinuxPlayer in this stub, on any machine; Unity reports the platform actually
        /// running.
        /// </summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        /// <summary>
        /// Only logged here; Unity opens the URL through the system.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL(" + url + ")");
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit()");
            EngineLoop.RequestQuit();
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            _logCallback = handler;
        }

        // GAME_PERSISTENT_DATA_PATH if set (read each time), else ~/.local/share/GameClient; created on demand.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(PersistentDataPathVariable);
                if (string.IsNullOrEmpty(path))
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    if (string.IsNullOrEmpty(home))
                    {
                        home = Path.GetTempPath();
                    }
                    path = Path.Combine(home, ".local", "share", "GameClient");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        /// <summary>
        /// Starts at 30 here; Unity's default is -1.
        /// </summary>
        public static int targetFrameRate { get; set; } = 30;

        /// <summary>
        /// Always LAN-reachable here; Unity reports the current connection.
        /// </summary>
        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }
    }
}
