/*
 * Scene named "10_MiniGame_Top". On wait it starts the menu BGM, loads the header and bottom UI
 * parts, sets the header subtitle and switches the loading screen mode. The header is stored in
 * MiniGameGlobalValue.UI_HEADER so the teardown steps can hide its subtitle. Removal and stack-in
 * use the same steps: hide the subtitle, destroy the header, then destroy the bottom bar.
 */
using UnityEngine;
using Core.Base;
using Core.Scene;
using Core.Sound;
using System.Collections;
using System.Collections.Generic;

public class MiniGameTopScene : SceneBase
{
	/// <summary>
	/// Kept only so the bottom bar's info text can be set after loading.
	/// </summary>
	private UIBottom mUIBottom;

	//リソース保持の自動マネージング対象とするかどうかの設定
	//Updateのようにread onlyで定義する場合
	public override bool mAutomaticTransition { get { return false; } }

	//シーン名
	public override string mSceneName{ get{ return "10_MiniGame_Top"; } }

	//派生先のアクションとEnumeratorを実装してください
	public override IEnumerator Wait_Action()
	{
		//BGM再生
		MonoSingleton<SoundManager>.instance.bgmPlay(BGMID.MENU, 1f, false, 0.8f, true);

		//UI設定
		MiniGameGlobalValue.UI_HEADER = ( UIHeader )CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader);
		// Other code reaches this header through the global, so it must be set before any code
		// that reads it.
		MiniGameGlobalValue.UI_HEADER.SetIconState( true ); //アイコン表示

		mUIBottom = ( UIBottom )CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts( UIPartsList.eUIParts.UIBottom );
		// Shows the info message for the game top screen in the bottom bar.
		mUIBottom.SetText( BottomTextList.eBottomMesId.GAME_TOP_TEXT_INFOMATION );

		//ゲーム画面描画系
		SetGameTop();

		//サウンド鳴らす
		MonoSingleton<SoundManager>.instance.bgmPlay(BGMID.MENU, 1f, false, 0.8f, true);

		//ロード画面の固定化解除
		MonoSingleton<ChangeSceneManager>.instance.SetLongWaitMode();

		// Yields once, after all the setup above has run in the same frame.
		yield return 0;
	}

	public override void UpdateStart_Action(){}
		
	public override void Update_Action(){}
		
	public override IEnumerator Removeing_Action()
	{
		//ヘッダーを非表示にしてから削除
		MiniGameGlobalValue.UI_HEADER.HideSubTitle();
		// The subtitle is hidden before the header is destroyed.
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts( UIPartsList.eUIParts.UIHeader, false );

		// The bottom bar is destroyed with a different flag value from the header.
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts( UIPartsList.eUIParts.UIBottom, true );

		yield return 0;
	}

	public override IEnumerator StackOut_Action(){
		yield return 0;
	}

	//スタックイン側での表示待ち処理
	public override IEnumerator StackIn_Action(){
		//ヘッダーを非表示にしてから削除
		MiniGameGlobalValue.UI_HEADER.HideSubTitle();
		// The teardown is the same as in Removeing_Action.
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts( UIPartsList.eUIParts.UIHeader, false );
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts( UIPartsList.eUIParts.UIBottom, true );
		yield return 0;
	}


	//ゲーム描画用スケール
	public override float GameMainSize_W { get { return 0.01f; } }
	public override float GameMainSize_H { get { return 0.01f; } }

	//ゲーム関係
	private void SetGameTop(){
		//ヘッダーにテキスト設定
		MiniGameGlobalValue.UI_HEADER.SetSubTitleAsText( "Game" );
	}
}
