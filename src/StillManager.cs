using UnityEngine;
using Core.Base;
using Core.Scene;

/// <summary>
/// Singleton controlling Time.timeScale for still previews. It handles pause and resume, speed
/// changes that respect an active pause, and switching the still canvas children between a
/// fixed-size layout and GetRecnderTexture-driven mode.
/// </summary>
public class StillManager : MonoSingleton<StillManager>
{
    /// <summary>
    /// 止めた時のタイムスケール
    /// </summary>
    public float LastTimeScale
    {
        get;
        private set;
    }

    /// <summary>
    /// 止めているか
    /// </summary>
    [HideInInspector]
    public bool IsPause = false;

    public bool LastIphoneMode = true;

    /// <summary>
    /// 再生/停止の切り替え
    /// </summary>
    public void ChangePlayState()
    {
        // For example, at scale 1.5 pausing saves 1.5 and sets 0, and resuming restores 1.5.
        if (IsPause)
        {
            Time.timeScale = LastTimeScale;
        }
        else
        {
            LastTimeScale = Time.timeScale;
            Time.timeScale = 0;
        }
        IsPause = !IsPause;
    }

    public void ChangeTimeScale(float speed)
    {
        // While paused only the stored scale changes and resume applies it: pause at 1, call
        // ChangeTimeScale(2), resume and the scale is 2.
        LastTimeScale = speed;

        if (IsPause)
        {
            return;
        }

        Time.timeScale = speed;
    }

    public void ChangeUIMode(bool iphoneMode)
    {
        LastIphoneMode = iphoneMode;

        // StillCanvas is looked up in the current scene on every call.
        var canvas = SceneManager.instance.getNowScene().GetComponentInChildren<StillCanvas>();

        for (int i = 0; i < canvas.transform.childCount; ++i)
        {
            GetRecnderTexture child = canvas.transform.GetChild(i).GetComponent<GetRecnderTexture>();

            // iPhone mode centers each child at 640x1136 and disables its GetRecnderTexture; the
            // other mode only re-enables that component and leaves the rect as it is.
            if (iphoneMode)
            {
                RectTransform childRect = child.GetComponent<RectTransform>();
                childRect.anchorMin = new Vector2(0.5f, 0.5f);
                childRect.anchorMax = new Vector2(0.5f, 0.5f);
                childRect.pivot = new Vector2(0.5f, 0.5f);
                childRect.sizeDelta = new Vector2(640, 1136);
                childRect.anchoredPosition = Vector3.zero;
                child.enabled = false;
            }
            else
            {
                child.enabled = true;
            }
        }

    }
}
