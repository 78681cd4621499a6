/*
 * Drives the tutorial as a linear sequence of states stored under PROLOGUE_CLEAR_FLAG in CHash.
 * StartTutorial runs the step for a given state number: it sends the matching Adjust and
 * PartyTrack events, toggles the resource manager's zip handling, and then either starts an
 * episode or changes scene. NextTutorial sends the completion events for the current state, stores
 * the next state and starts it, while NowState reads the stored value back and defaults to the
 * first state. OnFinishLoadScenario sends extra events when a story finishes loading, and the
 * clear-reward popup sets its own flag and shows a sprite chosen by the main character.
 */
using UnityEngine;
using Core.Base;
using System;

/// <summary>
/// チュートリアル全般をハンドリングするクラス
/// チュートリアルの進捗系はこいつに集約させる
/// </summary>
public class TutorialManager : MonoSingleton<TutorialManager> {	

	/// <summary>
	/// チュートリアルステータス
	/// ここを変更する際はSceneInit.csのTutorialDataDownloadもある程度調整する必要あり
	/// </summary>
	public enum eTutorialSate : int
	{
		/// <summary>
		/// チュートリアルパート1
		/// </summary>
		PROLOGUE_01 = 0,
		/// <summary>
		/// リソースダウンロード
		/// </summary>
		RESOURCE_DOWNLOAD = 1,
		/// <summary>
		/// アバター情報入力
		/// </summary>
		AVATAR_SELECT = 2,
		/// <summary>
		/// チュートリアルパート2
		/// </summary>
		PROLOGUE_02 = 3,
		/// <summary>
		/// キャラ選択
		/// </summary>
		CHARACTER_SELECT = 4,
		/// <summary>
		/// シナリオパート1
		/// </summary>
		SCENARIO = 5,

		End = 6,
	}

	/// <summary>
	/// チュートリアル開始
	/// </summary>
	public void StartTutorial(int state)
	{
		// The state is compared as an int, so End (6) and any number outside 0 to 5 fall through
		// to the empty default.
		switch (state)
		{
			// チュートリアルパート1
			case (int)eTutorialSate.PROLOGUE_01:
			//zip解凍開始
			MonoSingleton<ResourceManager>.instance.zipGetFlg=true;

				// Each step sends the same event to both Adjust and PartyTrack, and the skipped
				// event numbers are sent from NextTutorial and OnFinishLoadScenario.
				AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial06);
				PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial06);
				MonoSingleton<EpisodeManager>.instance.StartPrologue(Utiles.PROLOGUE_ID_01, false, false);		// 本来はID1から
				break;

			// リソースダウンロード
			case (int)eTutorialSate.RESOURCE_DOWNLOAD:
			// zipGetFlg is set again here, so starting directly at this state still turns it on.
			MonoSingleton<ResourceManager>.instance.zipGetFlg=true;
			
				AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial10);
				PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial10);
				//ソケット切ったり、ロビー遷移したりすると
				//setUpProcessAfterを呼ぶことになるので
				//これより上の行にフラグを入れなくてはいけないです。
				
				SceneManager.instance.ChangeScene(SceneList.eScene._Init, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
				break;


			// アバター情報入力
			case (int)eTutorialSate.AVATAR_SELECT:
			//zip解凍終了	初期化
			MonoSingleton<ResourceManager>.instance.unZip();
			
				AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial12);
				PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial12);
				SceneManager.instance.ChangeScene(SceneList.eScene._PrologFitting, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
				break;

			// チュートリアルパート2
			case (int)eTutorialSate.PROLOGUE_02:
				AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial14);
				PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial14);
				MonoSingleton<EpisodeManager>.instance.StartPrologue(Utiles.PROLOGUE_ID_02, true, false);
				break;

			// キャラ選択
			case (int)eTutorialSate.CHARACTER_SELECT:
				TitleScene.EnableVocalBGM(true);

				AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial18);
				PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial18);
				SceneManager.instance.ChangeScene(SceneList.eScene._SelectChara, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
				break;

			case (int)eTutorialSate.SCENARIO:
				// unZip runs again, and only this step clears zipGetFlg, so the flag set in the
				// first two steps stays on through character selection.
				MonoSingleton<ResourceManager>.instance.unZip();

				//zip_get解除	
				MonoSingleton<ResourceManager>.instance.zipGetFlg=false;
				
				AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial20);
				PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial20);
				MonoSingleton<EpisodeManager>.instance.StartScenario(true);
				break;
			// チュートリアル終了時の処理（次のシーン遷移等）は　MainSceneの方で
			default:
				break;
		}
	}

	/// <summary>
	/// 次のチュートリアルへ
	/// </summary>
	public void NextTutorial()
	{
		int state = (int)NowState();
		// The increment is clamped at End: from SCENARIO (5) the next state is End (6), and from
		// End it stays at 6.
		int nextState = state + 1;
		if (nextState > (int)eTutorialSate.End)
		{
			nextState = (int)eTutorialSate.End;
		}

		// These events mark completion of the state being left, and they are sent before the next
		// state's start events.
		switch (state)
		{
			// チュートリアルパート1
			case (int)eTutorialSate.PROLOGUE_01:
				AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial09);
				PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial09);
				break;
			// リソースダウンロード
			case (int)eTutorialSate.RESOURCE_DOWNLOAD:
				AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial11);
				PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial11);
				break;
			// アバター情報入力
			case (int)eTutorialSate.AVATAR_SELECT:
				AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial13);
				PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial13);
				break;
			// チュートリアルパート2
			case (int)eTutorialSate.PROLOGUE_02:
				AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial17);
				PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial17);
				break;

			// キャラ選択
			case (int)eTutorialSate.CHARACTER_SELECT:
				AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial19);
				PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial19);
				break;

			case (int)eTutorialSate.SCENARIO:
				AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial23);
				PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial23);
				break;
			// チュートリアル終了時の処理（次のシーン遷移等）は　MainSceneの方で
		}

		//フラグの書き込みはその次にチュートリアル始まる前にしてください。
		CHash.Add(chash_key.PROLOGUE_CLEAR_FLAG, nextState);
		// The next state is stored before StartTutorial runs, so anything the step triggers
		// already sees the new value through NowState.
		StartTutorial(nextState);
	}

	/// <summary>
	/// 現在のチュートリアルの状態を取得
	/// </summary>
	public eTutorialSate NowState()
	{
		// With no stored value the state is 0 (PROLOGUE_01), and a stored integer is cast without
		// any range check.
		int state = 0;
		if (CHash.isExistKey(chash_key.PROLOGUE_CLEAR_FLAG))
			state = CHash.Get<int>(chash_key.PROLOGUE_CLEAR_FLAG);

		return (eTutorialSate)state;
	}

	/// <summary>
	/// ストーリーのロードが終わり演出を始める瞬間に呼ばれる
	/// </summary>
	public void OnFinishLoadScenario()
	{
		// Only PROLOGUE_01, PROLOGUE_02 and SCENARIO send events here; End returns early, and
		// values outside the enum match no case.
		switch (NowState())
		{
			case eTutorialSate.End:
				return;
			// チュートリアルパート1
			case eTutorialSate.PROLOGUE_01:
				AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial07);
				AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial08);
				PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial07);				
				PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial08);
				break;
			// リソースダウンロード
			case eTutorialSate.RESOURCE_DOWNLOAD:
				break;
			// アバター情報入力
			case eTutorialSate.AVATAR_SELECT:
				break;
			// チュートリアルパート2
			case eTutorialSate.PROLOGUE_02:
				AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial15);
				AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial16);
				PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial15);
				PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial16);
				break;
			// キャラ選択
			case eTutorialSate.CHARACTER_SELECT:
				break;
			// シナリオパート1
			case eTutorialSate.SCENARIO:
				AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial21);
				AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial22);
				PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial21);
				PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial22);
				break;
		}
	}

	//============================================================
	/// <summary>
	/// チュートリアル特別演出
	/// </summary>
	public bool IsOpenTutorialClearPopup()
	{
		// This is true only when the flag exists and equals 1, which OpenTutorialClearPopup writes
		// before loading anything.
		return (CHash.isExistKey(chash_key.TUTORIAL_POPUP_FLAG) && CHash.Get<int>(chash_key.TUTORIAL_POPUP_FLAG) == 1);
	}

	/// <summary>
	/// チュートリアル報酬の受け取りポップアップを表示
	/// </summary>
	public void OpenTutorialClearPopup(System.Action onCloseAction = null)
	{
		// The flag is written immediately, before the character and sprite callbacks run, so
		// IsOpenTutorialClearPopup can report true before the popup appears.
		CHash.Add(chash_key.TUTORIAL_POPUP_FLAG, 1);

		CUser user = new CUser();
		user.getMainCharacter(this, (mainChara) =>
		{
			// For a main character with id 3, this loads "img_tutorial_clear_3".
			string spriteName = string.Format("img_tutorial_clear_{0}", mainChara.id);
			LoadAssetBundle.instance.LoadSprite(spriteName, (sprite) =>
			{
				var popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "チュートリアルクリア報酬", string.Empty);
				popup.SetContent(popup.UIContentParts.UIPopImage);
				UIPopupImage clearReward = popup.GetContent() as UIPopupImage;
				clearReward.SetImage(sprite);
				popup.OnCloseAction += (obj) =>
				{
					// onCloseAction is optional and is called only when given, and the popup's
					// close result is ignored.
					if (onCloseAction != null)
					{
						onCloseAction();
					}
				};
			});
		});
	}
	//============================================================
}
