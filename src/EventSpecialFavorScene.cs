/*
 * Scene shell for the event reward screen. Wait_Action loads the event header and bottom bar and
 * starts the menu music, and UpdateStart_Action loads the event's reward prefab onto the UI
 * canvas, ending the screen effect once the prefab is attached. Leaving or stacking the scene
 * hides and destroys both bars.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Scene;
using Core.Base;
using Core.Sound;

public class EventSpecialFavorScene : SceneBase
{
	private UIEventHeader uih;

	public override string mSceneName { get { return "21_EventSpecialFavor"; } }

	public override IEnumerator Wait_Action()
	{
		// uih is set only in this callback; the Removeing and StackIn steps call methods on it and
		// need it to be set by then.
		UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIEventHeader, UIPartsManager.GrobalType.EventTypeA, _result =>
		{
			uih = _result as UIEventHeader;
		});


		var uib = UIPartsManager.instance.LoadUIParts (UIPartsList.eUIParts.UIBottom, UIPartsManager.GrobalType.Normal) as UIBottom;

		SoundManager.instance.bgmPlay( BGMID.MENU, 1f, false, 0.8f, true );
		uib.SetText( BottomTextList.eEventBottonMesID.EVENT_SPECIAL_FAVOR );

		yield return 0;
	}

	public override void UpdateStart_Action()
	{
		// The bundle name is the current event's resource_name followed by
		// EventSpecialFavorPrefab; SetParent with false keeps the prefab's local layout under the
		// canvas.
		AssetBundleManager.instance.LoadPrefab( EventManager.instance.GetEventData().resource_name + "EventSpecialFavorPrefab", "EventSpecialFavorPrefab", (obj) => {
			obj.transform.SetParent(UICanvas.transform, false);
			SceneManager.instance.EndScreenEffect();
		});
	}

	public override void Update_Action()
	{

	}

	public override IEnumerator Removeing_Action()
	{
		uih.HideSubTitle();
		uih.HideMenuButton();
		UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader, false);
		UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
		yield return 0;
	}

	public override IEnumerator StackIn_Action()
	{
		uih.HideSubTitle();
		uih.HideMenuButton();
		UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader, false);
		UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
		yield return 0;
	}

	public override float GameMainSize_W { get { return 0.01f; } }
	public override float GameMainSize_H { get { return 0.01f; } }
}
