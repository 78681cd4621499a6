/*
 * Scene wrapper for the event character select screen. Wait_Action asks for the event header UI
 * part and stores it in uih when the load calls back; it also starts the menu BGM.
 * UpdateStart_Action loads the select prefab from the current event's resource folder under
 * parentGameMainObject and ends the screen effect once it is attached. Removal and stacking do the
 * same work: they hide the header's subtitle and menu button, then destroy the header and bottom
 * UI parts.
 */
using UnityEngine;
using System.Collections;
using Core.Base;
using Core.Scene;

public class EventCharacterSelectScene : SceneBase
{

	public GameObject parentGameMainObject;


	public override string mSceneName {
		get{
			return "21_EventCharacterSelect";
		}
	}

    /// <summary>
    /// Assigned only inside the header load callback; Removeing_Action and StackIn_Action use it,
    /// so they expect that load to have finished.
    /// </summary>
    private UIEventHeader uih;

	public override IEnumerator Wait_Action()
    {
		CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIEventHeader, UIPartsManager.GrobalType.EventTypeA, delegate ( UIPartsBase result ){
			uih = (UIEventHeader)result;
		});

        MonoSingleton<Core.Sound.SoundManager>.instance.bgmPlay(BGMID.MENU,1.0f,false,0.8f);
		yield return 0;
	}

    public override void UpdateStart_Action()
    {
		string path = CachedMonoSingleton<EventManager>.instance.GetEventData().resource_name +"EventCharacterSelectPrefab";
        CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab(path, "EventCharacterSelectPrefab",  delegate ( GameObject obj ){
			// The prefab is attached under the inspector-set parentGameMainObject, not under the
			// canvas as on the info screen.
			obj.transform.SetParent(parentGameMainObject.transform, false);
			CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
		});
    }

    public override void Update_Action()
    {
	}

    public override IEnumerator Removeing_Action()
    {
    	uih.HideSubTitle();
		uih.HideMenuButton();
    	CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader, false);
    	CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);

	    yield return 0;
    }

    public override IEnumerator StackIn_Action()
    {
    	uih.HideSubTitle();
        uih.HideMenuButton();
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader, false);
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);

	    yield return 0;
    }

	public override float GameMainSize_W{get{ return 0.01f; }}

	public override float GameMainSize_H{get{ return 0.01f; }}
}
