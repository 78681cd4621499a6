/*
 * Shows the info screen for the event character currently chosen in EventManager, with a back
 * button and, when the event state allows it, a confirm button. Start loads the texts, looks up
 * the character's display name, sets which buttons are visible and gives them listeners, then
 * shows the character's image. Every button press goes through MainAction, which lets only one
 * action run at a time by raising ActionFlg until ActionOk clears it. Confirming opens a cancel/OK
 * popup whose OK registers the choice with the server and, on success, fixes the character and
 * moves on to the next episode.
 */
using UnityEngine;
using Core.Base;
using Core.Scene;
using UnityEngine.UI;
using Core.Sound;

using System;
using UnityEngine.Events;
using System.Collections.Generic;

public class EventCharacterInfoManager : EventSceneManagerBase
{
	//////////////////////////////////////////ヘルパークラス

	private enum BUTTON
	{
		BACK,       //画面左上の戻るボタン.
		DECIDE,     //キャラクター選択確定ボタン.
		NUM
	};
	public enum TEXT_ID
	{
		SELECT,                 //選択.
		CHECK_START,            //確認.
		NUM
	};





	/////////////////////////////////////////メンバー関数


	public Image CharacterInfoBG;
	public List<Sprite> EventCharacterInfoImageList = new List<Sprite>();

	/// <summary>
	/// Indexed by BUTTON values, so it needs at least two entries: BACK at 0 and DECIDE at 1.
	/// </summary>
	public Button[] Btn;

	private string SelectCharacterName;

	private bool ActionFlg = false;

	//開始処理.
	void Start ()
	{
		InitText();

		SelectCharacterName = CachedMonoSingleton<AssetBundleManager>.instance.GetCharacterName(CachedMonoSingleton<EventManager>.instance.SelectCharacterId);

		SetttingButton();
		LoadCharacterSprite();
	}


	private void SetttingButton()
	{
		Btn[(int)BUTTON.BACK].gameObject.SetActive(true);
		// The confirm button appears only when the player is entered in the event, has not yet
		// selected a character and EventCharacterInfoFlg is false; otherwise the screen can only
		// be viewed.
		if(CachedMonoSingleton<EventManager>.instance.CheckEventEntry() &&
           !CachedMonoSingleton<EventManager>.instance.CheckEventCharacterSelect() &&
           !CachedMonoSingleton<EventManager>.instance.EventCharacterInfoFlg)
		{
			Btn[(int)BUTTON.DECIDE].gameObject.SetActive(true);
		}
		else
		{
			Btn[(int)BUTTON.DECIDE].gameObject.SetActive(false);
		}

		// Listeners are attached after visibility is set because SetButtonAction skips any button
		// that is not active.
		SetButtonAction();
	}


	private void LoadCharacterSprite()
	{
		// SelectCharacterId is 1-based: id 1 reads list index 0, and id 3 reads index 2. An id of
		// 0, or one above the sprite count, is out of range.
		CharacterInfoBG.sprite = EventCharacterInfoImageList[CachedMonoSingleton<EventManager>.instance.SelectCharacterId -1];
		CharacterInfoBG.SetNativeSize();
	}


	private void SetButtonAction()
	{
		if(Btn[(int)BUTTON.BACK].IsActive())
		{
			Btn[(int)BUTTON.BACK].onClick.AddListener( () => { MainAction(() => ButtonAciton(BUTTON.BACK)); } );
		}

		if(Btn[(int)BUTTON.DECIDE].IsActive())
		{
			Btn[(int)BUTTON.DECIDE].onClick.AddListener( () => { MainAction(() => ButtonAciton(BUTTON.DECIDE)); } );
		}
	}

	private void ButtonAciton(BUTTON id)
	{

		MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_OK);

		switch(id)
		{
		    case BUTTON.BACK:
				CachedMonoSingleton<EventManager>.instance.ChangeSceneToCharacterSelect();
				// The lock is released right after the scene change is requested; MainAction still
				// refuses presses while SceneManager.IsChange is true.
				ActionOk();
			break;
			case BUTTON.DECIDE:
				DecideCharacter();
			break;
		}
	}

	//キャラクター確定時の処理.
	private void DecideCharacter()
	{
		UIPopupWindow window = UIPopupWindow.OpenTemplate(
			UIPopupWindow.Type.CANCEL_OK,
			m_TextList[(int)TEXT_ID.SELECT].text ,
			string.Format(m_TextList[(int)TEXT_ID.CHECK_START].text ,SelectCharacterName),
			null,
			delegate {

				CEvent cEvent = new CEvent();

				//イベントに対してキャラクター選択確定の宣言.
				cEvent.SelectEventCharacter(this, CachedMonoSingleton<EventManager>.instance.NowEntryEvent, CachedMonoSingleton<EventManager>.instance.SelectCharacterId, delegate( bool result )
        		{
		            // On a false result nothing happens, and the character stays undecided.
		            if(result)
		            {

					    //キャラクターが選択されており、確定処理も完了しているのならキャラクターを確定・イベント1話目へ
					    CachedMonoSingleton<EventManager>.instance.DecideCharacter();
						CachedMonoSingleton<EventManager>.instance.NextEventEpisode();
		            }
				});

				return true;
			},
			null
		);

		// The lock taken by MainAction is released as soon as the popup opens, not when it closes.
		window.OnOpenAction += delegate {
			ActionOk();
		};
	}

	public void MainAction(Action act)
	{
		// Presses are dropped while another action holds the lock or while a scene change is in
		// progress.
		if(ActionFlg == false && !CachedMonoSingleton<SceneManager>.instance.IsChange)
		{
			ActionFlg = true;
			Debug.Log("ActionFlg = true;");
			act();
		}
	}

	public void ActionOk()
	{
		Debug.Log("ActionOk") ;
		ActionFlg = false;
	}
}
