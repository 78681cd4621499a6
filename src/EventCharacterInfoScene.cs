/*
 * Scene wrapper for the event character info screen. The wait phase starts the menu BGM, and the
 * start phase loads the info prefab from the current event's resource folder into UICanvas, ending
 * the screen effect once it is attached. Both leaving the scene and being stacked over destroy the
 * bottom UI part.
 */
using UnityEngine;
using System.Collections;
using Core.Base;
using Core.Scene;

public class EventCharacterInfoScene : SceneBase
{

	public override string mSceneName {
		get{
			return "21_EventCharacterInfo";
		}
	}

	public override IEnumerator Wait_Action()
    {
        MonoSingleton<Core.Sound.SoundManager>.instance.bgmPlay(BGMID.MENU,1.0f,false,0.8f);
		yield return 0;
	}

    public override void UpdateStart_Action()
    {
		// The resource name and the prefab name are joined with no separator in between, so any
		// separator has to be part of resource_name already.
		string path = CachedMonoSingleton<EventManager>.instance.GetEventData().resource_name +"EventCharacterInfoPrefab";
        CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab(path, "EventCharacterInfoPrefab",  delegate ( GameObject obj ){
			obj.transform.SetParent(UICanvas.transform, false);
			CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
		});
    }

    public override void Update_Action()
    {
	}

    public override IEnumerator Removeing_Action()
    {
    	CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);

	    yield return 0;
    }

    public override IEnumerator StackIn_Action()
    {
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);

	    yield return 0;
    }

	public override float GameMainSize_W{get{ return 0.01f; }}

	public override float GameMainSize_H{get{ return 0.01f; }}
}
