/*
 * Manages the event game scene's lifecycle. Wait_Action starts the game music, turns off tap
 * particles, and loads the event header with its global menu disabled. UpdateStart_Action frees
 * memory, checks that the event is still running, and loads the event-specific game prefab onto
 * the canvas. Removeing_Action and StackIn_Action undo the header and particle changes. header is
 * assigned in the LoadUIParts callback, so teardown relies on that load having completed.
 */
using Core.Prefab;
using UnityEngine;
using Core.Sound;
using System.Collections;

using Core.Base;
using Core;

public class EventGameScene : SceneBase
{
	private UIEventHeader header;

	public override string mSceneName { get { return "21_EventGame"; } }


	#region 待機アクション
	/// <summary>
	/// 待機アクション.
	/// </summary>
	
	public override IEnumerator Wait_Action()
	{
		MonoSingleton<SoundManager>.instance.bgmPlay(BGMID.GAME);

		// Tap particles stay off for the whole game and are turned back on during teardown.
		MonoSingleton<TapParticle>.instance.EffectEnable = false;

		CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(
			UIPartsList.eUIParts.UIEventHeader,
			UIPartsManager.GrobalType.EventTypeA,
			result => {
				header = (UIEventHeader)result;
				header.GlobalMenuButtonState(false);
			}
		);

		yield return 0;
	}
	
	
	/// <summary>
	/// 再開アクション.
	/// </summary>

	public override void UpdateStart_Action() 
	{
		// Memory is collected before loading the prefab, and again after it is placed.
		System.GC.Collect();
		Resources.UnloadUnusedAssets();

		// Outside the event period nothing is loaded and the screen effect is not ended here.
		if(!CachedMonoSingleton<EventManager>.instance.CheckEventPeriod()){return;}

		// The bundle name is the event's resource_name prefix followed by "EventGamePrefab".
		CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab(
			CachedMonoSingleton<EventManager>.instance.GetEventData().resource_name + "EventGamePrefab",
			"EventGamePrefab",
			(obj)=>{
				// With worldPositionStays set to false, the prefab keeps its local layout under
				// the canvas.
				obj.transform.SetParent(UICanvas.transform, false);
				CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();

				System.GC.Collect();
				Resources.UnloadUnusedAssets();
			}
		);
	}

	public override void Update_Action() { }
	#endregion


	#region 除外アクション
	/// <summary>
	/// 除外アクション.
	/// シーンを整理する際の処理
	/// </summary>
	public override IEnumerator Removeing_Action()
	{
		CachedMonoSingleton<Core.Prefab.PrefabPoolManager>.instance.Clear();
		header.HideMenuButton();
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader);
		// This restores the global menu state that Wait_Action turned off.
		header.GlobalMenuButtonState(true);
		MonoSingleton<TapParticle>.instance.EffectEnable = true;
		yield return 0;
	}

	public override IEnumerator StackOut_Action(){
		yield return 0;
	}

	public override IEnumerator StackIn_Action(){
		// Stacking in performs the same teardown as removal.
		CachedMonoSingleton<Core.Prefab.PrefabPoolManager>.instance.Clear();
		header.HideMenuButton();
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader);
		header.GlobalMenuButtonState(true);
		MonoSingleton<TapParticle>.instance.EffectEnable = true;
		yield return 0;
	}

	public void GoToMyPage()
	{
		// Returns to my page and uses the ALLDestory change type.
		CachedMonoSingleton<SceneManager>.instance.ChangeScene(
			SceneList.eScene._MyPage,
			Core.Scene.ChangeSceneManager.eChangeType.GuruGuru,
			SceneManager.ChangeType.ALLDestory,
			true,
			0
		);
	}
	#endregion

	public override float GameMainSize_W { get { return 0.01f; } }
	public override float GameMainSize_H { get { return 0.01f; } }
}
