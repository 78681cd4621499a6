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
    public class AsyncOperation : YieldInstruction
    {
        internal Action onActivate;
        bool done;
        float prog;
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : prog; } }
        // ready: the work is loaded; it takes effect in the frame loop, as Unity's does
        internal void Ready()
        {
            prog = 0.9f;
            Engine.WaitThen(() => true, () => { if (onActivate != null) onActivate(); done = true; });
        }
    }
}
