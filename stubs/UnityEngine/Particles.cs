// Stand-in for Unity's particle systems: nothing is drawn; the live particle count follows emission rate, lifetime and play/stop times.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public sealed class ParticleSystem : Component
    {
        float playStart = float.NaN;    // Time.time when playing began (NaN: stopped)
        float emitEnd = float.NaN;      // Time.time when emitting stopped (NaN: still emitting while playing)
        float pausedAt = float.NaN;
        bool emission = true;
        readonly List<KeyValuePair<float, int>> bursts = new List<KeyValuePair<float, int>>();

        public ParticleSystem() { if (playOnAwake) playStart = Time.time; }

        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startRotation { get; set; }
        public Color startColor { get; set; } = Color.white;
        public float gravityModifier { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public int maxParticles { get; set; } = 1000;
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission { get { return emission; } set { if (emission == value) return; if (!value) EndEmission(); else if (!float.IsNaN(playStart)) emitEnd = float.NaN; emission = value; } }
        public ParticleSystemSimulationSpace simulationSpace { get; set; }
        public uint randomSeed { get; set; }

        float Now { get { return float.IsNaN(pausedAt) ? Time.time : pausedAt; } }
        float EmitStop
        {
            get
            {
                float end = float.IsNaN(emitEnd) ? float.PositiveInfinity : emitEnd;
                if (!loop && !float.IsNaN(playStart)) end = Math.Min(end, playStart + startDelay + duration / Math.Max(playbackSpeed, 1E-6f));
                return end;
            }
        }
        public bool isPlaying { get { return !float.IsNaN(playStart) && float.IsNaN(pausedAt) && (IsEmitting || particleCount > 0); } }
        public bool isEmitting { get { return IsEmitting; } }
        bool IsEmitting { get { return !float.IsNaN(playStart) && emission && Now < EmitStop; } }
        public bool isStopped { get { return float.IsNaN(pausedAt) && !IsEmitting && particleCount == 0; } }
        public bool isPaused { get { return !float.IsNaN(pausedAt); } }
        public float time { get { return float.IsNaN(playStart) ? 0f : (Now - playStart) * playbackSpeed % Math.Max(duration, 1E-6f); } }
        public int particleCount
        {
            get
            {
                float now = Now, life = startLifetime / Math.Max(playbackSpeed, 1E-6f);
                bursts.RemoveAll(b => now - b.Key >= life);
                double n = bursts.Sum(b => b.Value);
                if (!float.IsNaN(playStart) && emission || !float.IsNaN(emitEnd))
                {
                    float from = float.IsNaN(playStart) ? float.NaN : Math.Max(playStart + startDelay, now - life), to = Math.Min(EmitStop, now);
                    if (!float.IsNaN(from) && to > from) n += emissionRate * playbackSpeed * (to - from);
                }
                return (int)Math.Min(maxParticles, Math.Floor(n));
            }
        }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { return (withChildren ? Family() : new[] { this }).Any(p => p.IsEmitting || p.particleCount > 0); }

        IEnumerable<ParticleSystem> Family() { return GetComponentsInChildren<ParticleSystem>(true); }
        void EndEmission() { if (!float.IsNaN(playStart) && float.IsNaN(emitEnd)) emitEnd = Math.Min(Now, EmitStop); }
        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (var p in withChildren ? Family() : new[] { this })
            {
                if (!float.IsNaN(p.pausedAt)) { float d = Time.time - p.pausedAt; p.playStart += d; if (!float.IsNaN(p.emitEnd)) p.emitEnd += d; p.pausedAt = float.NaN; continue; }
                if (!float.IsNaN(p.playStart) && p.IsEmitting) continue;
                p.playStart = Time.time; p.emitEnd = float.NaN;
            }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var p in withChildren ? Family() : new[] { this })
            {
                p.pausedAt = float.NaN;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) { p.Clear(false); p.playStart = float.NaN; continue; }
                p.EndEmission();
            }
        }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (var p in withChildren ? Family() : new[] { this }) if (float.IsNaN(p.pausedAt)) p.pausedAt = Time.time; }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren)
        {
            foreach (var p in withChildren ? Family() : new[] { this })
            {
                p.bursts.Clear();
                if (!float.IsNaN(p.emitEnd)) { p.playStart = float.NaN; p.emitEnd = float.NaN; }
                else if (!float.IsNaN(p.playStart)) p.playStart = p.Now;
            }
        }
        public void Emit(int count) { if (count > 0) bursts.Add(new KeyValuePair<float, int>(Now, count)); }
        public void Simulate(float t) { if (!float.IsNaN(playStart)) playStart -= t; }
    }

    public sealed class ParticleSystemRenderer : Renderer { }
    // Legacy particle components (Unity 3/4): their state only.
    public sealed class ParticleEmitter : Component { public bool emit { get; set; } = true; public float minEmission { get; set; } = 50f; public float maxEmission { get; set; } = 50f; }
    public sealed class ParticleAnimator : Component { public bool autodestruct { get; set; } }
    public sealed class ParticleRenderer : Renderer { }
}
