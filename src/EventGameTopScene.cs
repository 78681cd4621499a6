/*
 * Runs the event game top screen through the scene lifecycle. Setup loads the event header and
 * bottom bar and starts the menu music. Update start loads the event's own top prefab from an
 * asset bundle, but only while the event period is open. Removal, or a return from the stack,
 * hides and destroys the header and bottom bar again. The header field is assigned only inside the
 * load callback, so teardown relies on that callback having run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Sound;
using LitJson;
using Core.Base;
using UnityEngine;
using Core;

/**
* @brief ゲームトップ画面
*/
public class EventGameTopScene : SceneBase 
{
	private UIEventHeader header = null;

	private UIBottom mUIBottom = null;


	// 自動遷移フラグ。
	public override bool mAutomaticTransition{ get{ return false; } }

	/// <summary>
	/// シーン名。
	/// </summary>
	public override string mSceneName { get { return "21_EventGameTop"; } }


	/**
	 * UI初期化用.
	 */
	public override IEnumerator Wait_Action() {
		MonoSingleton<SoundManager>.instance.bgmPlay(BGMID.MENU, 1.0f, false, 0.8f, true);

		CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIEventHeader, UIPartsManager.GrobalType.EventTypeA, (result) => {
			header = (UIEventHeader)result;
			header.GlobalMenuButtonState(true);

            // The bottom bar is loaded inside the header callback and its return value is used
            // directly, so it is set up only once the header exists.
            mUIBottom = (UIBottom)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom, UIPartsManager.GrobalType.Normal, null);
            mUIBottom.SetText(BottomTextList.eEventBottonMesID.EVENT_GAME_TOP_INFOMATION);

            header.SetSubTitleSpr(UIEventHeader.SUB_TITLE.GAME_TOP);

			MonoSingleton<SoundManager>.instance.bgmPlay(BGMID.MENU, 1.0f, false, 0.8f, true);
		});

		yield return 0;
	}
	

	/**
	 * 更新開始時処理.
	 */
	public override void UpdateStart_Action()
	{
		System.GC.Collect();
		Resources.UnloadUnusedAssets();

		// Outside the event period the method returns before the prefab load, so the screen effect
		// is not ended here.
		if (!CachedMonoSingleton<EventManager>.instance.CheckEventPeriod(null)) {
			// イベント期間外
			return;
		}

		// The bundle path is the event's resource_name with "EventGameTopPrefab" appended.
		CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab(CachedMonoSingleton<EventManager>.instance.GetEventData().resource_name+"EventGameTopPrefab", "EventGameTopPrefab", (obj) => {
			// Passing false keeps the prefab's local layout relative to the canvas instead of
			// keeping its world position.
			obj.transform.SetParent(UICanvas.transform, false);
			CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
		});
	}

	/**
	 * 更新時処理.
	 */
	public override void Update_Action()
	{

	}
	
	/**
	 * 終了処理.
	 */
	public override IEnumerator Removeing_Action ()
	{
		header.HideSubTitle();
		header.HideMenuButton();
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader, false);
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
        yield return 0;
	}

    /**
	 * スタッキング時の停止時
	 */
    public override IEnumerator StackOut_Action()
    {
        yield return 0;
    }

    /**
	 * スタッキングから復帰時
	 */
    public override IEnumerator StackIn_Action()
    {
        header.HideSubTitle();
        header.HideMenuButton();
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader, false);
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
        yield return 0;
    }

	public override  float GameMainSize_W{ get { return 0.01f; } }
	public override  float GameMainSize_H{ get { return 0.01f; } }

}
