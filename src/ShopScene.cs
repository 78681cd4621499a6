/*
 * Controls the shop top scene named "08_Shop", which does not move on by itself. Wait_Action loads
 * the header and bottom UI parts, sets their shop texts and starts the menu BGM. Leaving the scene
 * or stacking it under another hides the header subtitle and destroys both parts. Both teardowns
 * use the header kept in uih, so Wait_Action must have run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Core;
using Core.Atlas;
using Core.Scene;
using Core.Base;
using Core.Sound;

public class ShopScene : SceneBase 
{

	/***********************
	 * メンバー変数　宣言  *
	 ***********************/
	UIHeader uih;

	//シーン名を指定
	public override string mSceneName { get{return "08_Shop";} }
	//シーンを自動で遷移させるかどうか。
	public override bool mAutomaticTransition{ get{return false;} }


	/***********************
	 * メソッドActionイベント　継承
	 ***********************/
	
	//Updateがはじまる前にまとめてやる処理。（初回はLoaded_Action後に呼ばれます。）
	public override IEnumerator Wait_Action()
	{

		// uih is kept in a field because both teardown methods need it; the bottom part is only
		// used here.
		uih = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts (UIPartsList.eUIParts.UIHeader,UIPartsManager.GrobalType.Normal);
		UIBottom		uib   = (UIBottom)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom, UIPartsManager.GrobalType.Normal);

		uih.SetSubTitle (HeaderTitleList.eHeaderMesId.Shop);
		uib.SetText(BottomTextList.eBottomMesId.ShopText);
		MonoSingleton<SoundManager>.instance.bgmPlay(BGMID.MENU, 1,false,0.8f);
		yield return 0;
	}

	//最初のUpdateが始まる前にやりたい処理。（初回Update前に呼ばれます。）
	public override void UpdateStart_Action() 
	{

	}

	//Update中
	public override void Update_Action() 
	{

	}

	//シーン変更時の処理。（このシーンを破棄する時に呼ばれます。）
	public override IEnumerator Removeing_Action()
	{
		uih.HideSubTitle ();
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIHeader);
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIBottom, true);
		
		yield return 0;
	}

	//シーンが別のシーンにスタックインする時の処理。
	public override IEnumerator StackIn_Action()
	{
		// Same teardown as Removeing_Action, so the parts are rebuilt by the next Wait_Action.
		uih.HideSubTitle ();
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIHeader);
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIBottom, true);
		yield return 0;
	}

	//ゲームメインの横幅指定。
	public override float GameMainSize_W { get {return 0.01f;} }
	//ゲームメインの縦幅指定。
	public override float GameMainSize_H { get {return 0.01f;} }

         
}
