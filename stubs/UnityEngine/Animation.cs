// Stand-in for Unity's animation types: Animator keeps its parameters and current state and times it; nothing is animated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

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
        List<Keyframe> k;
        public AnimationCurve(params Keyframe[] keys) { k = (keys ?? new Keyframe[0]).OrderBy(x => x.time).ToList(); }
        public Keyframe[] keys { get { return k.ToArray(); } set { k = value.OrderBy(x => x.time).ToList(); } }
        public int length { get { return k.Count; } }
        public Keyframe this[int index] { get { return k[index]; } }
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;
        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
        public int AddKey(Keyframe key)
        {
            if (k.Any(x => x.time == key.time)) return -1;
            k.Add(key); k = k.OrderBy(x => x.time).ToList(); return k.IndexOf(key);
        }
        public void RemoveKey(int index) { k.RemoveAt(index); }
        public float Evaluate(float t)
        {
            if (k.Count == 0) return 0f;
            float t0 = k[0].time, t1 = k[k.Count - 1].time, len = t1 - t0;
            if (len > 0f && (t < t0 && preWrapMode == WrapMode.Loop || t > t1 && postWrapMode == WrapMode.Loop)) t = t0 + Mathf.Repeat(t - t0, len);
            else if (len > 0f && (t < t0 && preWrapMode == WrapMode.PingPong || t > t1 && postWrapMode == WrapMode.PingPong)) t = t0 + Mathf.PingPong(t - t0, len);
            if (t <= t0) return k[0].value;
            if (t >= t1) return k[k.Count - 1].value;
            int i = 1; while (k[i].time < t) i++;
            Keyframe a = k[i - 1], b = k[i];
            float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            // cubic Hermite between the two keys
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tan = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tan), new Keyframe(timeEnd, valueEnd, tan, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return new AnimationCurve(new Keyframe(timeStart, value, 0f, 0f), new Keyframe(timeEnd, value, 0f, 0f));
        }
    }

    public sealed class AnimationClip : Object
    {
        // a blank clip lasts one second
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
        public bool isLooping { get { return wrapMode == WrapMode.Loop; } }
        public Bounds localBounds { get; set; }
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal int hash, tagHash;
        internal float len, norm, spd;
        internal bool looping;
        public int fullPathHash { get { return hash; } }
        public int shortNameHash { get { return hash; } }
        public int nameHash { get { return hash; } }
        public float normalizedTime { get { return norm; } }
        public float length { get { return len; } }
        public float speed { get { return spd; } }
        public float speedMultiplier { get { return 1f; } }
        public bool loop { get { return looping; } }
        public bool IsName(string name) { return Animator.StringToHash(name) == hash || name.EndsWith("." + StateName(hash)); }
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == tagHash; }
        static string StateName(int h) { string n; lock (Animator.names) return Animator.names.TryGetValue(h, out n) ? n : "\0"; }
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
        internal static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        int stateHash;
        float stateStart;   // Time.time when the current state began
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char ch in name ?? "") { h ^= ch; h *= 16777619; }
                lock (names) names[(int)h] = name;
                return (int)h;
            }
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public Avatar avatar { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public int layerCount { get { return 1; } }
        public bool isInitialized { get { return true; } }

        T Get<T>(int id) { object v; return parameters.TryGetValue(id, out v) && v is T ? (T)v : default(T); }
        public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { parameters[id] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { parameters[id] = value; }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { parameters[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public void SetTrigger(string name) { parameters[StringToHash(name)] = true; }
        public void SetTrigger(int id) { parameters[id] = true; }
        public void ResetTrigger(string name) { parameters[StringToHash(name)] = false; }
        public void ResetTrigger(int id) { parameters[id] = false; }

        public void Play(string stateName) { Play(StringToHash(stateName), -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            float n = float.IsNegativeInfinity(normalizedTime) ? (stateNameHash == stateHash ? CurrentNormalized : 0f) : normalizedTime;
            stateHash = stateNameHash;
            stateStart = Time.time - n * ClipLength;
        }
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
        public void CrossFade(int stateNameHash, float transitionDuration, int layer, float normalizedTime) { Play(stateNameHash, layer, normalizedTime); }
        public void Rebind() { stateHash = 0; stateStart = Time.time; }
        public void Update(float deltaTime) { stateStart -= deltaTime; }
        public bool IsInTransition(int layerIndex) { return false; }
        public float GetLayerWeight(int layerIndex) { float w; return layerWeights.TryGetValue(layerIndex, out w) ? w : (layerIndex == 0 ? 1f : 0f); }
        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
        public bool HasState(int layerIndex, int stateID) { return stateID == stateHash; }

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
            return new AnimatorStateInfo { hash = stateHash, len = ClipLength, norm = CurrentNormalized, spd = speed };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public T GetBehaviour<T>() where T : StateMachineBehaviour { return null; }
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour { return new T[0]; }
    }

    public sealed class Avatar : Object { public bool isValid { get { return true; } } public bool isHuman { get { return false; } } }

    public sealed class AnimationState : TrackedReference
    {
        internal float startTime;
        internal bool playing;
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; } = 1f;
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float time { get { return playing ? (Time.time - startTime) * speed : 0f; } set { startTime = Time.time - value / (speed == 0f ? 1f : speed); } }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
    }
    public class TrackedReference { }

    // Legacy animation component: plays its clips by name, timed.
    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
        public void AddClip(AnimationClip clip, string newName) { RemoveClip(newName); states.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip.wrapMode }); }
        public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }
        public int GetClipCount() { return states.Count; }
        bool Running(AnimationState s) { return s.playing && (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong || s.wrapMode == WrapMode.ClampForever || s.time < s.length); }
        public bool isPlaying { get { return states.Any(Running); } }
        public bool IsPlaying(string name) { var s = this[name]; return s != null && Running(s); }
        public bool Play() { return clip != null ? Play(clip.name) : false; }
        public bool Play(string animation)
        {
            if (this[animation] == null && clip != null && clip.name == animation) AddClip(clip, animation);
            var s = this[animation];
            if (s == null) return false;
            foreach (var o in states) o.playing = false;
            s.playing = s.enabled = true; s.startTime = Time.time;
            return true;
        }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void Stop() { foreach (var s in states) s.playing = s.enabled = false; }
        public void Stop(string name) { var s = this[name]; if (s != null) s.playing = s.enabled = false; }
        public void Rewind() { foreach (var s in states) s.startTime = Time.time; }
        public void Sample() { }
        public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
    }
}
