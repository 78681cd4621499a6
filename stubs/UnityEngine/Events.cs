// Stands in for UnityEngine.Events: UnityAction delegates and UnityEvents with runtime and persistent (scene or prefab file) listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public abstract class UnityEventBase
    {
        readonly List<Delegate> calls = new List<Delegate>();
        // the listeners a scene or prefab file holds (added while one is built): called first, kept by Instantiate, not removed at run time
        readonly List<Delegate> persistent = new List<Delegate>();
        protected void AddCall(Delegate d) { if (d != null) (Engine.building > 0 ? persistent : calls).Add(d); }
        protected void RemoveCall(Delegate d) { int i = calls.LastIndexOf(d); if (i >= 0) calls.RemoveAt(i); }
        // listeners added or removed while invoking take effect next time, as in Unity
        protected Delegate[] Calls() { return persistent.Concat(calls).ToArray(); }
        public void RemoveAllListeners() { calls.Clear(); }
        // a copy's persistent listeners call the copies of the objects they called (or passed as arguments) inside the copied tree
        internal void CopyPersistent(UnityEventBase from, Dictionary<Object, Object> map)
        {
            foreach (var d in from.persistent)
            {
                object target = d.Target;
                if (target != null && (target is Object || target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false)))
                {
                    Object copy;
                    if (target is Object) target = map.TryGetValue((Object)target, out copy) ? copy : target;
                    else
                    {
                        target = RuntimeHelpers.GetUninitializedObject(d.Target.GetType());
                        foreach (var f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        {
                            object v = f.GetValue(d.Target);
                            f.SetValue(target, v is Object && map.TryGetValue((Object)v, out copy) ? copy : v);
                        }
                    }
                }
                persistent.Add(target == d.Target ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method));
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { foreach (UnityAction c in Calls()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls()) c(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> c in Calls()) c(arg0, arg1); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> c in Calls()) c(arg0, arg1, arg2); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) { foreach (UnityAction<T0, T1, T2, T3> c in Calls()) c(arg0, arg1, arg2, arg3); }
    }
}
