/*
 * Scene for switching characters, built like the selection scene but also owning a header UI part.
 * Wait_Action enables movie support, shows the connecting indicator, starts menu music and loads
 * the header, keeping it in mUIHeader. The removal hooks destroy both the header and the bottom UI
 * part.
 */
using System;
using System.Collections;
using Core.Base;
using Core.Scene;
using Core.Sound;
using UnityEngine;
using UnityEngine.UI;

public class SwitchCharaScene : SceneBase
{
	public characterSelector charaSelect;

	public override bool mAutomaticTransition{ get { return false; }}

	public override string mSceneName{ get { return "17_switchChara"; } }

	private UIHeader mUIHeader;

	public override IEnumerator Wait_Action ()
	{
		charaSelect.MoveSupport = true;

		if (charaSelect.MoveSupport == false) {
			UnityEngine.Object.DestroyImmediate (charaSelect.mediaPlayerCtrl.gameObject);
		}

		CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting ();
		MonoSingleton<SoundManager>.instance.bgmPlay (BGMID.MENU, 1.0f, false, 0.8f);

		// The as cast yields null if the loaded part is not a UIHeader, which Removeing_Action
		// guards against.
		mUIHeader = CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts (UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal) as UIHeader;

		yield return 0;
	}

	public override void UpdateStart_Action ()
	{
		// Relative move: each call lowers the object by another 0.3 on y.
		gameObject.transform.localPosition += new Vector3 (0.0f, -0.3f, 0.0f);
	}

	public override void Update_Action ()
	{
	}

	public override IEnumerator Removeing_Action ()
	{
		// The header is reloaded before it is destroyed below; StackIn_Action destroys it without
		// this reload.
		if (mUIHeader != null) {
			mUIHeader.Reload ();
		}

		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIHeader);
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIBottom, true);
		yield return 0;
	}

	public override IEnumerator StackOut_Action ()
	{
		yield return 0;
	}

	public override IEnumerator StackIn_Action ()
	{
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIHeader);
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIBottom, true);
		yield return 0;
	}

	#region SceneSize

	public override float GameMainSize_W {
		get { return 0.01f; }
	}

	public override float GameMainSize_H {
		get { return 0.01f; }
	}

	#endregion

}
