// Stands in for Unity's coroutine and yield instruction types.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int resumeFrame;
        internal float resumeTime = float.MinValue;
        internal bool endOfFrame;
        internal Func<bool> blocked;
        internal Coroutine waitingFor;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public float waitTime { get { return until - Time.realtimeSinceStartup; } set { until = Time.realtimeSinceStartup + value; } }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Action onActivate;
        bool done, allow = true;
        float prog;
        Action<AsyncOperation> completedHandlers;
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : prog; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get { return allow; } set { allow = value; } }
        public event Action<AsyncOperation> completed
        {
            add { if (done) value(this); else completedHandlers += value; }
            remove { completedHandlers -= value; }
        }
        // ready: the work is loaded; activation waits for allowSceneActivation, as Unity's does
        internal void Ready()
        {
            prog = 0.9f;
            Engine.WaitThen(() => allow, () => { if (onActivate != null) onActivate(); Complete(); });
        }
        internal void Complete()
        {
            done = true; prog = 1f;
            if (completedHandlers != null) completedHandlers(this);
        }
    }
    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset { get { return loaded; } }
    }
}
