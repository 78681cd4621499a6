/*
 * Shows an event banner on the result screen and opens a store link when it is tapped. Start picks
 * the last currently dated master event of type 30 and loads its sprite. ShowBanner then waits for
 * START_FADE before fading the image in. m_TouchFlag blocks taps until the fade ends, again while
 * the app is paused, and after BannerDestroy starts the fade-out.
 */
using UnityEngine;
using System.Collections;
using Core.Base;
using System.Collections.Generic;
using Drasavio;
using UnityEngine.UI;

/// <summary>
/// リザルト画面に表示するバナー表示処理
/// </summary>
public class ResultBannerButton : MonoBehaviour {

    /// <summary>
    /// Fade-in length in seconds, used both as the tween time and as the wait before taps are
    /// allowed.
    /// </summary>
    public float _frame;
    /// <summary>
    /// Passed by reference to CommonUtils.CheckMultiTap in JumpStore; it is true from Start until
    /// the fade-in ends, and again after BannerDestroy.
    /// </summary>
    private bool m_TouchFlag;
    private bool m_StartFadeIn;
    /// <summary>
    /// Records that the fade-in finished, so resuming from a pause can restore m_TouchFlag
    /// correctly.
    /// </summary>
    private bool m_CanTouch;
    private Button m_Button;
    private Image m_BannerImage;
    private CIMstEvent m_BannerEvent;

    /// <summary>
    /// バナーのフェードインを開始させるフラグ
    /// </summary>
    public bool START_FADE
    {
        set { m_StartFadeIn = value; }
    }
	
	/// <summary>
    /// 初期化処理
    /// </summary>
	private void Start () {
        m_StartFadeIn = false;
        m_BannerImage = GetComponent<Image>();
        m_BannerImage.color = new Color(1, 1, 1, 0);
        m_TouchFlag = true;
        List<CIMstEvent> list = DataControllerBase.GetMasterEvent(this, "type = " + 30);
        // Keeps only events whose date_from to date_to window passes Mathematics.CheckDate; if
        // none remain, the banner object is destroyed.
        list.RemoveAll(a => !Mathematics.CheckDate(a.date_from, a.date_to));
        if (list.Count <= 0)
        {
            Destroy(gameObject);
        }
        else
        {
            m_BannerEvent = list[list.Count-1];
            GetComponent<Button>().onClick.AddListener(()=> { JumpStore(); });
            CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(m_BannerEvent.resource_name.Replace(".unity3d", string.Empty),
                (spr) => {
                    // The sprite arrives in a later callback; if the Image is gone by then, the
                    // banner removes itself instead of fading in.
                    if (m_BannerImage != null)
                    {
                        m_BannerImage.sprite = spr;
                        StartCoroutine(ShowBanner());
                    }
                    else
                    {
                        Destroy(gameObject);
                        Debug.LogError("バナー画像が読み込めませんでした");
                    }
                });
        }
	}

    /// <summary>
    /// バナーをフェードインさせる
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowBanner()
    {
        // Polls once per frame until another component sets START_FADE to true.
        while (!m_StartFadeIn)
        {
            yield return null;
        }
        // iTween calls SetValue by name on each update, so renaming that method stops the fade.
        iTween.ValueTo(m_BannerImage.gameObject, iTween.Hash("from", 0f, "to",
            1f, "time", _frame, "onupdate", "SetValue"));
        yield return new WaitForSeconds(_frame);
        m_TouchFlag = false;
        m_CanTouch = true;
    }

    /// <summary>
    /// フェードインを行っているで変更されたアルファ値を保存する
    /// </summary>
    /// <param name="alpha"></param>
    private void SetValue(float alpha)
    {
        m_BannerImage.color = new Color(1, 1, 1, alpha);
    }

    /// <summary>
    /// ストア画面に飛ばす処理
    /// </summary>
    private void JumpStore() {
        if (!CommonUtils.CheckMultiTap(ref m_TouchFlag))
        {
            return;
        }
        // option must parse as an integer; a positive value sends a conversion tracking request
        // carrying it before the store URL, held in the event name, is opened.
        if (int.Parse(m_BannerEvent.option) > 0)
        {
            string tmp_str = "http://tracking.example/kpi/ConversionTracking.php?ope=set&type={0}";
            tmp_str = string.Format(tmp_str, m_BannerEvent.option);
            Debug.Log("Banner URL : " + tmp_str);
            WWW web = new WWW(tmp_str);
            StartCoroutine(CheckCountUpUrl(web));
        }
        Debug.Log("Store URL : " + m_BannerEvent.name);
        Application.OpenURL(m_BannerEvent.name);
    }

    /// <summary>
    /// カウントアップURLの通信完了を待って結果を確認する
    /// </summary>
    private IEnumerator CheckCountUpUrl(WWW web)
    {
        yield return web;
        if (!string.IsNullOrEmpty(web.error))
        {
            Debug.LogError("指定したカウントアップURLに問題があります");
        }
    }

    /// <summary>
    /// アプリの一時停止に合わせてタップ可否を切り替える
    /// </summary>
    /// <param name="state"></param>
    private void OnApplicationPause(bool state)
    {
        if (state)
        {
            m_TouchFlag = true;
        }
        else
        {
            // On resume, taps stay blocked unless the fade-in had already completed.
            m_TouchFlag = !m_CanTouch;
        }
    }

    /// <summary>
    /// バナーを削除する
    /// </summary>
    public void BannerDestroy()
    {
        if (m_BannerImage != null)
        {
            // Taps stay blocked during the 0.3 second fade-out that ends in Destroy.
            m_TouchFlag = true;
            m_CanTouch = false;
            StartCoroutine(StartDestory());
        }
    }

    /// <summary>
    /// バナーを削除するための処理です
    /// </summary>
    /// <returns></returns>
    private IEnumerator StartDestory()
    {
        iTween.ValueTo(m_BannerImage.gameObject, iTween.Hash("from", 1f, "to",
            0f, "time", 0.3f, "onupdate", "SetValue"));
        yield return new WaitForSeconds(0.3f);
        Destroy(gameObject);
    }
}
