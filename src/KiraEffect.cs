/*
 * Shows a sparkle animation at random times. It waits 1 to 5 seconds hidden, plays one of two
 * clips for its length plus a second, then waits again.
 */
using UnityEngine;

public class KiraEffect : MonoBehaviour
{
    Animator Anime;
    public AnimationClip ClipTime1;
    public AnimationClip ClipTime2;

    Timer time = new Timer();
    Timer mWaitTime = new Timer();

    float min = 1.0f;
    float max = 5.0f;

    bool Wait = true;

	// Use this for initialization
	void Start () {

        Anime = GetComponent<Animator>();
        HideKira();
	}

	// Update is called once per frame
	void Update () 
    {
        //待ち時間と実行タイムを分けて扱う
        if (Wait)
        {
            mWaitTime.Update(Time.deltaTime);
            if (mWaitTime.IsEnd())
            {
                Wait = false;
                mWaitTime.Reset();
                ShowKira();
            }
        }
        else
        {
            time.Update(Time.deltaTime);
            if (time.IsEnd())
            {
                Wait = true;
                time.Reset();
                HideKira();
            }
        }
	}

    private void ShowKira()
    {
        // The integer Range excludes 2, so kiraNo is 1 or 2.
        int kiraNo = UnityEngine.Random.Range(0,2) + 1;
        Anime.SetInteger("kira", kiraNo);

        if (kiraNo == 1)
        {
            time.SetLimit(ClipTime1.length + 1.0f);
        }
        else
        {
            time.SetLimit(ClipTime2.length + 1.0f);
        }
        // Sets kira back to 0 after 0.3 s so the animator does not restart the clip.
        StartCoroutine(YieldFunction.WaitYieldFunction(0.3f,()=>{Anime.SetInteger("kira", 0);}));
    }

    private void HideKira()
    {
        Anime.SetInteger("kira", 0);
        mWaitTime.SetLimit(UnityEngine.Random.Range(min, max));
    }
}
