/*
 * Loads the current event's special-item purchase prefab and attaches it to the UI canvas. The
 * scene does not transition on its own. Wait_Action only kicks off the event's shared asset bundle
 * load. UpdateStart_Action then requests the prefab from the event's resource path. The removal
 * and stack-in hooks yield once and do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventBuySpecialItemScene : SceneBase
{
	private UIHeader uih;

	public override string mSceneName
	{
		get
		{
			return "21_EventBuySpecialItem";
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
		// Runs as a separate coroutine, so this method yields one frame and returns without
		// waiting for the load to finish.
		StartCoroutine(Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.LoadAssetBundleCommon());
		yield return 0;
	}

	public override void UpdateStart_Action()
	{
		// The asset path is the event's resource_name prefix followed directly by the prefab name.
		Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab(Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.GetEventData().resource_name + "EventBuySpecialItemPrefab", "EventBuySpecialItemPrefab", delegate(GameObject obj)
		{
			var transform = obj.transform;
			// Passing false keeps the prefab's own local layout values instead of preserving its
			// world position.
			transform.SetParent(UICanvas.transform, false);
		});
	}

	public override void Update_Action()
	{
	}

	public override IEnumerator Removeing_Action()
	{
		yield return 0;
	}

	public override IEnumerator StackIn_Action()
	{
		yield return 0;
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
