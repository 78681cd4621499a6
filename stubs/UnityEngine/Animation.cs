// Stand-in for Unity's animation types: Animator keeps its parameters and current state and times it; nothing is animated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    public class AnimationCurve
    {
        Keyframe[] k;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys { get { return (Keyframe[])k.Clone(); } set { k = (value ?? new Keyframe[0]).OrderBy(x => x.time).ToArray(); } }
        public int length { get { return k.Length; } }
        // clamped at both ends; cubic Hermite between keys
        public float Evaluate(float t)
        {
            if (k.Length == 0) return 0f;
            if (t <= k[0].time) return k[0].value;
            if (t >= k[k.Length - 1].time) return k[k.Length - 1].value;
            int i = 1; while (k[i].time < t) i++;
            Keyframe a = k[i - 1], b = k[i];
            float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }

    public sealed class AnimationClip : Object
    {
        // a blank clip lasts one second
        public float length { get; set; } = 1f;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal int hash;
        internal float len, norm;
        public int fullPathHash { get { return hash; } }
        public int shortNameHash { get { return hash; } }
        public float normalizedTime { get { return norm; } }
        public float length { get { return len; } }
        // "State" or "Layer.State"
        public bool IsName(string name)
        {
            if (Animator.StringToHash(name) == hash) return true;
            int dot = name.LastIndexOf('.');
            return dot >= 0 && Animator.StringToHash(name.Substring(dot + 1)) == hash;
        }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        int stateHash;
        float stateStart;   // Time.time when the current state began

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char ch in name ?? "") { h ^= ch; h *= 16777619; }
                return (int)h;
            }
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        T Get<T>(int id) { object v; return parameters.TryGetValue(id, out v) && v is T ? (T)v : default(T); }
        public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
        public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public void SetTrigger(string name) { parameters[StringToHash(name)] = true; }
        public void ResetTrigger(string name) { parameters[StringToHash(name)] = false; }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            int hash = StringToHash(stateName);
            float n = float.IsNegativeInfinity(normalizedTime) ? (hash == stateHash ? CurrentNormalized : 0f) : normalizedTime;
            stateHash = hash;
            stateStart = Time.time - n * ClipLength / (speed == 0f ? 1f : speed);
        }

        float ClipLength
        {
            get
            {
                var c = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips.FirstOrDefault(a => a != null && StringToHash(a.name) == stateHash) : null;
                return c != null && c.length > 0f ? c.length : 1f;
            }
        }
        float CurrentNormalized { get { return (Time.time - stateStart) * speed / ClipLength; } }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { hash = stateHash, len = ClipLength, norm = CurrentNormalized };
        }
    }

    // Legacy animation component, named by the game's component cache.
    public sealed class Animation : Behaviour { }
}
