/*
 * Holds background music and sound effect entries that load their audio clips through
 * SoundManager.loadAudioClip on demand and can release them again. A music entry has an intro clip
 * and an optional loop clip, and a sound effect entry has one clip. A sample count or core time
 * given as zero or less is filled from the loaded clip. A clip that is already loaded is not
 * loaded again, so the load call can be repeated.
 */
using Core.Base;
using UnityEngine;

namespace Core.Sound
{
    public class BgmInfo
    {
        public string pathIntro;
        public string pathLoop;
        public int sampleIntro;
        public int sampleLoop;
        public float volume;

        /// <summary>
        /// Only volume and the intro path are required; with the default null loop path, only the
        /// intro clip is ever loaded.
        /// </summary>
        public BgmInfo(float _volume, string _pathIntro, int _sampleIntro = 0, string _pathLoop = null, int _sampleLoop = 0)
        {
            volume = _volume;
            pathIntro = _pathIntro;
            sampleIntro = _sampleIntro;
            pathLoop = _pathLoop;
            sampleLoop = _sampleLoop;
        }
        public BgmInfo() { }

        public AudioClip clipIntro { get; set; }
        public AudioClip clipLoop { get; set; }

        public AssetBundle ab { get; set; }

        /// <summary>
        /// AudioClip読み込み.
        /// </summary>
        public void loadAudioClip()
        {
            if (!clipIntro && !string.IsNullOrEmpty(pathIntro))
            {
                clipIntro = SoundManager.loadAudioClip(pathIntro);

                // サウンドデータから.
                if (clipIntro && sampleIntro <= 0)
                {
                    sampleIntro = clipIntro.samples;
                }
            }

            if (!clipLoop && !string.IsNullOrEmpty(pathLoop))
            {
                clipLoop = SoundManager.loadAudioClip(pathLoop);

                // サウンドデータから.
                if (clipLoop && sampleLoop <= 0)
                {
                    sampleLoop = clipLoop.samples;
                }
            }
        }

        /// <summary>
        /// AudioClipの解放.
        /// </summary>
        public void unloadAudioClip()
        {
            if (clipIntro)
            {
                Resources.UnloadAsset(clipIntro);
                // Set to null so that a later loadAudioClip loads the clip again, because loading
                // only runs while the clip is missing.
                clipIntro = null;
            }
            if (clipLoop)
            {
                Resources.UnloadAsset(clipLoop);
                clipLoop = null;
            }

            if (ab)
            {
                // The bundle is unloaded with true, which in Unity also unloads the objects loaded
                // from it.
                CachedMonoSingleton<LoadAssetBundle>.instance.UnloadAssetBundle(ab,true);
            }

        }
    }

    public class SeInfo
    {
        public SEGROUP group;
        public int priority;
        public float volume;
        public string clipPath;
        public float coreTime;

        public SeInfo(SEGROUP _group, int _priority, float _volume, string _clipPath, float _coreTime = 0)
        {
            group = _group;
            priority = _priority;
            volume = _volume;
            clipPath = _clipPath;
            coreTime = _coreTime;
        }
        public SeInfo() { }

        public AudioClip clip { get; set; }
        public AssetBundle ab { get; set; }

        /// <summary>
        /// AudioClipのロード.
        /// </summary>
        public void loadAudioClip()
        {
            if (!clip)
            {
                clip = SoundManager.loadAudioClip(clipPath);

                // A coreTime of zero or less is replaced by the clip length in seconds.
                if (clip && coreTime <= 0)
                {
                    coreTime = clip.length;
                }
            }
        }

        /// <summary>
        /// AudioClipの解放.
        /// </summary>
        public void unloadAudioClip()
        {
            // The clip is released through Resources only when no asset bundle is set.
            if (ab == null && clip)
            {
                Resources.UnloadAsset(clip);
                clip = null;
            }
        }
    }

}
