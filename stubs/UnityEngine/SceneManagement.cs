// Stands in for UnityEngine.SceneManagement: scenes built from a registry of root-object factories.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        SceneManager.Info Data { get { return SceneManager.Get(handle); } }
        internal int Handle { get { return handle; } }
        public string name { get { var d = Data; return d == null ? null : d.name; } }
        public int buildIndex { get { var d = Data; return d == null ? -1 : d.buildIndex; } }
        public bool isLoaded { get { return SceneManager.IsLoaded(handle); } }
        public bool IsValid() { return Data != null; }
        public GameObject[] GetRootGameObjects() { int h = handle; return Engine.Roots().Where(g => g.sceneHandle == h).ToArray(); }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object o) { return o is Scene && ((Scene)o).handle == handle; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        internal sealed class Info { public int handle; public string name; public int buildIndex; public bool loaded; }
        sealed class Entry { public string name; public int buildIndex; public Action create; }
        static readonly List<Entry> registry = new List<Entry>();
        static readonly List<Info> scenes = new List<Info> { new Info { handle = DontDestroyScene, name = "DontDestroyOnLoad", buildIndex = -1, loaded = true } };
        static readonly List<KeyValuePair<Action, AsyncOperation>> loads = new List<KeyValuePair<Action, AsyncOperation>>();
        static int activeHandle, nextHandle = 1;
        internal const int DontDestroyScene = -1;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Registers what a scene file would hold: createRoots makes the scene's root objects.</summary>
        public static void Register(string sceneName, int buildIndex, Action createRoots)
        {
            registry.RemoveAll(e => e.name == sceneName);
            registry.Add(new Entry { name = sceneName, buildIndex = buildIndex, create = createRoots });
        }

        internal static Info Get(int handle) { return scenes.FirstOrDefault(s => s.handle == handle); }
        internal static bool IsLoaded(int handle) { var s = Get(handle); return s != null && s.loaded; }
        internal static int ActiveHandle
        {
            get
            {
                if (activeHandle == 0) { activeHandle = nextHandle++; scenes.Add(new Info { handle = activeHandle, name = "", buildIndex = -1, loaded = true }); }
                return activeHandle;
            }
        }
        public static int sceneCount { get { return scenes.Count(s => s.loaded && s.handle != DontDestroyScene); } }
        public static Scene GetActiveScene() { return new Scene(ActiveHandle); }
        public static Scene GetSceneAt(int index) { return new Scene(scenes.Where(s => s.loaded && s.handle != DontDestroyScene).ElementAt(index).handle); }
        public static Scene GetSceneByName(string name) { var s = scenes.FirstOrDefault(x => x.loaded && x.name == name); return new Scene(s == null ? 0 : s.handle); }
        public static bool SetActiveScene(Scene scene) { if (!scene.isLoaded) return false; activeHandle = scene.Handle; return true; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(Find(sceneName, -1), mode, null); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Queue(Find(null, sceneBuildIndex), mode, null); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return QueueAsync(Find(sceneName, -1), mode); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return QueueAsync(Find(null, sceneBuildIndex), mode); }

        static Entry Find(string name, int index)
        {
            var e = registry.FirstOrDefault(x => name != null ? x.name == name || x.name.EndsWith("/" + name) : x.buildIndex == index);
            if (e == null) Debug.LogError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return e;
        }
        static void Queue(Entry e, LoadSceneMode mode, AsyncOperation op)
        {
            if (e != null) loads.Add(new KeyValuePair<Action, AsyncOperation>(() => LoadNow(e, mode), op));
        }
        static AsyncOperation QueueAsync(Entry e, LoadSceneMode mode)
        {
            if (e == null) return null;
            var op = new AsyncOperation();
            op.onActivate = () => LoadNow(e, mode);
            op.Ready();
            return op;
        }
        // scene loads asked for during a frame happen at its end (or before the next one starts)
        internal static void ProcessLoads()
        {
            while (loads.Count > 0)
            {
                var l = loads[0];
                loads.RemoveAt(0);
                l.Key();
            }
        }

        static void LoadNow(Entry e, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var r in Engine.Roots().Where(g => g.sceneHandle != DontDestroyScene).ToArray()) Engine.DestroyNow(r);
                foreach (var s in scenes) if (s.handle != DontDestroyScene) s.loaded = false;
                scenes.RemoveAll(s => !s.loaded);
            }
            var info = new Info { handle = nextHandle++, name = e.name, buildIndex = e.buildIndex, loaded = true };
            scenes.Add(info);
            int prevActive = activeHandle;
            activeHandle = info.handle;
            try { Engine.Batch(e.create, true); }
            catch (Exception ex) { Debug.LogException(ex); }
            if (mode == LoadSceneMode.Additive && IsLoaded(prevActive)) activeHandle = prevActive;
            Engine.levelLoadTime = Time.time;
            if (sceneLoaded != null) sceneLoaded(new Scene(info.handle), mode);
        }
    }
}
