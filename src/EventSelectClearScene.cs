/*
 * Scene wrapper for the event-clear screen: while waiting it loads the event header and bottom bar
 * and starts the menu music, then loads the event's own prefab, and it tears the header and bottom
 * bar down when removed or stacked under another scene.
 */
using System.Collections;
using UnityEngine;
using Core;
using Core.Sound;

public class EventSelectClearScene : SceneBase
{
	private UIEventHeader uih;
	public override string mSceneName{get{ return "21_EventSelectClear"; }}
	public override bool mAutomaticTransition{get{return false;}}

    public override IEnumerator Wait_Action()
    {
		// The header arrives through a callback; uih has to be set before Removeing_Action or
		// StackIn_Action run, since both call it.
		Core.Base.CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIEventHeader, UIPartsManager.GrobalType.EventTypeA,(result)=>
		{
			uih = (UIEventHeader)result;
		});
		SoundManager.instance.bgmPlay(BGMID.MENU, 1f, false, 0.8f, true);
		UIBottom uib = (UIBottom)Core.Base.CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom, UIPartsManager.GrobalType.Normal);
		uib.SetText(BottomTextList.eEventBottonMesID.EVENT_SELECT_CLEAR);
		yield return 0;
    }
    public override void UpdateStart_Action()
    {
		// The prefab path is the current event's resource name followed by the prefab name, and
		// the object is parented to the canvas keeping its local layout.
		Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab(
			Core.Base.CachedMonoSingleton<EventManager>.instance.GetEventData().resource_name + "EventSelectClearPrefab",
			"EventSelectClearPrefab", (GameObject obj) =>
			{
				obj.transform.SetParent(UICanvas.transform,false);
			});
    }

    public override void Update_Action()
    {

    }
    public override IEnumerator Removeing_Action()
    {
		uih.HideSubTitle();
		Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader, false);
		Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
		yield return 0;
    }
    /// <summary>
    /// Clears the same parts as removal when another scene is stacked on top.
    /// </summary>
    public override IEnumerator StackIn_Action()
    {
		uih.HideSubTitle();
		Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader,false);
		Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
		yield return 0;
    }
    public override float GameMainSize_W { get { return 0.01f;  } }
    public override float GameMainSize_H { get { return 0.01f;  } }
}
