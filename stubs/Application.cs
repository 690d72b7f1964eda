// A plain stand-in for the Unity engine (not the engine): the player, its scenes and its log,
// which goes to standard output one line a message.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Warning, Log }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static bool isPlaying { get; internal set; }

        /// <summary>Ends Engine.Run.</summary>
        public static void Quit() => Engine.quitting = true;

        /// <summary>True for the scenes put into the build with Engine.AddScene.</summary>
        public static bool CanStreamedLevelBeLoaded(string levelName) => Engine.scenes.ContainsKey(levelName);

        internal static void Logged(string message, LogType type) => logMessageReceived?.Invoke(message, "", type);

        internal static void Reset()
        {
            logMessageReceived = null;
            isPlaying = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);

        static void Write(object message, LogType type)
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Logged(text, type);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>At the end of the frame every object goes and the scene's build runs.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
