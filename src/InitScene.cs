/*
 * Runs the boot scene. Entry keeps the screen awake, and the update start asks AppManager to
 * initialize the system. That callback lets Update start data loading with a loading bar and menu
 * BGM, then poll progress until DataStorage reports done. Then the bar is hidden, notifications
 * are set up, and the stored prologue status picks a tutorial step, MyPage directly, or the movie
 * and event check before MyPage. Removal restores the system sleep setting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core.Scene;
using Core.Sound;


public class InitScene :SceneBase {
	#region 定数/クラス/enum

	//=================================
	// enum
	//=================================

	enum eState
	{
		Wait = 0,						// 最初の待ち
		SceneWait,						// マスター生成待ち
		Initing,						// 初見ロード中
		End,							// 完了
	}



	//**********************************
	// variables
	//**********************************
	private eState state;

	public override string mSceneName{
		get{ return "13_Init"; }
	}

	/// <summary>
	/// Scene開始にて行う処理
	/// </summary>
	public override IEnumerator Wait_Action () {
		// Keeps the display on during the long first load; Removeing_Action restores the system
		// setting.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		yield return 0;
	}

	/// <summary>
	/// シーン中での更新処理の前段で行う処理
	/// </summary>
	public override void UpdateStart_Action () {
		// Update idles in Wait until the initialize callback below moves the state to SceneWait.
		state = eState.Wait;
		AppManager.instance.SystemInitialize (
			() => {
				state = eState.SceneWait;
			}
		);
	}
	
	/// <summary>
	/// シーン中での更新処理
	/// </summary>
	public override void Update_Action () {
		// Nothing advances while a scene change or change transition is in use, so loading and
		// routing never start mid-transition.
		if(SceneManager.instance.IsChange)
		{
			return;
		}
		if(ChangeSceneManager.instance.IsUse)
		{
			return;
		}
		switch (state)
		{
			case eState.Wait:
				break;

			case eState.SceneWait:
				// This case runs for one frame only, because it moves to Initing before leaving.
				DataStorage.instance.Init();
				SceneAccessoryManager.instance.ShowLongLoadingBar();
				// A BGM track that is already playing is left alone, not restarted.
				if(!SoundManager.instance.bgmIsPlayClip())
				{
					SoundManager.instance.bgmPlay (BGMID.MENU);
				}
				state = eState.Initing;
				break;

			case eState.Initing:
				// InitPar is treated as a 0 to 1 fraction, as in the percent display that
				// multiplies it by 100.
				SceneAccessoryManager.instance.SetLongLoadingBarPar( DataStorage.instance.InitPar );
				// 初期ロードが終わったら
				if(DataStorage.instance.IsInit)
				{
					// The state moves to End first, so this completion block runs once; End only
					// logs.
					state = eState.End;

					SceneAccessoryManager.instance.SetLongLoadingBarPar(1.0f);
					SceneAccessoryManager.instance.HideLongLoadingBar();
					LocalNotificationManager.instance.InitEventGameNotification();
					// With status 1 the tutorial advances. Any other status except 6 restarts the
					// tutorial at that status. Status 6 without a popup flag of 1 goes straight to
					// MyPage, and status 6 with the flag goes through the movie check. With no
					// stored status, none of this runs.
					if (CHash.isExistKey(chash_key.PROLOGUE_CLEAR_FLAG))
					{
						int status = CHash.Get<int>(chash_key.PROLOGUE_CLEAR_FLAG);
						
						if (status == 1) 
						{
							// 卵取得完了
							TutorialManager.instance.NextTutorial();
						}
						else if (status != 6)
						{
							TutorialManager.instance.StartTutorial(status);
						}
						else if (!CHash.isExistKey(chash_key.TUTORIAL_POPUP_FLAG) || CHash.Get<int>(chash_key.TUTORIAL_POPUP_FLAG) != 1)
						{
							SceneManager.instance.ChangeScene(SceneList.eScene._MyPage, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
						}
						else
						{
							// 音声担当をリセット
							TitleScene.EnableVocalBGM( true );
							// ポップアップと音声担当
							if(MovieEvent.CheckPlayMovie(StartMyPage))
							{
								// When CheckPlayMovie returns true, StartMyPage is not called
								// here; it was handed to CheckPlayMovie instead.
								return;
							}
							StartMyPage();
						}
					}
				}
				break;
			case eState.End:
				Debug.Log("end");
				break;
		}
	}

	/// <summary>
	/// Fetches the main character first. Story progress below 5 always goes to MyPage. Otherwise
	/// MyPage is entered only if neither event manager starts an automatic event. With progress 5
	/// and an event starting, no scene change is made here.
	/// </summary>
	public static void StartMyPage()
	{
		CUser user = new CUser();
		user.getMainCharacter(null, delegate(CIUserCharacter result) {
			if(result.story_progress < 5) {
				SceneManager.instance.ChangeScene(SceneList.eScene._MyPage, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
			} else if(EventManager.instance.CheckAutoEventStart() == false) {
				if(EventManagerTypeB.instance.CheckAutoEventStart() == false) {
					SceneManager.instance.ChangeScene(SceneList.eScene._MyPage, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
				}
			}
		});
	}


	/// <summary>
	/// Sceneが消える際の最後に行う処理
	/// </summary>
	public override IEnumerator Removeing_Action () {
		// Restores the sleep timeout set to NeverSleep on scene entry.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		yield return 0;
	}
	
	/// <summary>
	/// ゲーム本編のアスペクト比
	/// </summary>
	/// <value>アスペクト比 W</value>
	public override float GameMainSize_W {
		get { return 0.01f; }
	}
	/// <summary>
	/// ゲーム本編のアスペクト比
	/// </summary>
	/// <value>アスペクト比 H</value>
	public override float GameMainSize_H {
		get { return 0.01f; }
	}
	
	#endregion
}
