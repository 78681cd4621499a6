/*
 * Runs the mini-game scene's lifecycle. On entry it starts the game BGM, turns off tap particles
 * and loads the header with its menu button disabled. Each frame it copies the score and remaining
 * time from TumuTumuManager into the UI. On removal or stack-in it clears the prefab pool,
 * destroys the header and turns the menu button and tap particles back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.Base;
using Core.Sound;
using Core.Scene;
using Core.Prefab;

public class MiniGameScene : SceneBase
{
	//UIの参照セットで行く
	public Text ScoreText;	//スコア
	public Text TimeText;	//残り時間
	public Image TimeImage;
	private UIHeader mUIHeader;
	
	//抽象体実装部分のプロパティ
	public override string mSceneName{get{return "10_MiniGame";}}
	
	/// <summary>
	/// 開幕定番メソッド
	/// </summary>
	/// <returns></returns>
	public override IEnumerator Wait_Action()
	{
		SoundManager.instance.bgmPlay(BGMID.GAME,1.0f,false,0.8f,false);
		TapParticle.instance.EffectEnable = false;
		mUIHeader = CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(
			UIPartsList.eUIParts.UIHeader,
			UIPartsManager.GrobalType.Normal) as UIHeader;
		//メニューボタン無効
		mUIHeader.GlobalMenuButtonState(false);
		yield return 0;
	}

	//スタート時ごとにやる処理
	public override void UpdateStart_Action()
	{
	}

	//アップデート時にやる処理
	public override void Update_Action()
	{
		// The score is rounded to a whole number with a pt suffix. Time is rounded up, so 2.1
		// seconds left shows 3 and 0 appears only when the count reaches it.
		ScoreText.text = string.Format("{0}pt",Mathf.Round( (float)CachedMonoSingleton<TumuTumuManager>.instance.Score ));
		TimeText.text = Mathf.Ceil(CachedMonoSingleton<TumuTumuManager>.instance.TimeCount).ToString();
	}

	//遷移して消えていくメソッド処理
	public override IEnumerator Removeing_Action()
	{
		CachedMonoSingleton<PrefabPoolManager>.instance.Clear();
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader);
		mUIHeader.GlobalMenuButtonState(true);
		TapParticle.instance.EffectEnable = true;
		yield return 0;
	}
	public override IEnumerator StackOut_Action()
	{
		yield return 0;
	}
	public override IEnumerator StackIn_Action()
	{
		// Same cleanup as Removeing_Action.
		CachedMonoSingleton<PrefabPoolManager>.instance.Clear();
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader);
		mUIHeader.GlobalMenuButtonState(true);
		TapParticle.instance.EffectEnable = true;
		yield return 0;
	}
	
	/// <summary>
	/// デバッグ用にをマイページを表示
	/// </summary>
	public void GoToMyPage()
	{
		CachedMonoSingleton<SceneManager>.instance.ChangeScene(
			SceneList.eScene._MyPage,
			Core.Scene.ChangeSceneManager.eChangeType.GuruGuru,
			SceneManager.ChangeType.ALLDestory,
		true);
	}

	public override float GameMainSize_W
	{
		get{
			return 0.01f;
		}
	}
	
	public override float GameMainSize_H
	{
		get{
			return 0.01f;
		}
	}
}
