// Stand-in for Unity's particle systems: nothing is drawn; the live particle count follows emission rate, lifetime and play/stop times.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        float playStart = float.NaN;    // Time.time when playing began (NaN: not played)
        float emitEnd = float.NaN;      // Time.time when emitting stopped (NaN: emitting while played)
        bool emission = true;

        // plays from its creation, as with Unity's default "play on awake"
        public ParticleSystem() { playStart = Time.time; }

        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public Color startColor { get; set; } = Color.white;
        public int maxParticles { get; set; } = 1000;
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission
        {
            get { return emission; }
            set { if (emission == value) return; if (!value) EndEmission(); else if (!float.IsNaN(playStart)) emitEnd = float.NaN; emission = value; }
        }

        float EmitStop
        {
            get
            {
                float end = float.IsNaN(emitEnd) ? float.PositiveInfinity : emitEnd;
                return loop || float.IsNaN(playStart) ? end : Math.Min(end, playStart + duration);
            }
        }
        bool IsEmitting { get { return !float.IsNaN(playStart) && emission && Time.time < EmitStop; } }
        public bool isPlaying { get { return IsEmitting || particleCount > 0; } }
        public bool isStopped { get { return !isPlaying; } }
        // particles emitted within the last lifetime, while emitting
        public int particleCount
        {
            get
            {
                if (float.IsNaN(playStart) || (!emission && float.IsNaN(emitEnd))) return 0;
                float now = Time.time, from = Math.Max(playStart, now - startLifetime), to = Math.Min(EmitStop, now);
                return to > from ? (int)Math.Min(maxParticles, Math.Floor(emissionRate * (to - from))) : 0;
            }
        }

        IEnumerable<ParticleSystem> Family(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
        void EndEmission() { if (!float.IsNaN(playStart) && float.IsNaN(emitEnd)) emitEnd = Math.Min(Time.time, EmitStop); }
        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (var p in Family(withChildren).Where(p => !p.IsEmitting)) { p.playStart = Time.time; p.emitEnd = float.NaN; }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (var p in Family(withChildren)) p.EndEmission(); }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren)
        {
            foreach (var p in Family(withChildren)) if (p.IsEmitting) p.playStart = Time.time; else { p.playStart = float.NaN; p.emitEnd = float.NaN; }
        }
    }

    // Particle components named by the game's component cache.
    public sealed class ParticleSystemRenderer : Renderer { }
    public sealed class ParticleEmitter : Component { }
    public sealed class ParticleAnimator : Component { }
    public sealed class ParticleRenderer : Renderer { }
}
