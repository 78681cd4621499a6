// Stands in for UnityEngine.SceneManagement: scenes built from a registry of root-object factories.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public static class SceneManager
    {
        sealed class Entry { public string name; public int buildIndex; public Action create; }
        static readonly List<Entry> registry = new List<Entry>();
        static readonly List<Action> loads = new List<Action>();
        static readonly List<int> loaded = new List<int> { DontDestroyScene };
        static int activeHandle, nextHandle = 1;
        internal const int DontDestroyScene = -1;

        /// <summary>Registers what a scene file would hold: createRoots makes the scene's root objects.</summary>
        public static void Register(string sceneName, int buildIndex, Action createRoots)
        {
            registry.RemoveAll(e => e.name == sceneName);
            registry.Add(new Entry { name = sceneName, buildIndex = buildIndex, create = createRoots });
        }

        // the scene new objects go to (before any load, an untitled one)
        internal static int ActiveHandle
        {
            get
            {
                if (activeHandle == 0) { activeHandle = nextHandle++; loaded.Add(activeHandle); }
                return activeHandle;
            }
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { Queue(Find(null, sceneBuildIndex), LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(Find(sceneName, -1), mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var e = Find(sceneName, -1);
            if (e == null) return null;
            var op = new AsyncOperation();
            op.onActivate = () => LoadNow(e, mode);
            op.Ready();
            return op;
        }

        static Entry Find(string name, int index)
        {
            var e = registry.FirstOrDefault(x => name != null ? x.name == name || x.name.EndsWith("/" + name) : x.buildIndex == index);
            if (e == null) Debug.LogError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return e;
        }
        static void Queue(Entry e, LoadSceneMode mode) { if (e != null) loads.Add(() => LoadNow(e, mode)); }

        // scene loads asked for during a frame happen at its end (or before the next one starts)
        internal static void ProcessLoads()
        {
            while (loads.Count > 0)
            {
                var l = loads[0];
                loads.RemoveAt(0);
                l();
            }
        }

        // Single: every root but DontDestroyOnLoad's goes; then the scene's roots are made and come alive
        static void LoadNow(Entry e, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var r in Engine.Roots().Where(g => g.sceneHandle != DontDestroyScene).ToArray()) Engine.DestroyNow(r);
                loaded.RemoveAll(h => h != DontDestroyScene);
            }
            int handle = nextHandle++, prevActive = activeHandle;
            loaded.Add(handle);
            activeHandle = handle;
            try { Engine.Batch(e.create, true); }
            catch (Exception ex) { Debug.LogException(ex); }
            if (mode == LoadSceneMode.Additive && loaded.Contains(prevActive)) activeHandle = prevActive;
        }
    }
}
