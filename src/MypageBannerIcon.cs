/*
 * Represents one banner in the strip. SetIconImage stores the banner's event and number, loads its
 * sprite by resource name, and raises LOAD when the load callback fires. Fade drives the image
 * alpha through a named iTween value tween that calls SetValue, and OpenClose slides the banner up
 * by its number times the image height, or back to where Start found it. Both share m_Animation,
 * so either call is ignored while any fade or slide is running. StopCrossFade cancels a fade and
 * restores full opacity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.Base;

/// <summary>
/// マイページでのバナー実体
/// </summary>
public class MypageBannerIcon : MonoBehaviour
{
    [SerializeField, Tooltip("バナーアイコン")]
    public Image _icon;

    /// <summary>
    /// 読み込み終了
    /// </summary>
    public bool LOAD { get { return m_Load; } }

    /// <summary>
    /// アニメーション中か
    /// </summary>
    public bool ANIM { get { return m_Animation; } }


    private Vector3 m_DefaultPos;     // 初期座標

    private bool m_Animation;         // アニメーション中

    private bool m_Load;              // ロード完了

    /// <summary>
    /// Multiplier for the list offset; 0 means the banner stays in place when opened.
    /// </summary>
    private int m_BannerNumber;       // バナーの番号

    private CIMstEvent m_EventData;

    /// <summary>
    /// Kept so StopCrossFade can stop the waiting coroutine as well as the tween.
    /// </summary>
    private Coroutine m_CrossFadeCoroutine; // クロスフェード処理

    /// <summary>
    /// バナーの番号設定
    /// </summary>
    /// <param name="num"></param>
    public void SetBannerNumber(int num)
    {
        m_BannerNumber = num;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
        // OpenClose offsets from this position and returns to it.
        m_DefaultPos = gameObject.transform.localPosition;
    }

    /// <summary>
    /// クロスフェードアニメ停止
    /// </summary>
    public void StopCrossFade()
    {
        if (m_CrossFadeCoroutine != null)
        {
            StopCoroutine(m_CrossFadeCoroutine);
            m_CrossFadeCoroutine = null;
        }
        // The name matches the one given in CrossFadeAnimation; without this call the tween keeps
        // changing the alpha.
        iTween.StopByName(gameObject, "CrossFade");
        m_Animation = false;
        _icon.color = Color.white;
    }

    /// <summary>
    /// Mstフィーバー情報の取得用
    /// </summary>
    /// <returns></returns>
    public CIMstEvent GetEventData()
    {
        if(m_EventData == null)
        {
            Debug.LogError("情報がありません");
            return null;
        }
        return m_EventData;
    }

    /// <summary>
    /// 画像設定
    /// </summary>
    /// <param name="number">バナー番号</param>
    /// <param name="mst_event">イベント情報</param>
    public void SetIconImage(int number, CIMstEvent mst_event)
    {
        m_Load = false;
        m_BannerNumber = number;
        m_EventData = mst_event;

        // The resource name has its .unity3d suffix removed before loading. LOAD turns true in the
        // callback even when _icon is gone, so the manager's wait still ends.
        MonoSingleton<LoadAssetBundle>.instance.LoadSprite
        (
            m_EventData.resource_name.Replace(".unity3d", string.Empty),
             (Sprite spr) => 
            {
                if (_icon != null)
                {
                    _icon.sprite = spr;
                    // SetNativeSize resizes the image to the sprite, which changes the height used
                    // for list spacing.
                    _icon.SetNativeSize();
                }
                m_Load = true;
            }
        );

    }

    /// <summary>
    /// ボタンの設定
    /// </summary>
    /// <param name="act"></param>
    public void SetButtonAction(Action act)
    {
        var buttoncom = GetComponent<Button>();
        // Each call adds another listener, and earlier ones are not removed.
        buttoncom.onClick.AddListener(() => { act(); });
    }

    /// <summary>
    /// クロスフェード処理
    /// </summary>
    /// <param name="fade"></param>
    public void Fade(bool fade, float frame)
    {
        // アニメーション中なら実行しない
        if (m_Animation) { return; }

        m_CrossFadeCoroutine = StartCoroutine(CrossFadeAnimation(fade, frame));
    }

    /// <summary>
    /// クロスフェードアニメーション
    /// </summary>
    /// <returns></returns>
    private IEnumerator CrossFadeAnimation(bool fade, float frame)
    {
        m_Animation = true;
        if (fade)
        {
            // onupdate names SetValue, which iTween calls by name with each interpolated alpha, so
            // renaming that method breaks the fade.
            iTween.ValueTo(gameObject, iTween.Hash("name", "CrossFade", "from", 0.0f, "to", 1.0f, "time", frame, "onupdate", "SetValue"));
        }
        else
        {
            iTween.ValueTo(gameObject, iTween.Hash("name", "CrossFade", "from", 1.0f, "to", 0.0f, "time", frame, "onupdate", "SetValue"));
        }

        // The flag clears after a fixed wait equal to the tween time.
        yield return new WaitForSeconds(frame);

        m_Animation = false;
    }
    private void SetValue(float alpha)
    {
        _icon.color = new Color(1.0f, 1.0f, 1.0f, alpha);
    }
    /// <summary>
    /// 開閉処理
    /// </summary>
    /// <param name="open"></param>
    public void OpenClose(bool open, float frame)
    {
        // アニメーション中なら実行しない
        if (m_Animation) { return; }

        StartCoroutine(OpenCloseAnimation(open, frame));
    }

    /// <summary>
    /// 開閉処理アニメーション
    /// </summary>
    /// <returns></returns>
    private IEnumerator OpenCloseAnimation(bool open, float frame)
    {
        m_Animation = true;

        Vector2 to;
        if (open)
        {
            // A banner numbered 2 with an image height of 100 moves up 200.
            to = new Vector2(m_DefaultPos.x, m_DefaultPos.y + _icon.rectTransform.sizeDelta.y * m_BannerNumber);
        }
        else
        {
            to = new Vector2(m_DefaultPos.x, m_DefaultPos.y);
        }

        iTweenCommon.MoveTo(GetComponent<RectTransform>(), to, frame, iTween.EaseType.easeInOutQuad);

        yield return new WaitForSeconds(frame);

        m_Animation = false;
    }


}//MypageBannerIcon
