// Stands in for Unity's player loop: Start, Update, LateUpdate, coroutines, Invoke, end-of-frame destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Engine
    {
        sealed class Invocation { public MonoBehaviour owner; public string method; public float time; }
        static readonly List<Invocation> invokes = new List<Invocation>();
        static bool inEndOfFrame;

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            // as in Unity, a coroutine that ended in its first step gives no handle
            return c.done ? null : c;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.ToArray()) if (c.owner == (object)owner && !c.done && which(c)) Finish(c);
        }
        // runs a coroutine until it yields something to wait for
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                var y = top.Current;
                c.resumeFrame = Time.frameCount + 1;
                c.resumeTime = float.MinValue;
                if (y is WaitForSeconds) c.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
                else if (y is WaitForEndOfFrame) { c.endOfFrame = true; c.resumeFrame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount; }
                else if (y is Coroutine) { var o = (Coroutine)y; if (!o.done) { c.waitingFor = o; c.resumeFrame = 0; } }
                else if (y is AsyncOperation) { var o = (AsyncOperation)y; c.blocked = () => !o.isDone; }
                else if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
                return;
            }
        }
        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
            foreach (var w in coroutines.Where(x => x.waitingFor == c).ToArray()) { w.waitingFor = null; if (w.owner != null && w.owner.go.activeInHierarchy) Step(w); }
        }
        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner == null || !c.owner.go.activeInHierarchy) { Finish(c); continue; }
                if (c.waitingFor != null || c.endOfFrame != endOfFrame || Time.frameCount < c.resumeFrame || Time.time < c.resumeTime) continue;
                if (c.blocked != null) { if (c.blocked()) continue; c.blocked = null; }
                c.endOfFrame = false;
                Step(c);
            }
        }
        /// <summary>Polls cond once a frame (after Update) and runs then when it holds.</summary>
        internal static void WaitThen(Func<bool> cond, Action then) { waits.Add(new KeyValuePair<Func<bool>, Action>(cond, then)); }

        // ---------- Invoke ----------
        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            if (FindMethod(owner.GetType(), method) == null) { Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called."); return; }
            invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + time });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method) { invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method)); }

        // ---------- the frame ----------
        /// <summary>Runs n frames of the player loop.</summary>
        public static void RunFrames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Frame(); }

        static void Frame()
        {
            WWW.AwaitPending();
            Time.Advance();
            SceneManagement.SceneManager.ProcessLoads();
            RunStarts();
            ForActive("FixedUpdate");
            Physics2D.Simulate();
            ForActive("Update");
            foreach (var inv in invokes.Where(i => i.time <= Time.time).ToArray())
            {
                invokes.Remove(inv);
                if (inv.owner == null) continue;
                Call(inv.owner, inv.method);
            }
            ResumeCoroutines(false);
            foreach (var w in waits.ToArray())
            {
                bool ready;
                try { ready = w.Key(); } catch (Exception e) { Debug.LogException(e); ready = true; }
                if (!ready) continue;
                waits.Remove(w);
                try { w.Value(); } catch (Exception e) { Debug.LogException(e); }
            }
            RunStarts();
            ForActive("LateUpdate");
            // each enabled camera renders: the scripts on its object hear OnPreRender and OnPostRender
            foreach (var cam in behaviours.OfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray())
                foreach (var m in new[] { "OnPreRender", "OnPostRender" }) SendMessage(cam.gameObject, m, null, SendMessageOptions.DontRequireReceiver);
            inEndOfFrame = true;
            try { ResumeCoroutines(true); } finally { inEndOfFrame = false; }
            foreach (var d in destroyQueue.Where(d => d.Value <= Time.time).ToArray()) { destroyQueue.Remove(d); DestroyNow(d.Key); }
            SceneManagement.SceneManager.ProcessLoads();
        }
        static void RunStarts()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var ready = pendingStart.Where(b => !b.destroyed && b.isActiveAndEnabled).ToArray();
                if (ready.Length == 0) return;
                foreach (var b in ready)
                {
                    if (!pendingStart.Remove(b) || b.destroyed || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    var r = Call(b, "Start") as IEnumerator;
                    if (r != null && b is MonoBehaviour) StartCoroutine((MonoBehaviour)b, r, "Start");
                }
            }
        }
        static void ForActive(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && !b.destroyed && b.isEnabled && b.go.activeInHierarchy && FindMethod(b.GetType(), message) != null) Call(b, message);
        }

        /// <summary>What the player does when the application is paused, resumed or quit.</summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (var b in behaviours.ToArray()) if (b.awoken && !b.destroyed) Call(b, "OnApplicationFocus", !paused);
            foreach (var b in behaviours.ToArray()) if (b.awoken && !b.destroyed) Call(b, "OnApplicationPause", paused);
        }
        public static void SendApplicationQuit()
        {
            foreach (var b in behaviours.ToArray()) if (b.awoken && !b.destroyed) Call(b, "OnApplicationQuit");
            QuitRequested = true;
        }
    }
}
