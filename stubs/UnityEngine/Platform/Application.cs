// Stand-in for Unity's UnityEngine.Application (a Linux player: version from ProjectSettings.json, data folder, log events).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        French = 14,
        German = 15,
        Japanese = 22,
        Korean = 23,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        /// <summary>
        /// Fixed in this stub, as is systemLanguage below; Unity reports the real platform and the
        /// operating system's language.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static string version => ProjectSettings.Version;

        // The folder named by PERSISTENT_DATA_PATH, else userdata/ in the working folder; created on demand.
        public static string persistentDataPath
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                var path = Path.GetFullPath(string.IsNullOrEmpty(env) ? "userdata" : env);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only logs here; Unity opens the URL in the default browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        public static void Quit() => EngineLoop.RequestQuit();

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        internal static void ResetStandIn()
        {
            logMessageReceived = null;
            logMessageReceivedThreaded = null;
        }
    }
}
