// Stand-in for Unity's device and platform types: SystemInfo, Handheld, AssetBundle, Caching, Profiler, Android bridge, navigation and network components.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
    public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

    public static class SystemInfo
    {
        static string id;
        // a random id kept in the data folder, so it stays the same for this installation
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (id != null) return id;
                string file = Path.Combine(Application.persistentDataPath, ".device_id");
                try
                {
                    if (File.Exists(file)) id = File.ReadAllText(file).Trim();
                    if (string.IsNullOrEmpty(id)) { id = Guid.NewGuid().ToString("N"); Directory.CreateDirectory(Path.GetDirectoryName(file)); File.WriteAllText(file, id); }
                }
                catch (IOException) { id = id ?? Guid.NewGuid().ToString("N"); }
                return id;
            }
        }
        public static string deviceModel { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return Environment.OSVersion.VersionString; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
    }

    public static class Handheld
    {
        public static int VibrateCount { get; private set; }
        // no vibrator here: counted only
        public static void Vibrate() { VibrateCount++; }
        // no movie player here: returns at once, as when the movie has ended
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Debug.Log("PlayFullScreenMovie: " + path);
            return true;
        }
    }

    public static class Profiler
    {
        public static uint usedHeapSize { get { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); } }
    }

    public struct Hash128 { }

    // The download cache for asset bundles; this stand-in loads bundles straight from their bytes and keeps none.
    public static class Caching
    {
        public static bool CleanCache() { return true; }
    }

    // An asset bundle here is a zip archive of named files: text files become TextAssets, PNG/JPEG images Texture2Ds or
    // Sprites; a name it lacks gives a placeholder (a prefab placeholder for GameObjects, blank art), as the design says.
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> made = new Dictionary<string, Object>();

        AssetBundle() { }
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (binary == null) return null;
            var ab = new AssetBundle();
            try
            {
                using (var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                    foreach (var e in zip.Entries.Where(e => e.Length > 0 || !e.FullName.EndsWith("/")))
                        using (var s = e.Open()) { var m = new MemoryStream(); s.CopyTo(m); ab.files[e.FullName] = m.ToArray(); }
            }
            catch (InvalidDataException)
            {
                // not an archive: a bundle with no files, named by the server's listing {"bundle": "NAME.unity3d", ...}
                var m = System.Text.RegularExpressions.Regex.Match(System.Text.Encoding.UTF8.GetString(binary), "\"bundle\":\"([^\"]*)\"");
                if (m.Success) ab.name = Path.GetFileNameWithoutExtension(m.Groups[1].Value);
            }
            loaded.Add(ab);
            return ab;
        }
        public static AssetBundle LoadFromFile(string path) { return File.Exists(path) ? LoadFromMemory(File.ReadAllBytes(path)) : null; }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return AssetBundleCreateRequest.Of(LoadFromMemory(binary)); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return AssetBundleCreateRequest.Of(LoadFromFile(path)); }

        KeyValuePair<string, byte[]> Find(string name)
        {
            string n = (name ?? "").Replace('\\', '/');
            return files.FirstOrDefault(f => string.Equals(f.Key, n, StringComparison.OrdinalIgnoreCase)
                || string.Equals(Path.GetFileNameWithoutExtension(f.Key), Path.GetFileNameWithoutExtension(n), StringComparison.OrdinalIgnoreCase));
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        public Object LoadAsset(string name, Type type)
        {
            string key = name + "|" + type;
            Object o;
            if (made.TryGetValue(key, out o) && o != null) return o;
            o = Make(name, type);
            if (o != null) made[key] = o;
            return o;
        }
        Object Make(string name, Type type)
        {
            var f = Find(name);
            string shortName = Path.GetFileNameWithoutExtension(name ?? "");
            if (f.Value != null)
            {
                string ext = Path.GetExtension(f.Key).ToLowerInvariant();
                bool image = ext == ".png" || ext == ".jpg" || ext == ".jpeg";
                if (image && (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite) || type == typeof(Object)))
                {
                    var tex = new Texture2D(2, 2); tex.name = shortName; tex.LoadImage(f.Value);
                    if (type != typeof(Sprite)) return tex;
                    var sp = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f)); sp.name = shortName; return sp;
                }
                if (!image && (type == typeof(TextAsset) || type == typeof(Object))) return new TextAsset(f.Value) { name = shortName };
            }
            else if (type == typeof(TextAsset)) return null;
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                // a prefab this bundle holds (registered as "BUNDLE/NAME"), else the one of that name
                return Resources.Load(Resources.IsRegistered(this.name + "/" + name) ? this.name + "/" + name : name, type == typeof(Object) ? typeof(GameObject) : type);
            }
            var asset = Engine.NewAsset(type);
            if (asset != null) asset.name = shortName;
            return asset;
        }
        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
        public T[] LoadAllAssets<T>() where T : Object { return LoadAllAssets(typeof(T)).Cast<T>().ToArray(); }
        public Object[] LoadAllAssets(Type type) { return files.Keys.Select(k => LoadAsset(k, type)).Where(o => o != null).ToArray(); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return AssetBundleRequest.Of(new[] { LoadAsset(name, type) }); }
        [Obsolete] public Object Load(string name, Type type) { return LoadAsset(name, type); }
        [Obsolete] public AssetBundleRequest LoadAsync(string name, Type type) { return LoadAssetAsync(name, type); }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var o in made.Values) if (o != null && !(o is GameObject)) DestroyImmediate(o, true);
            made.Clear(); files.Clear(); loaded.Remove(this);
            DestroyImmediate(this, true);
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        Object[] all = new Object[0];
        internal static AssetBundleRequest Of(Object[] assets) { var r = new AssetBundleRequest(); r.all = assets; r.Ready(); return r; }
        public Object asset { get { return all.Length > 0 ? all[0] : null; } }
        public Object[] allAssets { get { return all; } }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal static AssetBundleCreateRequest Of(AssetBundle b) { var r = new AssetBundleCreateRequest(); r.assetBundle = b; r.Ready(); return r; }
        public AssetBundle assetBundle { get; private set; }
    }

    // ---------- Android bridge: no Java here; calls reach nothing and give defaults (objects give further stand-ins) ----------
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        readonly string javaName;
        public AndroidJavaObject(string className, params object[] args) { javaName = className; }
        internal static T Default<T>(string name)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name);
            if (typeof(T) == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass(name);
            return default(T);
        }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return Default<T>(javaName + "." + methodName + "()"); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return Default<T>(javaName + "." + methodName + "()"); }
        public T Get<T>(string fieldName) { return Default<T>(javaName + "." + fieldName); }
        public T GetStatic<T>(string fieldName) { return Default<T>(javaName + "." + fieldName); }
        public void Dispose() { }
        public override string ToString() { return javaName; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread() { return 0; }
        public static int PushLocalFrame(int capacity) { return 0; }
        public static IntPtr PopLocalFrame(IntPtr ptr) { return ptr; }
    }

    // ---------- navigation and networking components named by the game's component cache ----------
    public sealed class NavMeshAgent : Behaviour { }
    public sealed class NavMeshObstacle : Behaviour { }
    public sealed class OffMeshLink : Component { }
    public sealed class NetworkView : Behaviour { }
}
