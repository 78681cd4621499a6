/*
 * Runs the event shop scene. Wait_Action loads the event header and bottom bar and starts the menu
 * music. UpdateStart_Action, if the event period is still active, loads the shop prefab from the
 * event's asset bundle and attaches it to the UI canvas. Removing the scene and stacking another
 * scene over it tear down the same header and bottom parts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Base;
using Core.Sound;
using UnityEngine;

public class EventShopScene : SceneBase
{
    private UIEventHeader uih;

	private UIBottom bottom;

	public override string mSceneName
	{
		get
		{
			return "21_EventShop";
		}
	}

	public override bool mAutomaticTransition
	{
		get
		{
			return false;
		}
	}

	public override IEnumerator Wait_Action()
	{
		// The header arrives through a callback, and uih is set only there. Removeing_Action and
		// StackIn_Action use uih, so they need that callback to have fired.
		CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIEventHeader, UIPartsManager.GrobalType.EventTypeA, delegate(UIPartsBase result)
		{
			this.uih = (UIEventHeader)result;
			this.uih.SetSubTitleSpr(UIEventHeader.SUB_TITLE.SHOP);
			this.uih.GlobalMenuButtonState(true);
		});
		MonoSingleton<SoundManager>.instance.bgmPlay(BGMID.MENU, 1f, false, 0.8f, true);
		// The bottom bar is used through the return value, so it is expected to exist as soon as
		// LoadUIParts returns.
		this.bottom = (UIBottom)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom, UIPartsManager.GrobalType.Normal, null);
		this.bottom.SetText(BottomTextList.eEventBottonMesID.EVENT_SHOP_TOP_INFOMATION);
		yield return 0;
		yield break;
	}

	public override void UpdateStart_Action()
	{
		GC.Collect();
		Resources.UnloadUnusedAssets();
		// Outside the event period the shop prefab is never loaded.
		if (!CachedMonoSingleton<EventManager>.instance.CheckEventPeriod(null))
		{
			return;
		}
		// The bundle path is the event's resource_name followed by "EventShopPrefab".
		CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab(CachedMonoSingleton<EventManager>.instance.GetEventData().resource_name + "EventShopPrefab", "EventShopPrefab", delegate(GameObject obj)
		{
			// Passing false keeps the prefab's local layout relative to the canvas instead of
			// preserving its world position.
			obj.transform.SetParent(this.UICanvas.transform, false);
			CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
			GC.Collect();
			Resources.UnloadUnusedAssets();
		});
	}

	public override void Update_Action()
	{
	}

	public override IEnumerator Removeing_Action()
	{
		this.uih.HideSubTitle();
		this.uih.HideMenuButton();
		// The same teardown appears in StackIn_Action, so leaving the scene and stacking another
		// over it release the same parts.
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader, false);
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
		yield return 0;
		yield break;
	}

	public override IEnumerator StackIn_Action()
	{
		this.uih.HideSubTitle();
		this.uih.HideMenuButton();
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader, false);
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
		yield return 0;
		yield break;
	}

	public override float GameMainSize_W
	{
		get
		{
			return 0.01f;
		}
	}

	public override float GameMainSize_H
	{
		get
		{
			return 0.01f;
		}
	}
}
