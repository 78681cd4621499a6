// Stands in for UnityEngine.Resources and TextAsset: text files from the repo's Resources/ folder, placeholder prefabs, blank art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public byte[] bytes { get { return data; } }
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static string root;

        /// <summary>Registers what a prefab file under Resources would hold: create builds its objects.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> create) { prefabs[path] = create; cache.Remove(path + "|" + typeof(GameObject)); }
        internal static bool IsRegistered(string path) { return prefabs.ContainsKey(path); }
        // the prefab a serialized field points at, registered under "<declaring type's FullName>.<field>" (null if none)
        internal static GameObject FieldPrefab(System.Reflection.FieldInfo f)
        {
            string key = f.DeclaringType.FullName + "." + f.Name;
            return prefabs.ContainsKey(key) ? Load<GameObject>(key) : null;
        }
        static readonly Dictionary<string, Sprite[]> atlases = new Dictionary<string, Sprite[]>();
        /// <summary>Registers what an atlas texture under Resources holds: its sprites' names (blank art), as LoadAll gives them.</summary>
        public static void RegisterAtlas(string path, string[] spriteNames)
        {
            atlases[path] = spriteNames.Select(n => { var s = (Sprite)Engine.NewAsset(typeof(Sprite)); s.name = n; return s; }).ToArray();
        }

        /// <summary>The Resources folder: GAME_RESOURCES_DIR, else the nearest "Resources" folder above the working or program folder.</summary>
        public static string RootFolder
        {
            get
            {
                if (root != null) return root;
                root = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
                if (string.IsNullOrEmpty(root))
                    foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                        for (var d = new DirectoryInfo(start); d != null && string.IsNullOrEmpty(root); d = d.Parent)
                            if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) root = Path.Combine(d.FullName, "Resources");
                return root ?? (root = "Resources");
            }
        }
        static IEnumerable<string> Files(string dir)
        {
            var full = Path.Combine(RootFolder, dir);
            if (!Directory.Exists(full))
            {
                // Unity's resource paths ignore case
                var d = new DirectoryInfo(RootFolder);
                foreach (var part in dir.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    d = d == null || !d.Exists ? null : d.GetDirectories().FirstOrDefault(x => string.Equals(x.Name, part, StringComparison.OrdinalIgnoreCase));
                    if (d == null) return new string[0];
                }
                full = d.FullName;
            }
            return Directory.GetFiles(full).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal);
        }
        static string FindFile(string path)
        {
            string dir = Path.GetDirectoryName(path) ?? "", name = Path.GetFileName(path);
            var files = Files(dir).ToArray();
            return files.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name)
                ?? files.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance;
            Object o;
            if (cache.TryGetValue(key, out o) && o != null) return o;
            o = Make(path, systemTypeInstance);
            if (o != null) cache[key] = o;
            return o;
        }
        static Object Make(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                var file = FindFile(path);
                if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = name };
                if (type == typeof(TextAsset)) return null;
            }
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = Prefab(path, type);
                return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
            }
            var asset = Engine.NewAsset(type);
            if (asset != null) asset.name = name;
            return asset;
        }
        // a prefab asset: what the registry builds, else an object named after the file with the script of that name (if any)
        static GameObject Prefab(string path, Type type)
        {
            GameObject go = null;
            Engine.creatingAssets++;
            try
            {
                Engine.Batch(() =>
                {
                    Func<GameObject> create;
                    if (prefabs.TryGetValue(path, out create)) { go = create(); return; }
                    go = new GameObject(Path.GetFileName(path), typeof(RectTransform));
                    var script = typeof(Component).IsAssignableFrom(type) ? type : Engine.FindType(go.name);
                    if (script != null && typeof(MonoBehaviour).IsAssignableFrom(script) && !script.IsAbstract) go.AddComponent(script);
                }, true);
            }
            finally { Engine.creatingAssets--; }
            return go;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            Sprite[] atlas;
            if (systemTypeInstance == typeof(Sprite) && atlases.TryGetValue(path, out atlas)) return (Object[])atlas.Clone();
            if (systemTypeInstance != typeof(Object) && systemTypeInstance != typeof(TextAsset)) return new Object[0];
            return Files(path).Select(f => Load((path.Length == 0 ? "" : path.TrimEnd('/') + "/") + Path.GetFileNameWithoutExtension(f), typeof(TextAsset))).Where(o => o != null).ToArray();
        }
        public static AsyncOperation UnloadUnusedAssets()
        {
            cache.Clear();
            var op = new AsyncOperation();
            op.Ready();
            return op;
        }
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var k in cache.Where(kv => kv.Value == (object)assetToUnload).Select(kv => kv.Key).ToArray()) cache.Remove(k);
        }
    }
}
