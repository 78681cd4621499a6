/*
 * Scene controller for the event my page. While waiting, it loads the event-styled header; on
 * start, it loads the event's my page prefab from an asset bundle and runs startAction.
 * startAction steps through several interruptions, each blocking until done. A resource update
 * sends the app back to the init scene, a login bonus waits for LoginBonusFlg, new information is
 * fetched, and unread news stays open until CloseNews. Only then is the present box activated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core;
using Core.Base;

public class EventMyPageScene : SceneBase
{
	UIEventHeader uih;	//ヘッダーコントローラ

	/// <summary>
	/// startAction resets this and then waits until it becomes true.
	/// </summary>
	public bool LoginBonusFlg = false;      //ログインボーナスを表示したかどうか
	bool mNewNewsFlg = false;				//お知らせ

	public override string mSceneName
	{
		get
		{
			return "21_EventMyPage";
		}
	}

	public override float GameMainSize_W
	{
		get
		{
			return 0.01f;
		}
	}

	public override float GameMainSize_H
	{
		get
		{
			return 0.01f;
		}
	}

	bool isAwake = false;
	int id = 0;

	public override IEnumerator Wait_Action()
	{
		CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts( UIPartsList.eUIParts.UIEventHeader, UIPartsManager.GrobalType.EventTypeA, ( UIPartsBase result ) =>
		{
			uih = ( UIEventHeader )result;
		} );

		yield return 0;

	}
	public override void UpdateStart_Action()
	{
		if ( !isAwake )
		{
			isAwake = true;
		}

		Debug.Log( "UpdateStart_Action" );
		// The bundle name is the current event's resource_name followed by EventMyPagePrefab.
		CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab( CachedMonoSingleton<EventManager>.instance.GetEventData().resource_name + "EventMyPagePrefab", "EventMyPagePrefab", ( GameObject obj ) =>
		{
			obj.transform.SetParent( UICanvas.transform, false );
			CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
			StartAction();
		} );
		Core.Sound.SoundManager.instance.bgmPlay( BGMID.MENU, 1f, false, 0.8f, true );

	}

	public override void Update_Action()
	{

	}

	public override IEnumerator Removeing_Action()
	{
		uih.HideMenuButton();
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader, false);
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts( UIPartsList.eUIParts.PlayInfo, false );
		yield return 0;
	}

	public override IEnumerator StackIn_Action()
	{
		// Stacking uses the same teardown as leaving: the menu is hidden and the header and
		// PlayInfo parts are destroyed.
		uih.HideMenuButton();
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader, false);

		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts( UIPartsList.eUIParts.PlayInfo, false );
		yield return 0;

	}

	public void StartAction()
	{
		StartCoroutine( startAction() );
	}

	IEnumerator startAction()
	{
		//アセットリソースのみの更新があるか
		if ( Utiles.getNewResourcesFlag() == 1 )
		{
			//リソースが最新ではないのでタイトルからやり直し
			CachedMonoSingleton<DataStorage>.instance.Clear();
			CachedMonoSingleton<SceneManager>.instance.ChangeScene( SceneList.eScene._Init, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0 );
			//ここの処理が残っていると返上したときに汚いので延々待つ
			while ( true )
			{
				// Yields forever so nothing below runs while the scene change takes over.
				yield return 0;
			}
		}

		//ログインボーナスがある場合は再生
		if ( Utiles.getLoginBonusFlag() == 1 )
		{
			//フラグリセット
			LoginBonusFlg = false;
			//接続中を表示する
			CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.ShowConnecting( -1 );

			//OpeningMovieSkipや最初に取るアプリレビュー、モバゲーレビューも入れたければ入れていい
			CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UILoginBonus, UIPartsManager.GrobalType.Normal);

			//ログインボーナスを表示していたらこっちの処理のほうが長くなると思うから終わるまで待つ
			while ( !LoginBonusFlg )
			{
				yield return 0;
			}
		}

		//新規お知らせがある場合は再生
		if ( Utiles.getNewInfoFlag() == 1 )
		{
			bool loop = true;
			CUser user = new CUser();
			// The flag is cleared only when the fetch succeeds, but loop ends either way so the
			// page continues.
			user.getUserNewInformations(this, (bool getResult) =>
			{
				if (getResult)
				{
					Utiles.setNewInfoFlag(0);
				}
				loop = false;
			});

			while ( loop )
			{
				yield return 0;
			}
		}


		//ニュースの有無を確認
		CInformation cInfo = new CInformation();
		List<CIMstInformation> unreadList = cInfo.getUserInformations();
		if ( unreadList.Count > 0 )
		{
			//お知らせ再生状態を確認
			int nowRead = Utiles.getReadInfoId();
			int lastId = 0;

			// Finds the highest id among the unread items; for ids 3, 7 and 5 this gives 7. News
			// is shown only when that value differs from the stored read id.
			foreach ( CIMstInformation createData in unreadList )
			{
				if ( lastId < createData.id )
				{
					lastId = createData.id;
				}
			}

			//再生IDが異なれば表示する
			if ( nowRead != lastId )
			{
				mNewNewsFlg = false;
				CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts( UIPartsList.eUIParts.UINews, UIPartsManager.GrobalType.Normal );


				while ( !mNewNewsFlg )
				{
					yield return 0;
				}
			}
		}

		// Activated last, after every popup above has closed.
		transform.GetComponentInChildren<EventMyPageManager>().ActivePresentBox();

		yield return 0;
	}

	public void CloseNews()
	{
		mNewNewsFlg = true;
	}
}
