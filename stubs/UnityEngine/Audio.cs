// Stand-in for Unity's audio: silent sources whose play state and time follow the audio clock (real-time seconds since start).
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        int lengthSamples, chans, freq;
        // a blank clip: one second of silence
        AudioClip() : this(44100, 1, 44100) { }
        AudioClip(int lengthSamples, int channels, int frequency) { this.lengthSamples = lengthSamples; chans = Math.Max(1, channels); freq = Math.Max(1, frequency); }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var c = new AudioClip(lengthSamples, channels, frequency); c.name = name; return c;
        }
        public float length { get { return (float)lengthSamples / freq; } }
        public int samples { get { return lengthSamples; } }
        public int channels { get { return chans; } }
        public int frequency { get { return freq; } }
    }

    public static class AudioSettings
    {
        public static double dspTime { get { return Time.realtimeSinceStartup; } }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        AudioClip c;
        double startDsp = -1;   // audio clock time at which playback (from 'offset') begins; -1 when stopped
        float offset;           // clip position at startDsp

        public AudioClip clip { get { return c; } set { if (c != value) Stop(); c = value; } }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        float Elapsed { get { return (float)(AudioSettings.dspTime - startDsp) * pitch; } }
        public bool isPlaying
        {
            get
            {
                if (startDsp < 0 || c == null) return false;
                if (loop || Elapsed < 0f || offset + Elapsed < c.length) return true;
                startDsp = -1; offset = 0f; return false;
            }
        }
        public float time
        {
            get
            {
                if (c == null) return 0f;
                if (!isPlaying) return offset;
                float t = offset + Math.Max(0f, Elapsed);
                return loop && c.length > 0f ? t % c.length : t;
            }
            set
            {
                offset = c == null ? 0f : Mathf.Clamp(value, 0f, c.length);
                if (startDsp >= 0 && startDsp < AudioSettings.dspTime) startDsp = AudioSettings.dspTime;
            }
        }

        public void Play() { PlayScheduled(AudioSettings.dspTime); }
        public void PlayDelayed(float delay) { PlayScheduled(AudioSettings.dspTime + delay); }
        // starts from the set time if stopped, from the start if already playing
        public void PlayScheduled(double time) { if (c == null) return; if (startDsp >= 0) offset = 0f; startDsp = time; }
        public void Stop() { startDsp = -1; offset = 0f; }
    }

    // Audio components named by the game's component cache; no sound is made here.
    public sealed class AudioReverbZone : Behaviour { }
    public sealed class AudioLowPassFilter : Behaviour { }
    public sealed class AudioHighPassFilter : Behaviour { }
    public sealed class AudioDistortionFilter : Behaviour { }
    public sealed class AudioEchoFilter : Behaviour { }
    public sealed class AudioChorusFilter : Behaviour { }
    public sealed class AudioReverbFilter : Behaviour { }
}
