/*
 * Random loading background that picks one of five table entries on start, tints the base image
 * with that entry's colour and loads the matching sprite, becoming ready once the sprite arrives.
 * After FinishLoading, Update fades the lower mask out and then shows the tap prompt. IsPlaying
 * stays true until OnTapScreen plays a confirm sound and hides the prompt.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;
using Core.Sound;

public class LoadingBGRandom : LoadingBG
{
    public Image RandomImage;
    public Image BGImage;
    public Image LowerMask;
    public Transform TouchScreen;

    /// <summary>
    /// Set only inside the sprite load callback; IsReady reports it.
    /// </summary>
    bool mIsReady = false;
    bool mIsFinishLoad = false;
    bool mIsWaitTap = false;
    Image mLowerMask;

    class BGInfo
    {
        public string resourceName;
        public Color color;

        public BGInfo(string name, float r, float g, float b)
        {
            resourceName = name;
            // Components are given on a 0–255 scale and divided down to Unity's 0–1 range, and
            // alpha is always opaque.
            color = new Color(r / 255f, g / 255f, b / 255f, 1);
        }
    }

    private static BGInfo[] mBgTable = new BGInfo[]
    {
        new BGInfo("loading_01",   0f,   6f, 255f),
        new BGInfo("loading_02", 255f,   0f, 237f),
        new BGInfo("loading_03", 255f, 174f,   0f),
        new BGInfo("loading_04",   0f, 255f,  12f),
        new BGInfo("loading_05", 255f,  37f,   0f),
    };

    public override Type GetBGType()
    {
        return Type.RANDOM;
    }

    void Start()
    {
        // Random.Range with int bounds excludes the upper bound, so the index is 0 to 4.
        BGInfo bg = mBgTable[Random.Range(0, mBgTable.Length)];
        BGImage.color = bg.color;

        CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(bg.resourceName, (sprite) =>
        {
            RandomImage.sprite = sprite;
            CachedMonoSingleton<LoadAssetBundle>.instance.UnloadAssetBundle(bg.resourceName,false);
            mIsReady = true;
        });

        if (TouchScreen)
        {
            TouchScreen.gameObject.SetActive(false);

        }
    }

    void Update()
    {
        if (mIsFinishLoad)
        {
            if (LowerMask.color.a > 0)
            {
                Color col = LowerMask.color;
                // Alpha drops by deltaTime/0.3 per frame, so a mask starting at 1 reaches 0 in
                // about 0.3 seconds, roughly 18 frames at 60 fps.
                col.a -= Time.deltaTime / 0.30f;
                if (col.a <= 0)
                {
                    col.a = 0;

                    if (TouchScreen && mIsWaitTap)
                    {
                        TouchScreen.gameObject.SetActive(true);
                    }
                }

                LowerMask.color = col;
            }
        }
    }

    public override bool IsReady()
    {
        return mIsReady;
    }

    public override void FinishLoading()
    {
        // Repeat calls are ignored, so a tap that was already taken does not re-arm the prompt.
        if (mIsFinishLoad) return;

        mIsFinishLoad = true;
        mIsWaitTap = true;
    }

    public override bool IsPlayableBG()
    {
        return true;
    }

    public override bool IsPlaying()
    {
        return mIsWaitTap;
    }

    public void OnTapScreen()
    {
        if (mIsWaitTap)
        {
            SoundManager.instance.sePlay(SEID.BUTTON_OK);
            if (TouchScreen)
            {
                TouchScreen.gameObject.SetActive(false);
            }
            mIsWaitTap = false;
        }
    }
}
