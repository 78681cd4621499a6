// Stands in for Unity's native core: object registry, life cycle, coroutines, Invoke, the frame loop, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static GameObject constructingFor;
        internal static int creatingAssets;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Func<bool>, Action>> waits = new List<KeyValuePair<Func<bool>, Action>>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static List<Component> batch;
        internal static int building; // above 0 while a scene or prefab file's objects are built

        /// <summary>Seconds of game time per frame.</summary>
        public static float FrameStep { get { return Time.step; } set { Time.step = value; } }
        /// <summary>How deep placeholder objects nest below the object that needs them.</summary>
        public static int PlaceholderDepth = 3;
        public static bool QuitRequested { get; internal set; }

        // ---------- registry ----------
        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(g => !g.isAsset && !g.destroyed).ToArray();
        }
        internal static IEnumerable<GameObject> Roots() { return SceneObjects().Where(g => g.transform.parent == null); }
        internal static IEnumerable<Object> LiveObjects(Type type)
        {
            var gos = SceneObjects().Where(g => g.activeInHierarchy).ToArray();
            if (type.IsAssignableFrom(typeof(GameObject))) return gos;
            return gos.SelectMany(g => g.components).Where(type.IsInstanceOfType).Cast<Object>().ToArray();
        }
        internal static void MoveRoot(GameObject go, int index)
        {
            var roots = Roots().Where(r => r.sceneHandle == go.sceneHandle && r != go).ToList();
            objects.Remove(go);
            if (index < 0 || index >= roots.Count) objects.Add(go);
            else objects.Insert(objects.IndexOf(roots[index]), go);
        }
        internal static Type FindType(string name)
        {
            Type t;
            lock (typeCache)
                if (!typeCache.TryGetValue(name, out t))
                    typeCache[name] = t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                        .FirstOrDefault(x => x.FullName == name) ?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } }).FirstOrDefault(x => x.Name == name);
            return t;
        }
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        // ---------- messages ----------
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[key] = m;
        }
        // calls a message method if the object has one; exceptions are logged as Unity does
        internal static object Call(object target, string name, object arg = null)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }
        internal static void SendMessage(GameObject g, string name, object value, SendMessageOptions options)
        {
            bool any = false;
            if (g.activeInHierarchy)
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour && FindMethod(c.GetType(), name) != null) { any = true; Call(c, name, value); }
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // ---------- components and life cycle ----------
        internal static Component NewComponent(GameObject go, Type type)
        {
            var prev = constructingFor;
            constructingFor = go;
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            finally { constructingFor = prev; }
            c.go = go;
            if (c is MonoBehaviour) SerializedDefaults(c);
            go.components.Add(c);
            var b = c as Behaviour;
            if (b != null && !go.isAsset) behaviours.Add(b);
            return c;
        }
        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract) { Debug.LogError("AddComponent: '" + type + "' is not a component type"); return null; }
            if (type == typeof(RectTransform) && !(go.transform is RectTransform)) return ToRect(go);
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform is RectTransform || type == typeof(Transform) ? go.transform : null;
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && go.GetComponent(type) != null) { Debug.LogError("Can't add component '" + type.Name + "' because one is already there"); return null; }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && go.GetComponent(t) == null && !t.IsAbstract) AddComponent(go, t);
            var c = NewComponent(go, type);
            if (batch != null) { batch.Add(c); return c; }
            if (go.activeInHierarchy && !go.isAsset) Awaken(c);
            return c;
        }
        static RectTransform ToRect(GameObject go)
        {
            var old = go.transform;
            var rt = (RectTransform)NewComponent(go, typeof(RectTransform));
            go.components.Remove(rt);
            go.components[go.components.IndexOf(old)] = rt;
            rt.CopyFrom(old);
            rt.parentT = old.parentT;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            rt.children = old.children;
            foreach (var ch in rt.children) ch.parentT = rt;
            old.destroyed = true;
            go.SetTransform(rt);
            return rt;
        }
        // Awake and OnEnable for a component on an active object
        static void Awaken(Component c)
        {
            var b = c as Behaviour;
            if (b == null || b.destroyed || !b.go.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; pendingStart.Add(b); Call(b, "Awake"); }
            if (b.isEnabled && !b.enableCalled && !b.destroyed && b.go.activeInHierarchy) { b.enableCalled = true; Call(b, "OnEnable"); }
        }
        static void Disable(Behaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            Call(b, "OnDisable");
        }
        internal static void Activate(GameObject go)
        {
            if (go.isAsset || batch != null) return;
            foreach (var g in go.Descendants(false).ToArray())
                foreach (var c in g.components.ToArray()) if (g.activeInHierarchy) Awaken(c);
        }
        // subtree of go that was active before go was switched off
        static IEnumerable<GameObject> WasActive(GameObject go)
        {
            yield return go;
            foreach (var ch in go.transform.children.ToArray())
                if (ch.gameObject.active) foreach (var g in WasActive(ch.gameObject)) yield return g;
        }
        internal static void Deactivate(GameObject go)
        {
            if (go.isAsset) return;
            foreach (var g in WasActive(go).ToArray())
                foreach (var c in g.components.ToArray())
                {
                    var b = c as Behaviour;
                    if (b == null) continue;
                    Disable(b);
                    if (b is MonoBehaviour) StopCoroutines((MonoBehaviour)b, x => true);
                }
        }
        internal static void EnabledChanged(Behaviour b)
        {
            if (b.go == null || b.go.isAsset || !b.go.activeInHierarchy) return;
            if (b.isEnabled) Awaken(b); else Disable(b);
        }
        internal static void ParentChanged(Transform t)
        {
            if (t.go.isAsset || batch != null) return;
            foreach (var g in t.go.Descendants(false).ToArray())
                foreach (var c in g.components.ToArray()) if (c is MonoBehaviour && FindMethod(c.GetType(), "OnTransformParentChanged") != null) Call(c, "OnTransformParentChanged");
        }

        // runs creation code with Awake held back; the new components get placeholders if asked, then come alive together
        static HashSet<Type> prefabOwners;
        internal static void Batch(Action create, bool placeholders)
        {
            var outer = batch;
            var mine = new List<Component>();
            batch = mine;
            if (placeholders) building++;
            try
            {
                create();
                if (placeholders) foreach (var c in mine.ToArray()) if (!c.destroyed) FillPlaceholders(c, 0, new HashSet<Type>(prefabOwners ?? new HashSet<Type>()));
            }
            finally { batch = outer; if (placeholders) building--; }
            // a prefab asset built inside another build is finished: its placeholders are not filled again there
            if (outer != null) outer.AddRange(mine.Where(c => !c.go.isAsset));
            else foreach (var c in mine) if (!c.go.isAsset && c.go.activeInHierarchy) Awaken(c);
        }

        // ---------- placeholders for what scene and prefab files would hold ----------
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }
        static IEnumerable<FieldInfo> OwnFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
        }
        static void FillPlaceholders(Component c, int depth, HashSet<Type> chain)
        {
            if (c is Transform || depth >= PlaceholderDepth || !chain.Add(c.GetType())) return;
            FillFields(c, c, depth, chain, false, 0);
            chain.Remove(c.GetType());
        }
        // fields named for prefabs (or inside such a group) or instantiated by the code get prefab-like assets, the others child objects of the owner
        static void FillFields(object target, Component owner, int depth, HashSet<Type> chain, bool prefabs, int nesting)
        {
            foreach (var f in OwnFields(target.GetType()))
            {
                var ft = f.FieldType;
                // a game's field that no code reads needs no placeholder
                if (!IsSerialized(f) || ft.IsAbstract || ft.ContainsGenericParameters || (f.Module != typeof(Engine).Module && !IsRead(f))) continue;
                bool prefab = prefabs || f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || IsInstantiated(f);
                var value = f.GetValue(target);
                if (SerializableClass(ft) && value != null && nesting < 3 && !(target is Object && IsEventType(ft))) { FillFields(value, owner, depth, chain, prefab, nesting + 1); continue; }
                if (!typeof(Object).IsAssignableFrom(ft) || value as Object != null) continue;
                if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                {
                    if (ft != typeof(GameObject) && !typeof(Transform).IsAssignableFrom(ft) && chain.Contains(ft)) continue;
                    // a registered prefab, like a placeholder one, holds no reference back to the scripts that lead to it
                    var saved = prefabOwners;
                    prefabOwners = chain;
                    GameObject registered;
                    try { registered = prefab ? Resources.FieldPrefab(f) : null; }
                    finally { prefabOwners = saved; }
                    if (registered != null) { f.SetValue(target, ft == typeof(GameObject) ? registered : (Object)registered.GetComponent(ft)); continue; }
                    // registered as no prefab: the file leaves the field unset (the code fills it)
                    if (Resources.IsRegistered(f.DeclaringType.FullName + "." + f.Name) && (prefab || Resources.FieldPrefab(f) == null)) continue;
                    bool asset = prefab || owner.go.isAsset;
                    if (asset) creatingAssets++;
                    GameObject child;
                    try { child = new GameObject(f.Name, typeof(RectTransform)); }
                    finally { if (asset) creatingAssets--; }
                    if (!prefab) child.transform.SetParent(owner.transform, false);
                    Object placed = child;
                    // a GameObject field named after one of the game's scripts holds an object with that script
                    var script = ft == typeof(GameObject) ? FindType(f.Name) : ft;
                    if (typeof(Transform).IsAssignableFrom(ft)) placed = child.transform;
                    else if (script != null && typeof(Component).IsAssignableFrom(script) && !script.IsAbstract && (ft != typeof(GameObject) || script.Assembly != typeof(Engine).Assembly && !chain.Contains(script)))
                    {
                        var comp = AddComponent(child, script);
                        if (comp != null) FillPlaceholders(comp, depth + 1, chain);
                        if (ft != typeof(GameObject)) placed = comp;
                    }
                    f.SetValue(target, placed);
                }
                else { var a = NewAsset(ft); if (a != null) { a.name = f.Name; f.SetValue(target, a); } }
            }
        }
        /// <summary>A blank asset of an art or data type (Sprite, Texture2D, AudioClip, ScriptableObject...).</summary>
        public static Object NewAsset(Type type)
        {
            if (type.IsAbstract || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)) return null;
            Object o;
            try { o = (Object)Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { o = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            if (o is ScriptableObject) { SerializedDefaults(o); Call(o, "Awake"); Call(o, "OnEnable"); }
            return o;
        }

        // ---------- destroying ----------
        internal static void ScheduleDestroy(Object obj, float t) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) { go.active = false; Deactivate(go); go.active = true; }
                var all = go.Descendants(true).ToArray();
                foreach (var g in all)
                    foreach (var c in g.components.ToArray()) DestroyComponent(c, false);
                var p = go.transform.parent;
                if (p != null) p.children.Remove(go.transform);
                foreach (var g in all) { g.destroyed = true; objects.Remove(g); foreach (var c in g.components) c.destroyed = true; }
                return;
            }
            var comp = obj as Component;
            if (comp is Transform) return;
            if (comp != null) { DestroyComponent(comp, true); return; }
            if (obj is ScriptableObject) { Call(obj, "OnDisable"); Call(obj, "OnDestroy"); }
            obj.destroyed = true;
        }
        static void DestroyComponent(Component c, bool remove)
        {
            var b = c as Behaviour;
            if (b != null)
            {
                if (b.go.activeInHierarchy) Disable(b);
                var mb = b as MonoBehaviour;
                if (mb != null) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
                if (b.awoken) Call(b, "OnDestroy");
                behaviours.Remove(b);
                pendingStart.Remove(b);
            }
            if (remove) { c.go.components.Remove(c); c.destroyed = true; }
        }

        // ---------- Instantiate ----------
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (srcGo == null) { var copy = original.ShallowCopy(); copy.name = original.name + "(Clone)"; return copy; }
            var map = new Dictionary<Object, Object>();
            GameObject root = null;
            Batch(() =>
            {
                root = CopyTree(srcGo, map);
                root.name = srcGo.name + "(Clone)";
                foreach (var kv in map.ToArray())
                    if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
                if (parent != null) root.transform.SetParent(parent, worldStays && pos == null);
                if (pos != null) { root.transform.position = pos.Value; root.transform.rotation = rot.Value; }
            }, false);
            return map[original];
        }
        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            map[src] = g; map[src.transform] = g.transform;
            g.tag = src.tag; g.layer = src.layer; g.active = src.active;
            g.transform.CopyFrom(src.transform);
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var nc = NewComponent(g, c.GetType());
                if (batch != null) batch.Add(nc);
                if (c is Behaviour) ((Behaviour)nc).isEnabled = ((Behaviour)c).isEnabled;
                map[c] = nc;
            }
            foreach (var ch in src.transform.children) CopyTree(ch.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in OwnFields(src.GetType()))
            {
                bool engine = IsEngineType(f.DeclaringType);
                if (f.IsStatic || f.IsLiteral || (!engine && !IsSerialized(f)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                object v;
                if (CopyValue(f.GetValue(src), f.FieldType, map, depth, engine, out v)) f.SetValue(dst, v);
            }
        }
        static bool CopyValue(object v, Type declared, Dictionary<Object, Object> map, int depth, bool engine, out object result)
        {
            result = v;
            if (v == null || v is string || declared.IsPrimitive || declared.IsEnum) return true;
            var o = v as Object;
            if (o != null) { Object m; if (map.TryGetValue(o, out m)) result = m; return true; }
            var t = v.GetType();
            if (IsEventType(t)) { result = Activator.CreateInstance(t); ((Events.UnityEventBase)result).CopyPersistent((Events.UnityEventBase)v, map); return true; }
            if (t.IsValueType) return true;
            if (depth > 8) return false;
            var arr = v as Array;
            if (arr != null)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) { object e; if (CopyValue(arr.GetValue(i), t.GetElementType(), map, depth + 1, engine, out e)) na.SetValue(e, i); }
                result = na; return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { object ce; CopyValue(e, et, map, depth + 1, engine, out ce); nl.Add(ce); }
                result = nl; return true;
            }
            if (!SerializableClass(t)) return engine;
            var n = NewPlain(t);
            CopyFields(v, n, map, depth + 1);
            result = n; return true;
        }
        // a class of its own that Unity's serializer writes out and reads back (not System's collections, not delegates)
        static bool SerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && (IsEventType(t) || (t.IsSerializable && !(t.Namespace ?? "").StartsWith("System")));
        }
        static object NewPlain(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }
        // what Unity's serializer gives a new script object: no null strings, arrays, lists or serializable classes
        internal static void SerializedDefaults(object target, int depth = 0)
        {
            if (depth > 4 || IsEngineType(target.GetType())) return;
            foreach (var f in OwnFields(target.GetType()))
            {
                if (!IsSerialized(f) || f.GetValue(target) != null) continue;
                var ft = f.FieldType;
                object v = null;
                if (ft == typeof(string)) v = "";
                else if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                else if (SerializableClass(ft) && !ft.ContainsGenericParameters) { v = NewPlain(ft); SerializedDefaults(v, depth + 1); }
                if (v != null) f.SetValue(target, v);
            }
        }
        // the engine stand-in's own types keep all their state; the game's scripts only what Unity serializes
        static bool IsEngineType(Type t) { var n = t.Namespace ?? ""; return n == "UnityEngine" || n.StartsWith("UnityEngine."); }
        static bool IsEventType(Type t)
        {
            for (; t != null; t = t.BaseType) if (t.FullName == "UnityEngine.Events.UnityEventBase") return true;
            return false;
        }
    }
}
