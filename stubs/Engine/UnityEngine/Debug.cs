// Stand-in for the Unity engine: the console (Debug) and the application facts (Application).
// Logs go to standard error; an exception is always printed, as in a player log.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public class Logger
    {
        public bool logEnabled = true;
    }

    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();
        public static bool isDebugBuild => true;
        /// <summary>Where log lines go (the host and tests may redirect it).</summary>
        public static Action<LogType, string> Sink = (type, text) => Console.Error.WriteLine("[" + type + "] " + text);

        static void Write(LogType type, object message)
        {
            if (unityLogger.logEnabled || type == LogType.Exception) Sink(type, message?.ToString() ?? "Null");
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        /// <summary>
        /// The Draw and Break calls do nothing here; Unity draws these lines in the Scene view or
        /// pauses the Editor.
        /// </summary>
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float d) { }
        public static void DrawRay(Vector3 a, Vector3 d) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c, float t) { }
        public static void Break() { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum SystemLanguage { Korean = 23, English = 10, Unknown = 43 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// This is kept but not applied; the frame rate follows the calls to Engine.Step.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>The app's version, from the setting GAME_APP_VERSION (default 1.0).</summary>
        public static string version => Environment.GetEnvironmentVariable("GAME_APP_VERSION") ?? "1.0";
        /// <summary>
        /// These are fixed values, whatever machine the program runs on; Unity reports the real
        /// platform, language and network state.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => false;
        public static string identifier => "com.example.game";
        public static string productName => "Game";
        public static SystemLanguage systemLanguage => SystemLanguage.Korean;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool runInBackground { get; set; }
        public static string persistentDataPath => PlayerPrefs.Folder;
        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => System.IO.Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>The addresses opened, latest last (printed, as the device would open them).</summary>
        public static readonly System.Collections.Generic.List<string> OpenedURLs = new System.Collections.Generic.List<string>();
        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            Console.WriteLine("OpenURL " + url);
        }
        /// <summary>
        /// This only sets QuitRequested; Unity closes the player.
        /// </summary>
        public static void Quit() { QuitRequested = true; }
        public static bool QuitRequested;
    }
}
