/*
 * Plays an event opening: it picks and plays a BGM, then loads the opening's scene prefab and UI
 * prefab. When MovieEvent passed an event, the resource and BGM come from that event, and a
 * connecting indicator shows until the prefab loads. Otherwise, the event id stored under
 * EVENT_OP_ID names the bundle, and an optional EventOpBgmManager prefab may override the default
 * BGM. Leaving restores the menu BGM if it was changed here and clears the movie parameters.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Base;

public class EventOPScene : SceneBase {

	public const string EVENT_OP_DEFAULT_BGM = "bgm_009";
	const string EVENT_OP_ID = "EVENT_OP_ID";

	UIHeader uih;	//ヘッダーコントローラ

	bool mChangeBgm = false;

	public override string mSceneName {
		get{ return "21_EventOP";}
	}

	public override IEnumerator Wait_Action() {
		yield return 0;
	}

	public override void UpdateStart_Action() {
		string resourceName = string.Empty;
		string bgmName = EVENT_OP_DEFAULT_BGM;
		CIMstEvent eventData = null;
		bool isMovePlay = false;

		eventData = MovieEvent.GetMovieEventData();
		if( eventData != null ) {
			resourceName = eventData.resource_name;
			// An option beginning with bgm is used as the BGM name; otherwise the default stays.
			if( eventData.option.StartsWith("bgm") ) {
				bgmName = eventData.option;
			}
			isMovePlay = true;
			CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.ShowConnecting( -1 );
		}
		else {
			string event_id = CHash.Get<string>( EVENT_OP_ID );
			// Without a movie event or a stored event id there is nothing to load, so the scene
			// stays empty.
			if( event_id == null ) {
				Debug.Log( event_id );
				return;
			}
			resourceName = event_id + "EventOPPrefab";
			eventData = CachedMonoSingleton<EventManager>.instance.GetEventData();
		}

		if( isMovePlay == false )
		{
			CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab( resourceName, "EventOpBgmManager", OpBGMObj =>
				{
					EventOPBgm eventOpBgm =  OpBGMObj.GetComponent<EventOPBgm>();
					if( eventOpBgm != null && !string.IsNullOrEmpty( eventOpBgm.EventOpBgmId ) )
					{
						Debug.Log("eventOpBgm.EventOpBgmId : " + eventOpBgm.EventOpBgmId );
						// bgmName is captured by the callbacks, so this override reaches
						// LoadBGMInfo.
						bgmName = eventOpBgm.EventOpBgmId;
					}

					CachedMonoSingleton<LoadAssetBundle>.instance.LoadBGMInfo( bgmName, ( Core.Sound.BgmInfo bgminfo ) =>
						{
							Core.Sound.SoundManager.instance.bgmPlay( bgminfo, 1.0f, false, 0.8f, false );
							mChangeBgm = true;
							LoadEventOp( resourceName );
						} );
				} );
		}
		else {
			EventUserStandResource.PlayEventBGM( eventData, bgmName, ( isPlay ) => {
				mChangeBgm = isPlay;
				LoadEventOp( resourceName );
			} );
		}
    }

	/// <summary>
	/// イベントOPのロード
	/// </summary>
	public void LoadEventOp( string resourceName )
	{
		CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab( resourceName, "EventOPPrefab", ( GameObject gamePrefab ) =>
			{
				gamePrefab.transform.SetParent( transform.FindChild( "GameMain" ).transform, false );
				CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.HideConnecting();
				CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab( resourceName, "EventOPPrefabUI", ( GameObject uiPrefab ) =>
				{
					uiPrefab.transform.SetParent( UICanvas.transform, false );
					// The stored event id is removed only after both prefabs are in place.
					CHash.Del( EVENT_OP_ID );
				} );
			} );
	}
	public override void Update_Action() {
    }

	public override IEnumerator Removeing_Action() {
		if (mChangeBgm) {
			Core.Sound.SoundManager.instance.bgmPlay (BGMID.MENU, 1f, false, 0.8f, true );
		}
        MovieEvent.ClearMovieEventData();
        yield return 0;
	}

	public override IEnumerator StackIn_Action() {
		yield return 0;
	}
	
	public override float GameMainSize_W {
		get { return 0.01f; }
	}
	public override float GameMainSize_H {
		get { return 0.01f; }
	}
}
