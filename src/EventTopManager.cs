/*
 * Drives the event top screen. Start clears the prologue, character-info and how-to flags in
 * EventManager, then wires the buttons. Which main button is shown, and what it does, depends on
 * the event state: entry, prologue, character select, or RoundEpisode once the event has ended and
 * its episodes are cleared. Every handler runs through MainAction, which takes a busy flag and
 * disables the header's global menu until ActionOk clears it.
 */
using System;
using Core.Scene;
using Core.Sound;
using UnityEngine;
using UnityEngine.UI;
using Core.Base;

public class EventTopManager : MonoBehaviour
{
	public Button Entry;
	public Button SelectCharacter;
	public Button CharacterInfo;
	public Button EventFavor;
	public Button EventInfo;
	UIEventHeader m_UIHeader;
	/// <summary>
	/// True from the moment MainAction accepts an action until ActionOk runs.
	/// </summary>
	bool ActionFlg = false;

	void Start ()
	{
		EventManager.instance.SetEventPrologeFlg(false);
		EventManager.instance.SetEventCharacterInfoFlg(false);
		EventManager.instance.SetEventHowToFlg(false);
		SetBtnAction();
	}

	private void SetBtnAction()
	{
		//入店
		if((int)EventManager.instance.NowState() < 2)
		{
			// States whose numeric value is below 2 show only the entry button. Entry first checks
			// the event period, and only a true result from EntryEvent moves on to
			// NextEventEpisode.
			Entry.gameObject.SetActiveRecursively(true);
			SelectCharacter.gameObject.SetActiveRecursively(false);

			Entry.onClick.AddListener(()=>{
				MainAction(()=>{
					SoundManager.instance.sePlay(SEID.BUTTON_OK, false);
					//入店
					CEvent Event = new CEvent();
					if(EventManager.instance.CheckEventPeriod())
					{
						Event.EntryEvent(this, EventManager.instance.NowEntryEvent, (entoryResult)=>{
							if(entoryResult == true)
							{
								//正常に入店できたときの処理
								EventManager.instance.NextEventEpisode();

							}
						});
					}
				});
			});
		}
		//シナリオ開始
		else if(EventManager.instance.NowState() == EventManager.eTutorialSate.PROLOGUE_01)
		{
			// The prologue and character-select states reuse the SelectCharacter button with
			// different actions and hide the entry button.
			SelectCharacter.gameObject.SetActiveRecursively(true);
			Entry.gameObject.SetActiveRecursively(false);

			SelectCharacter.onClick.AddListener(()=>{
				MainAction(()=>{
					SoundManager.instance.sePlay(SEID.BUTTON_OK, false);
					EventManager.instance.StartEventEpisode(EventManager.eTutorialSate.PROLOGUE_01);
				});
			});
		}
		//キャラクター選択へ
		else if(EventManager.instance.NowState() == EventManager.eTutorialSate.CHARACTER_SELECT)
		{
			SelectCharacter.gameObject.SetActiveRecursively(true);
			Entry.gameObject.SetActiveRecursively(false);

			SelectCharacter.onClick.AddListener(()=>{
				MainAction(()=>{
					SoundManager.instance.sePlay(SEID.BUTTON_OK, false);
					EventManager.instance.ChangeSceneToCharacterSelect();
				});
			});
		}
		//イベントクリア後
		else if(EventManager.instance.NowState() == EventManager.eTutorialSate.End && EventManager.instance.CheckEventEpisodeClear())
		{
			// Once the event has ended with its episodes cleared, the button runs RoundEpisode,
			// and that call's callback releases the busy flag.
			SelectCharacter.gameObject.SetActiveRecursively(true);
			Entry.gameObject.SetActiveRecursively(false);

			SelectCharacter.onClick.AddListener(()=>{
				MainAction(()=>{
					EventManager.instance.RoundEpisode(()=>{
						ActionOk();
					});
				});
			});
		}else
		{
			// Any other state shows neither button and fails a debug assertion that reports the
			// state and the clear check.
			SelectCharacter.gameObject.SetActiveRecursively(false);
			Entry.gameObject.SetActiveRecursively(false);
			Debug.Assert(false, "想定外の状態です。 \n NowState = " + EventManager.instance.NowState() + " \n CheckEventEpisodeClear = " + EventManager.instance.CheckEventEpisodeClear());
		}

		//キャラクター説明
		CharacterInfo.GetComponentInChildren<Text>().text = null;
		// Sets the character-info flag before going to character select; Start clears this flag,
		// so it is set only when this button is used.
		CharacterInfo.onClick.AddListener(()=>{
			MainAction(() => {
				SoundManager.instance.sePlay(SEID.BUTTON_OK, false);
				EventManager.instance.SetEventCharacterInfoFlg(true);
				EventManager.instance.ChangeSceneToCharacterSelect();
			});
		});

		//イベント特典
		EventFavor.GetComponentInChildren<Text>().text = null;
		EventFavor.onClick.AddListener(()=>{
			MainAction(() => {
				SoundManager.instance.sePlay(SEID.BUTTON_OK, false);
				EventManager.instance.ChangeSceneToEventFavor();
			});

		});

		//このイベントの遊び方
		EventInfo.GetComponentInChildren<Text>().text = null;
		EventInfo.onClick.AddListener(()=>{
			MainAction(() => {
				SoundManager.instance.sePlay(SEID.BUTTON_OK, false);
				EventManager.instance.StartEventHowTo();
			});

		});
	}

	UIEventHeader mUIHeader
	{
		get
		{
			if(m_UIHeader == null)
			{
				m_UIHeader = UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIEventHeader, UIPartsManager.GrobalType.Normal) as UIEventHeader;
			}
			return m_UIHeader;
		}
	}

	/// <summary>
	/// Drops act when an earlier action has not yet called ActionOk or a scene change is in
	/// progress; otherwise it disables the header's global menu button before running act.
	/// </summary>
	public void MainAction(Action act)
	{
		if(ActionFlg != true && !SceneManager.instance.IsChange)
		{
			ActionFlg = true;
			Debug.Log("ActionFlg = true;");
			mUIHeader.GlobalMenuButtonState(false);
			act();
		}
	}
	public void ActionOk()
	{
		Debug.Log("ActionOk");
		ActionFlg = false;
		mUIHeader.GlobalMenuButtonState(true);
	}
}
