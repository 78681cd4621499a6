/*
 * Handles the event story title screen. After the common asset bundle loads, it ends the screen
 * effect. Its buttons open the header menu, play the opening episode and go to the story main
 * scene, show the carry-over popup, or switch to the shop. m_TouchFlag blocks overlapping taps
 * until a callback clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Core.Base;

/// <summary>
/// イベントストーリートップシーンクラス
/// </summary>
public class EventStoryTop : MonoBehaviour
{
	/// <summary>
	/// ボタン
	/// </summary>
	private enum BUTTON
	{
		GLOBAL,
		START,
		PANEL,
		NUM
	}

	/// <summary>
	///  引継ぎ情報表示ポップアップ
	/// </summary>
	[SerializeField] public EventPopupUI _popup;

    private bool m_TouchFlag;


    /// <summary>
    /// 開始処理
    /// </summary>
    void Start()
    {
        m_TouchFlag = false;
        StartCoroutine(WaitEndScene());
    }

    /// <summary>
    /// 共通処理の読み込みの終了を待ってシーンのアセットバンドルを読み込む
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitEndScene()
    {
        while (CachedMonoSingleton<EventManagerTypeB>.instance == null || !CachedMonoSingleton<EventManagerTypeB>.instance.CommonAssetBundleLoadFlg)
        {
            yield return null;
        }

        // フェード終了
        CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
    }

	/// <summary>
	/// 活動報告ボタンタップ
	/// </summary>
	public void GlobalButtonAction()
	{
	    if (!CommonUtils.CheckMultiTap(ref m_TouchFlag))
	    {
	        return;
	    }

		// イベントメニューのポップアップ表示
		CachedMonoSingleton<EventManagerTypeB>.instance.EventHeaderMenu(0, null, () =>
		{
		    m_TouchFlag = false;
		});
	}

	/// <summary>
	/// はじめるボタンタップ
	/// </summary>
	public void StartButtonAction()
	{
        if (!CommonUtils.CheckMultiTap(ref m_TouchFlag))
        {
            return;
        }

	    if (!CachedMonoSingleton<EventManagerTypeB>.instance.CheckEventPeriod())
	    {
	        return;
	    }
		// Plays the episode of type 16 for the entered event, then moves to the story main screen.
		// It is refused outside the event period.
		CachedMonoSingleton<EventManagerTypeB>.instance.StartEpisodeFromType(CachedMonoSingleton<EventManagerTypeB>.instance.NowEntryEvent, 16, true, () =>
		{
			CachedMonoSingleton<EventManagerTypeB>.instance.ChangeSceneToEventStoryMain();
		});
	}

	/// <summary>
	/// 下部パネルボタンタップ
	/// </summary>
	public void PanelButtonAction()
	{
        if (!CommonUtils.CheckMultiTap(ref m_TouchFlag))
        {
            return;
        }

		// The serialized popup is active only during the OpenTemplate call.
		_popup.gameObject.SetActive(true);
	    CachedMonoSingleton<EventManagerTypeB>.instance.OpenTemplate(_popup, Vector3.zero, null, () =>
	    {
	        m_TouchFlag = false;
	    });
		_popup.gameObject.SetActive(false);
	}

    /// <summary>
    /// 石購入シーンへボタン
    /// </summary>
    public void ChnageToBuyScene()
    {
        // お店シーンに飛ばす
        CachedMonoSingleton<EventManagerTypeB>.instance.ChangeSceneToEventBuySpecialItem();
        // An empty handler is added so PopupCloseAction is not null when OnClose invokes it, since
        // invoking a null delegate throws.
        _popup.PopupCloseAction += () => { };
        _popup.OnClose();
    }
}
