// Stands in for UnityEngine.Application: log listeners, paths under one data folder (GAME_DATA_DIR), scene loading, URLs.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        // the build is Android's (UNITY_ANDROID)
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) { var h = logMessageReceived; if (h != null) h(condition, stackTrace, type); }

        /// <summary>Every URL the game asked to open (nothing is opened).</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        static string Folder(string sub)
        {
            string root = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            if (string.IsNullOrEmpty(root)) root = "gamedata";
            string path = Path.GetFullPath(Path.Combine(root, sub));
            Directory.CreateDirectory(path);
            return path.Replace('\\', '/');
        }
        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string temporaryCachePath { get { return Folder("cache"); } }
        public static string streamingAssetsPath { get { return Folder("streaming"); } }

        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL: " + url); }
        public static void Quit() { Engine.SendApplicationQuit(); }

        [Obsolete] public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
        [Obsolete] public static AsyncOperation LoadLevelAdditiveAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name, SceneManagement.LoadSceneMode.Additive); }
    }
}
