/*
 * Scene named "11_friend". Its wait step loads the UI header part and yields once. Its update and
 * removal steps do nothing, and it reports a drawing scale of 0.01 for both width and height.
 */
using UnityEngine;
using Core.Base;
using Core.Scene;
using System.Collections;
using System.Collections.Generic;

public class FriendScene : SceneBase
{
	//シーン名
	public override string mSceneName{ get{ return "11_friend"; } }
	
	//派生先のアクションとEnumeratorを実装してください
	public override IEnumerator Wait_Action()
	{
		// The header is the only UI part this scene loads, and nothing here removes it on exit.
		CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts( UIPartsList.eUIParts.UIHeader );

		yield return 0;
	}
	
	public override void UpdateStart_Action(){}
	
	public override void Update_Action(){}
	
	public override IEnumerator Removeing_Action()
	{
		yield return 0;
	}
	
	
	//ゲーム描画用スケール
	public override float GameMainSize_W { get { return 0.01f; } }
	public override float GameMainSize_H { get { return 0.01f; } }
}
