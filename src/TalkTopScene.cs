/*
 * Scene wrapper for the talk screen. Wait_Action loads the shared header and bottom bar, points
 * the back button to My Page with a fade, and sets the bottom text and BGM. UpdateStart_Action
 * then hands control to TalkTopManager.InitTalk, and removal and stacking share the same teardown.
 */
using UnityEngine;
using System.Collections;

using Core.Base;
using Core.Scene;

public class TalkTopScene : SceneBase {
	public override bool mAutomaticTransition {
		get {return false;}
	}

	public override string mSceneName {
		get {return "05_TalkTop";}
	}

	private UIHeader mUIHeader;
	private UIBottom mUIBottom;

	public override IEnumerator Wait_Action ()
	{
		// TalkTopManager loads this same header part again in InitTalk to show and hide the
		// subtitle.
		mUIHeader = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal);
		mUIBottom = (UIBottom)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom, UIPartsManager.GrobalType.Normal);
		SetTalkTop ();

		// 画面下テキスト変更
		mUIBottom.SetText (BottomTextList.eBottomMesId.TalkTopText);

		UserStandResource.PlayBGM(SceneList.eScene._TalkTop);

		ChangeSceneManager.instance.SetLongWaitMode();
		yield return 0;
	}

	public override void UpdateStart_Action ()
	{
		// Talkの一覧を表示する
		TalkTopManager.instance.InitTalk();
	}

	public override void Update_Action ()
	{
	}

	public override IEnumerator Removeing_Action ()
	{
		mUIHeader.HideSubTitle ();
		// The header is destroyed with false and the bottom bar with true, in the same way on both
		// exit paths.
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);

		yield return 0;
	}

	public override IEnumerator StackIn_Action ()
	{
		mUIHeader.HideSubTitle ();
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);

		yield return 0;
	}


	public override float GameMainSize_W {
		get {
			return 1.0f;
		}
	}

	public override float GameMainSize_H {
		get {
			return 1.0f;
		}
	}

	/// <summary>
	/// タイトル部分をセットアップ
	/// </summary>
	private void SetTalkTop()
	{
		mUIHeader.SetBackButton ("マイページに戻る", () => {
			CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MyPage, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
		});
	}
	public void GoBack()
	{
		// This performs the same fade to My Page with ALLDestory that the header's back button
		// runs.
		CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MyPage, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
	}

	public void Send()
	{
		CachedMonoSingleton<MessageManager>.instance.AddSendMessage(0);
	}
}
