/*
 * Scene hooks for the story scene, named "04_Story". Entering it caps the asset-bundle cache when
 * still quality is low, clears the cache, removes the header, and waits until LoadAssetBundle
 * reports the clear is finished. Once this scene is current, ScenarioManager is initialised. The
 * first run sets up the header and the auto, skip and option buttons; later runs instead restart
 * the harem scene when the previous scene was _StoryHarlem. Removal resets the cache limit, fades
 * out BGM and waits for a full cache clear.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Core.Scene;
using System;
using Core.Base;
using Core.Sound;
using UniRx;

/// <summary>
/// ストーリーシーン.ここからストーリーの再生を行う
/// </summary>
public class StoryScene : SceneBase
{
	/// <summary>
	/// Set after the first ScenarioManager.Init callback so button listeners are added only once
	/// across re-entries.
	/// </summary>
	private bool IsInit = false;

	#region Property

	//SceneきりかえでインスタンOFFにしない
	public override bool mAutomaticTransition
	{
		get { return false; }
	}

	//Scene名
	public override string mSceneName
	{
		get { return "04_Story"; }
	}

	#endregion

	/// <summary>
	/// シーン破棄処理(非同期処理) 毎フレーム呼ばれる
	/// </summary>
	public override IEnumerator Wait_Action()
	{
		bool stillHigh = false;
		CUser user = new CUser();
		user.GetUserOption(this, (CIUserOption option) =>
		{
			stillHigh = option.still_high_quality;
		});
		if (!stillHigh)
		{
			CachedMonoSingleton<LoadAssetBundle>.instance.SetMaxCacheCount(6);
		}
		MonoSingleton<ChangeSceneManager>.instance.SetLongWaitMode();
		Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.ClearCache(true);
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, false);
		// The subscription sets loop to false on the first frame where isClearAssetBundleCache is
		// false; the while loop yields one frame at a time until then, and Take(1) ends the
		// subscription after that frame.
		bool loop = true;
		Observable.EveryUpdate()
			.Where(_ => 
				Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.isClearAssetBundleCache == false
			)
			.Take(1)
			.Subscribe(_ => 
			{
				loop = false;
			});

		while (loop)
		{
			yield return 0;
		}
		yield return 0;
	}

	/// <summary>
	/// シーン生成処理(非同期処理)
	/// </summary>
	public override void UpdateStart_Action()
	{
		// Take(1) runs the setup once, on the first frame where SceneManager reports this scene as
		// current.
		Observable.EveryUpdate()
			.Where(_ => CachedMonoSingleton<SceneManager>.instance.getNowScene() == this)
			.Take(1)
			.Subscribe(_ =>
			{
				ScenarioManager.instance.Init(()=>
					{
						ScenarioManager.instance.SetTextBoxAlpha();
						ScenarioManager.instance.SetTextSpeed();
						if(IsInit)
						{
							string prevScene = CHash.Get<string>(chash_key.PREV_SCENE);
							if(prevScene == SceneList.eScene._StoryHarlem.ToString())	
							{//ハーレム
								HaremManager.instance.StartHarlem();
							}
						}
						else
						{
							if(Utiles.ScriptCheck == true){
								UICanvas.FindChild("iphonemode").gameObject.SetActive (true);
							}
							var header = CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader) as UIHeader;
							header.SetHideHeader (0);
							header.SetIconState (false);
							header.GlobalMenuButtonState (false);
							IsInit = true;
							ScenarioManager.instance.UI.Other.FindChild("auto").GetComponent<Button>().onClick.AddListener(() =>
							{
								ScenarioManager.instance.ChangeAutoMode();
							});
							ScenarioManager.instance.UI.Other.FindChild("skip").GetComponent<Button>().onClick.AddListener(() =>
							{
								ScenarioManager.instance.ChangeSkipMode();
							});
							ScenarioManager.instance.UI.canvas.FindChild("option").GetComponent<Button>().onClick.AddListener(() =>
							{
								ScenarioManager.instance.OpenStoryMenu();
							});
						}
					});
			});
	}

	/// <summary>
	/// シーン遷移処理(非同期処理)
	/// シーンリストの最後まで来た時に呼ばれる。
	/// </summary>
	public override void Update_Action()
	{

	}

	/// <summary>
	/// シーン破棄処理(非同期処理)
	/// </summary>
	public override IEnumerator Removeing_Action()
	{
		CachedMonoSingleton<LoadAssetBundle>.instance.ResetMaxCacheCount();
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader, true);
		Core.Base.MonoSingleton<SoundManager>.instance.bgmStop(0.8f);
		// Wraps the cache-clearing coroutine in an observable and yields until it completes, so
		// removal finishes only after all cached bundles are cleared.
		yield return Observable.FromCoroutine(() => CachedMonoSingleton<LoadAssetBundle>.instance.ClearAllCacheAsCoroutine()).ObserveOnMainThread().StartAsCoroutine();
		yield return 0;
	}

	public void GoMenu()
	{
		CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MyPage, ChangeSceneManager.eChangeType.FillAmount, SceneManager.ChangeType.ALLDestory, true);
	}

	//リサイズ用
	public override float GameMainSize_W
	{
		// Both resize dimensions return the same fixed value, 0.01.
		get { return 0.01f; }
	}
	public override float GameMainSize_H
	{
		get { return 0.01f; }
	}

	/// <summary>
	/// スタック抜け時用処理(非同期処理)
	/// </summary>
	public override IEnumerator StackOut_Action()
	{
		CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
		yield return 0;
	}
}
