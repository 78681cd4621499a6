// Stand-in for Unity's audio: silent sources whose play state and time follow the audio clock (real-time seconds since start).
using System;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

    public sealed class AudioClip : Object
    {
        float[] data;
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
        public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
        public bool preloadAudioData { get { return true; } }
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }
        public bool GetData(float[] buffer, int offsetSamples)
        {
            for (int i = 0; i < buffer.Length; i++) { int k = offsetSamples * chans + i; buffer[i] = data != null && k < data.Length ? data[k] : 0f; }
            return true;
        }
        public bool SetData(float[] buffer, int offsetSamples)
        {
            if (data == null) data = new float[lengthSamples * chans];
            for (int i = 0; i < buffer.Length && offsetSamples * chans + i < data.Length; i++) data[offsetSamples * chans + i] = buffer[i];
            return true;
        }
    }

    public static class AudioSettings
    {
        public static double dspTime { get { return Time.realtimeSinceStartup; } }
        public static int outputSampleRate { get { return 44100; } }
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
        float pausedAt = -1f;   // clip position while paused

        public AudioClip clip { get { return c; } set { if (c != value) Stop(); c = value; } }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public bool bypassEffects { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float dopplerLevel { get; set; } = 1f;
        public AudioRolloffMode rolloffMode { get; set; }

        float Elapsed { get { return (float)(AudioSettings.dspTime - startDsp) * pitch; } }
        public bool isPlaying
        {
            get
            {
                if (startDsp < 0 || pausedAt >= 0f || c == null) return false;
                if (loop || Elapsed < 0f) return true;
                if (offset + Elapsed < c.length) return true;
                startDsp = -1; offset = 0f; return false;
            }
        }
        public float time
        {
            get
            {
                if (c == null) return 0f;
                if (pausedAt >= 0f) return pausedAt;
                if (!isPlaying) return startDsp < 0 ? offset : 0f;
                float t = offset + Math.Max(0f, Elapsed);
                return loop && c.length > 0f ? t % c.length : t;
            }
            set
            {
                offset = c == null ? 0f : Mathf.Clamp(value, 0f, c.length);
                if (pausedAt >= 0f) pausedAt = offset;
                else if (startDsp >= 0 && startDsp < AudioSettings.dspTime) startDsp = AudioSettings.dspTime;
            }
        }
        public int timeSamples { get { return c == null ? 0 : (int)(time * c.frequency); } set { time = c == null ? 0f : (float)value / c.frequency; } }

        public void Play() { PlayScheduled(AudioSettings.dspTime); }
        public void Play(ulong delaySamples) { PlayScheduled(AudioSettings.dspTime + delaySamples / 44100.0); }
        public void PlayDelayed(float delay) { PlayScheduled(AudioSettings.dspTime + delay); }
        public void PlayScheduled(double time) { if (c == null) return; if (startDsp >= 0 || pausedAt >= 0f) offset = 0f; pausedAt = -1f; startDsp = time; }
        public void SetScheduledStartTime(double time) { if (startDsp >= 0) startDsp = time; }
        public void SetScheduledEndTime(double time) { }
        public void Stop() { startDsp = -1; offset = 0f; pausedAt = -1f; }
        public void Pause() { if (isPlaying) pausedAt = time; }
        public void UnPause() { if (pausedAt < 0f) return; offset = pausedAt; pausedAt = -1f; startDsp = AudioSettings.dspTime; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public sealed class AudioReverbZone : Behaviour { public float minDistance { get; set; } = 10f; public float maxDistance { get; set; } = 15f; }
    public sealed class AudioLowPassFilter : Behaviour { public float cutoffFrequency { get; set; } = 5000f; }
    public sealed class AudioHighPassFilter : Behaviour { public float cutoffFrequency { get; set; } = 5000f; }
    public sealed class AudioDistortionFilter : Behaviour { public float distortionLevel { get; set; } = 0.5f; }
    public sealed class AudioEchoFilter : Behaviour { public float delay { get; set; } = 500f; public float decayRatio { get; set; } = 0.5f; }
    public sealed class AudioChorusFilter : Behaviour { public float depth { get; set; } = 0.03f; }
    public sealed class AudioReverbFilter : Behaviour { public float decayTime { get; set; } = 1f; }
}
