/*
 * Room screen scene named "03_Room" that handles its own transitions. Wait_Action starts the menu
 * BGM, loads the shared header with the room subtitle, and puts the scene manager into long-wait
 * mode. UpdateStart_Action records the canvas width and adds a gloss effect to the edit and
 * place-all buttons. There are two ways to leave the scene: being removed and being stacked under
 * another scene. Both first finish any pending interior save, then destroy the header and bottom
 * UI parts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;
using System.Collections;
using System.Collections.Generic;

using Core.Scene;
using Core.Base;
using Core.Sound;


/// <summary>
/// ルーム画面
/// </summary>
public class RoomScene : SceneBase
{
	/// <summary>
	/// Set in Wait_Action and used again in StackIn_Action to hide the subtitle, so Wait_Action
	/// must have run first.
	/// </summary>
	private UIHeader mUIHeader;

	/// <summary>
	/// Canvas width in UI units, captured when the scene starts.
	/// </summary>
	public float size;

	// =================================================================
	// MonoBehaviour

	public RoomScene ()
	{
	}


	// =================================================================
	// スクリプトで設定するプロパティ

	/// <summary>
	/// 画面遷移を自動化するか?
	/// </summary>
	public override bool mAutomaticTransition
	{
		get { return false; }
	}

	/// <summary>
	/// シーンの名前
	/// </summary>
	public override string mSceneName
	{
		get { return "03_Room"; }
	}

	/// <summary>
	/// コルーチンの最初の処理
	/// 遷移終了判定より先に実行する
	/// </summary>
	/// <returns></returns>
	public override IEnumerator Wait_Action ()
	{
		SoundManager sound_mgr = MonoSingleton<SoundManager>.instance;
		
		// BGMメニュー画面へ変更する
		sound_mgr.bgmPlay(BGMID.MENU);

		mUIHeader = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts 
		(
			UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal
		);
		mUIHeader.SetSubTitle( HeaderTitleList.eHeaderMesId.Room );

		// BGMメニュー画面へ変更する
		sound_mgr.bgmPlay(BGMID.MENU);
		MonoSingleton<ChangeSceneManager>.instance.SetLongWaitMode();
		yield return 0;

	}

	/// <summary>
	/// シーン開始/再開直後１度だけ実行するアクション
	/// </summary>
	public override void UpdateStart_Action ()
	{
		size = UICanvas.sizeDelta.x;

		RectTransform cv = UICanvas;

		// 模様替えする
		FlashButton.Create(cv.Find("room_top/edit_button"), FlashButton.Type.GLOSS);

		// 設置を完了する
		FlashButton.Create(cv.Find("room_edit/BuyBase/Btn_Buyall"), FlashButton.Type.GLOSS);
	}

	/// <summary>
	/// シーン再開時の更新処理
	/// </summary>
	public override void Update_Action() 
	{
	}

	/// <summary>
	/// 現在のシーンを非表示にする直前に行うアクション
	/// </summary>
	/// <returns></returns>
	public override IEnumerator Removeing_Action()
	{
		// Polls SaveEndFlg once per frame with no time limit, so removal goes on only after
		// RoomManager reports that the save finished.
		if( CachedMonoSingleton<RoomManager>.instance.SaveFlg == true ){
			CachedMonoSingleton<RoomManager>.instance.SaveInterior();

			while( CachedMonoSingleton<RoomManager>.instance.SaveEndFlg == false ){
				yield return null;
			}
		}

		// ロビー共通パーツは畳まれるタイミングで不可視→削除する
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(
			UIPartsList.eUIParts.UIHeader, false);
		
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(
			UIPartsList.eUIParts.UIBottom, true);

		yield return 0;
	}

	/// <summary>
	/// シーンが別シーンの上に重ねられる直前に行うアクション
	/// </summary>
	/// <returns></returns>
	public override IEnumerator StackIn_Action()
	{
		// Same save-and-wait as Removeing_Action, so pending edits are stored before another scene
		// covers this one.
		if( CachedMonoSingleton<RoomManager>.instance.SaveFlg == true ){
			CachedMonoSingleton<RoomManager>.instance.SaveInterior();
			
			while( CachedMonoSingleton<RoomManager>.instance.SaveEndFlg == false ){
				yield return null;
			}
		}
		
		mUIHeader.HideSubTitle();
		
		// ロビー共通パーツは畳まれるタイミングで不可視→削除する
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(
			UIPartsList.eUIParts.UIHeader, false);
		
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(
			UIPartsList.eUIParts.UIBottom, true);
		
		yield return 0;
	}

	/// <summary>
	/// Both game-main sizes report 0.01 for this scene.
	/// </summary>
	public override float GameMainSize_W
	{
		get { return 0.01f; }
	}


	public override float GameMainSize_H
	{
		get { return 0.01f; }
	}
}
