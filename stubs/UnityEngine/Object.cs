// Stands in for UnityEngine.Object: Unity's null rules, Destroy, Instantiate, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int instanceId = System.Threading.Interlocked.Increment(ref nextId);
        internal bool destroyed;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value ?? ""; } }
        internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.instanceId = System.Threading.Interlocked.Increment(ref nextId); return o; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other) { var o = other as Object; return (o == null && other == null) || (o != null && CompareBaseObjects(this, o)); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool CompareBaseObjects(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
        public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
        public static implicit operator bool(Object exists) { return !CompareBaseObjects(exists, null); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            if (obj is Transform) { Debug.LogError("Destroying the Transform component is not permitted."); return; }
            Engine.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (obj == null) return;
            Engine.DestroyNow(obj);
        }

        [Obsolete] public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
        [Obsolete] public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (go == null) return;
            go.transform.root.gameObject.sceneHandle = SceneManagement.SceneManager.DontDestroyScene;
        }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null, false, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Engine.Clone(original, parent, false, null, null); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Engine.Clone(original, parent, instantiateInWorldSpace, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, null, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Engine.Clone(original, parent, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Engine.Clone(original, parent, worldPositionStays, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, true, position, rotation); }

        public static Object FindObjectOfType(Type type) { return Engine.LiveObjects(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.LiveObjects(typeof(T)).Cast<T>().ToArray(); }
    }
}
