/*
 * Runs the options scene. It plays menu BGM on entry and reapplies the resolution through
 * AppManager on removal. Its button handlers go to MyPage, or open OK and cancel popups whose
 * actions reset the application, one after wiping all data.
 */
using UnityEngine;
using System.Collections;
using Core.Sound;

public class OptionScene : SceneBase {

	/// <summary>
	/// シーン名を返す
	/// </summary>
	/// <value>シーン名</value>
	public override string mSceneName{
		get{ return "12_Option"; }
	}

	/// <summary>
	/// Scene開始にて行う処理
	/// </summary>
	public override IEnumerator Wait_Action () {
		SoundManager.instance.bgmPlay (BGMID.MENU);
		yield return 0;
	}
	
	/// <summary>
	/// シーン中での更新処理の前段で行う処理
	/// </summary>
	public override void UpdateStart_Action () {
	}
	
	/// <summary>
	/// シーン中での更新処理
	/// </summary>
	public override void Update_Action () {
	}

	/// <summary>
	/// Sceneが消える際の最後に行う処理
	/// </summary>
	public override IEnumerator Removeing_Action () {
		AppManager.instance.SetResolution ();
		yield return 0;
	}

	public void GoMyPage()
	{
		SceneManager.instance.ChangeScene( SceneList.eScene._MyPage, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true );
	}

	/// <summary>
	/// ゲーム本編のアスペクト比
	/// </summary>
	/// <value>アスペクト比 W</value>
	public override float GameMainSize_W {
		get { return 1.0f; }
	}
	/// <summary>
	/// ゲーム本編のアスペクト比
	/// </summary>
	/// <value>アスペクト比 H</value>
	public override float GameMainSize_H {
		get { return 1.0f; }
	}

	public void GoTitle_On()
	{
		// This action is handed to the popup as its button action. It resets the application and
		// returns true.
		UICommonButton.ButtonAction goTitleAction = () =>
		{
			AppManager.instance.ResetApplication ();
			return true;
		};
		UIPopupWindow.OpenTemplate( UIPopupWindow.Type.CANCEL_OK, "タイトルに戻ります", "タイトルに戻ります。", null, goTitleAction );
	}

	public void DelAll()
	{
		UICommonButton.ButtonAction dataClearAction = () =>
		{
			// Data is cleared before the reset, so the application restarts without the deleted
			// data.
			Utiles.dataAllClear();
			AppManager.instance.ResetApplication();
			return true;
		};
		UIPopupWindow.OpenTemplate( UIPopupWindow.Type.CANCEL_OK, "データを削除", "すべてデータを削除します。", null, dataClearAction );
	}
}
