/*
 * Runs the story result screen. At scene start it first hands off to album, prologue,
 * mission-story or event tutorial endings. Otherwise it starts a coroutine that reads the saved
 * scenario from slot 0, works out whether it is an event episode and who the main character is,
 * saves progress, and then opens a result popup for the next episode. Small wrapper coroutines
 * turn callback lookups into waits so these steps run in order. The static fields carry the next
 * episode id and the pre-save ticket and favorability values from the saving step into the popup
 * step.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Core.Base;
using Core.Scene;
using UnityEngine;
using UnityEngine.UI;
using Core.Atlas;
using Core.Sound;
using Core.Extension;

/// @brief ファイル名と一致しているクラス名
public class StoryResult : SceneBase
{
	/// <summary>
	/// Popup content prefab passed to UIPopupWindow; NextCheck casts the opened content back to
	/// StoryResultPopup to fill it.
	/// </summary>
	public StoryResultPopup storyResultPop;

	/// <summary>
	/// Static, so the value outlives this scene instance: it is set from the save response and read
	/// by NextCheck to look up the following episode.
	/// </summary>
	private static int nextEpisode = -1;
	/// <summary>
	/// lastTicket and lastFab start at -1 and are overwritten only when the previous scene was
	/// "_Story"; otherwise the values left by an earlier result are passed on unchanged.
	/// </summary>
	private static int lastTicket = -1;
	private static int lastFab = -1;

	public override string mSceneName
	{
		get
		{
			return "04_StoryResult";
		}
	}
	//-------------------------------------------------------------
	// SceneBaseフローオーバーライドメソッド
	//-------------------------------------------------------------

	/**開始前処理*/
	public override IEnumerator Wait_Action()
	{
		yield return 0;
	}

	/// <summary>
	/// 更新前処理
	/// </summary>
	public override void UpdateStart_Action()
	{
		// The checks run in a fixed order, and the first matching mode ends the scene its own way
		// and returns. The normal result flow at the bottom runs only when none of these modes or
		// flags is set.
		if (MonoSingleton<EpisodeManager>.instance.IsAlbumMode) {
			MonoSingleton<EpisodeManager>.instance.EndAlubum (true);
			return;
		}
		if (MonoSingleton<EpisodeManager>.instance.IsPrologueMode) {
			MonoSingleton<EpisodeManager>.instance.EndPrologue ();
			return;
		}
		if (MonoSingleton<EpisodeManager>.instance.IsMissionStoryMode) {
			MonoSingleton<EpisodeManager>.instance.EndMissionStory ();
			return;
		}
		//イベント開始時説明モードのエピソード終了
		if (CachedMonoSingleton<EventManager>.instance.EventHowToFlg) {
			CachedMonoSingleton<EventManager>.instance.SetEventHowToFlg (false);
			CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventTop ();
			return;
		}
		//イベントクリア時説明モードのエピソード終了
		if (CachedMonoSingleton<EventManager>.instance.EventClearHowToFlg) {
			// The how-to flag is swapped for the play flag before the event scenario restarts, so
			// the restarted scenario already sees the play flag set.
			CachedMonoSingleton<EventManager>.instance.SetEventClearHowToFlg (false);
			CachedMonoSingleton<EventManager>.instance.SetEventClearHowToPlayFlg (true);
			MonoSingleton<EpisodeManager>.instance.StartEventScenario (true);
			return;
		}
		//イベントラウンド開始時説明モードのエピソード終了
		if (CachedMonoSingleton<EventManager>.instance.EventRoundStartFlg) {
			CachedMonoSingleton<EventManager>.instance.SetEventRoundStartFlg (false);
			CachedMonoSingleton<EventManager>.instance.ChangeSceneToCharacterSelect ();
			return;
		}
		//エピソード終了処理
		if (CachedMonoSingleton<EventManagerTypeB>.instance.EpisodeEventTypeBFlg
			&& CachedMonoSingleton<EventManagerTypeB>.instance.EpisodeEndAction (CachedMonoSingleton<SceneManager>.instance.LastEventId)) {
			return;
		} else {
			StartCoroutine (StartStoryResult ());
		}
	}

	IEnumerator StartStoryResult(){
		// The loading background and connecting indicator are shown first because everything below
		// waits on server callbacks.
		CachedMonoSingleton<SceneAccessoryManager>.instance.CreateLoadingBG (LoadingBG.Type.TOWER, transform.Find ("UI/Canvas"));
		CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting (0.0f);
		CachedMonoSingleton<AppManager>.instance.CreateBanner ();
		// Slot 0 holds the scenario just played. Its ScenarioName is parsed as the scenario id,
		// and SelectType and StoryKey are read later for saving.
		ScenarioSaveData saveData = new ScenarioSaveData ();
		saveData.Load (0);
		int scenarioId = Convert.ToInt32 (saveData.ScenarioName);
		// Stays 0 unless the scenario has a choice entry, as checked below.
		int SendType = 0;
		// Only a return from "_Story" records the ticket count and favorability and sends a save
		// request.
		string lastScene = CHash.Get<string> (chash_key.PREV_SCENE);
		bool isEvent = false;
		CIUserCharacter mainChara=null;
		CUser user=new CUser ();
		// Each wrapper is awaited, so isEvent is known before the main-character lookup is chosen,
		// and mainChara is set before the profile callback reads it.
		yield return StartCoroutine (IsEventEpisodeAsCoroutine (scenarioId, (a) => {
			isEvent = a;
		}));
		if (isEvent) {
			yield return StartCoroutine (getEventMainCharacter ((a) => {
				mainChara = a;
			}));
		} else {
			yield return StartCoroutine (getMainCharacter ((a) => {
				mainChara = a;
			}));
		}
		user.getUserProfile (this, delegate (CIUserProfile profile) {

			// Snapshot taken before saving; these become the old values shown against the
			// post-save values in NextCheck.
			if (lastScene == "_Story") {
				lastTicket = DataCommon.getStoryCurrentData (profile.story_vitality, profile.story_vitality_update);
				lastFab = mainChara.favorability;
			}
			MonoSingleton<EpisodeManager>.instance.GetScenarioData (scenarioId, delegate(CIMstEpisode episode, List<CIMstScenarioInfo> scenarioInfo) {
				
				// SendType comes from the save only when the scenario has a type 1 or 2 entry and
				// the saved SelectType is 1 or 2. A scenario without such entries sends 0 even if
				// SelectType is 2.
				if(scenarioInfo.Exists(a=>a.type==1 || a.type==2))
				{
					if (saveData.SelectType == 1 || saveData.SelectType == 2)
					{
						SendType = saveData.SelectType;
					}
				}
				// With a type 3 entry, the option is updated only when still_id is 0, using the
				// first type 3 value and setting my_page_menu_type to 1. This request is not
				// awaited; the flow continues at once.
				if(scenarioInfo.Exists(a=>a.type==3))
				{
					user.GetUserOption(this, delegate(CIUserOption option) {
						if(option.still_id==0)
						{
							CIMstScenarioInfo aruba=scenarioInfo.Find(a=>a.type==3);
							option.still_id=aruba.value;
							option.my_page_menu_type=1;
							user.SetUserOption(this,option);
						}
					});
				}

				// Choice decides the popup's choice image and the jingle played when the popup
				// opens.
				StoryResultPopup.eChoiceType Choice=MonoSingleton<EpisodeManager>.instance.IsGoodChoice(SendType,scenarioInfo);
				if (lastScene == "_Story") {
					Debug.Log ("SendType:" + ((scenario_info_type)SendType.IndexToEnum<scenario_info_type> ()).ToString ());
					// Event and normal stories save through different calls. In both, a null save
					// result stops the flow so no popup appears; on success nextEpisode is stored
					// before NextCheck starts.
					if (isEvent) {
						// The event key contains "EVENT_" and the normal key below does not, so
						// the two modes write separate CHash entries per character.
						CHash.Add ("ViewMissionStory_EVENT_" + mainChara.id, 0);
						CEvent cEvent = new CEvent ();
						cEvent.saveProgress (this, CachedMonoSingleton<EventManager>.instance.NowEntryEvent, saveData.StoryKey, SendType, delegate (CISaveStoryResultInfo saveResult) {
							if (saveResult == null) 
							{
								return;
							}
							nextEpisode = saveResult.episode_id;
							StartCoroutine(NextCheck(scenarioId,episode.name, Choice, lastFab, lastTicket,isEvent));
						});
						return;
					} else {
						// Saving starts only inside the SetPrevUserMissionCount callback, so that
						// call completes first.
						CachedMonoSingleton<DailyMissionManager>.instance.SetPrevUserMissionCount(MISSION_TYPE.STORY_MISSION, delegate {
							CHash.Add("ViewMissionStory" + mainChara.id, 0);
							MonoSingleton<EpisodeManager>.instance.SaveProgress (SendType, delegate (CISaveStoryResultInfo saveResult) {
								if (saveResult == null) 
								{
									return;
								}
								nextEpisode = saveResult.episode_id;
								// Only the normal path passes side_tutorial_flag; the event path
								// leaves isSideStory at its default of 0.
								StartCoroutine(NextCheck(scenarioId,episode.name, Choice, lastFab, lastTicket,isEvent,saveResult.side_tutorial_flag));
							});
						});
						return;
					}
				} else {
					// Without a save, NextCheck uses the static nextEpisode, lastFab and
					// lastTicket left by an earlier run.
					StartCoroutine(NextCheck(scenarioId, episode.name,Choice, lastFab, lastTicket,isEvent));
					return;
				}

			});

		});
		// Ends without waiting; the remaining work continues in the callbacks above.
		yield return 0;
	}


	
	/// <summary>
	/// Builds and opens the result popup for the episode in nextEpisode. It repeats the event and
	/// main-character lookups, reads current and maximum favorability and the ticket count, then
	/// fills the popup and adds its buttons and opening jingle. oldfavorability and oldticket are
	/// the values captured before saving.
	/// </summary>
	IEnumerator NextCheck(int scenarioId,string clearTitle, StoryResultPopup.eChoiceType Choice, int oldfavorability, int oldticket,bool isEvent,int isSideStory=0)
	{
		CIUserCharacter mainChara=null;
		CUser user=new CUser ();

		// The caller's isEvent is overwritten by this lookup on the same scenarioId.
		yield return StartCoroutine (IsEventEpisodeAsCoroutine (scenarioId, (a) => {
			isEvent = a;
		}));
		if (isEvent) {
			yield return StartCoroutine (getEventMainCharacter ((a) => {
				mainChara = a;
			}));
		} else {
			yield return StartCoroutine (getMainCharacter ((a) => {
				mainChara = a;
			}));
		}

		// For event episodes maxFab and fab stay 0, since the event popup shows no favorability
		// rows.
		int maxFab = 0;
		int fab = 0;
		if (!isEvent) {
			List<CIMstCharacter> mastCharaList = DataControllerBase.GetMasterCharacter (this);
			CIMstCharacter mastChara = mastCharaList.Find (a => a.id == mainChara.id);
			maxFab = mastChara.happy_favorability;
			fab = mainChara.favorability;
		}

		user.getUserProfile (this, delegate(CIUserProfile profile) {
			// Post-save ticket count, compared with oldticket; for example 5 before and 4 after
			// shows "5→4枚" and one ticket consumed.
			int ticket = DataCommon.getStoryCurrentData (profile.story_vitality, profile.story_vitality_update);
			MonoSingleton<EpisodeManager>.instance.GetScenarioData (nextEpisode, delegate(CIMstEpisode episode, List<CIMstScenarioInfo> scenarioInfo) {
				EpisodeManager.eMissionType missionType=MonoSingleton<EpisodeManager>.instance.ChkMissionType (scenarioInfo);
				bool ChapterClear = false;
				// A multiple of 5 marks a chapter clear: progress 10 gives true, 7 gives false.
				// The banner button is switched off for non-chapter results and back on when a
				// chapter-clear popup opens.
				if (episode.episode_progress % 5 == 0) 
				{
					ChapterClear=true;
				}else{
					CachedMonoSingleton<AppManager>.instance.SetBannerButtonStart (false);
				}
				CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite (string.Format("popup_chara_0{0}0101",mainChara.id), delegate(Sprite spr) {
					// Wrapped in a delegate so it can run either at once or after the tutorial
					// clear popup below.
					System.Action OpenResultPopup=delegate{
						UIPopupWindow openPop;
						if (!isEvent) {
							openPop = UIPopupWindow.Open (string.Format ("{0}クリア", clearTitle), storyResultPop);
							StoryResultPopup content = (StoryResultPopup)openPop.GetContent ();
							string sideMessage = null;
							if (isSideStory == 1) {
								sideMessage = "\n\nカレ目線ストーリーがゲットできそうだよ！\nトークへ行ってみよう！";
							}
							// The last two fab arguments are both 0, so that row is hidden; the
							// choice image is requested only when Choice is not None.
							content.Set (ChapterClear, (Choice != StoryResultPopup.eChoiceType.None), Choice, spr, oldfavorability, fab, maxFab, 0, 0, oldticket, ticket, mainChara.id,"",sideMessage);
							if (ChapterClear) {
								CachedMonoSingleton<AppManager>.instance.SetBannerButtonStart (true);
								openPop.SetAnchoredPosition (new Vector3 (0, 80.0f, 0));
							}
							// The daily mission popup opens after a wait, and only when the story
							// mission is reported complete.
							CachedMonoSingleton<DailyMissionManager>.instance.CheckUserMissionComplete (MISSION_TYPE.STORY_MISSION, delegate(bool clear) {
								if (clear) {
									StartCoroutine (CachedMonoSingleton<DailyMissionManager>.instance.WaitOpenClearPopup (CachedMonoSingleton<DailyMissionManager>.instance.DefaultWaitTime, () => {
										UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK ,"デイリーミッションクリア!" ,"報酬はメッセージボックスで、お受け取りください。" );
									}));
								}
							});
						} else {
							openPop = UIPopupWindow.EventOpenTemplate (UIPopupWindow.Type.NOBUTTON, string.Format ("{0}クリア", clearTitle), string.Empty, true, storyResultPop);
							StoryResultPopup content = (StoryResultPopup)openPop.GetContent ();
							content.EventSet (ChapterClear);
							if (ChapterClear) {
								CachedMonoSingleton<AppManager>.instance.SetBannerButtonStart (true);
								openPop.SetAnchoredPosition (new Vector3 (0, 80.0f, 0));
							}
						}

						// Exactly one leaving button is added: Talk for a side story, otherwise my
						// page for a normal or event story.
						if (isSideStory == 1) {
							openPop.addButton ("Talkへ",AtlasTable._Common.ecommon.common_btn_m_red,0f, 0,delegate {
								CachedMonoSingleton<AppManager>.instance.BannerDestroy ();
								CachedMonoSingleton<AppManager>.instance.menu_btn_talk ();
								return true;
							}).SetFontSize (20);
						} else if(!isEvent){
							openPop.addButton ("マイページに戻る",AtlasTable._Common.ecommon.common_btn_m_blue,0f, 0,delegate {
								CachedMonoSingleton<AppManager>.instance.BannerDestroy ();
								CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._MyPage, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
								return true;
							}).SetFontSize (20);
						}else{
							openPop.addButton ("マイページに戻る",AtlasTable._Common.ecommon.common_btn_m_blue,0f, 0,delegate {
								CachedMonoSingleton<AppManager>.instance.BannerDestroy ();
								CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventMyPage();
								return true;
							}).SetFontSize (20);
						}

						// With a Good or Normal choice, each has its own jingle. With no choice, a
						// normal story plays one sound on chapter clear and another only when
						// tickets are at 0 or below; an event story plays nothing.
						openPop.OnOpenAction += delegate {
							if (Choice == StoryResultPopup.eChoiceType.Good) {
								CachedMonoSingleton<LoadAssetBundle>.instance.LoadSEInfo (string.Format ("7{0}5110", mainChara.id), delegate(SeInfo info) {
									MonoSingleton<SoundManager>.instance.jinglePlay (info);
								});
							} else if (Choice == StoryResultPopup.eChoiceType.Normal) {
								CachedMonoSingleton<LoadAssetBundle>.instance.LoadSEInfo (string.Format ("7{0}5111", mainChara.id), delegate(SeInfo info) {

									MonoSingleton<SoundManager>.instance.jinglePlay (info);
								});
							} else {
								if (!isEvent) {
									if (ChapterClear) {
										CachedMonoSingleton<LoadAssetBundle>.instance.LoadSEInfo (string.Format ("7{0}5107", mainChara.id), delegate(SeInfo info) {
											MonoSingleton<SoundManager>.instance.jinglePlay (info);
										});
									} else {
										if (ticket <= 0) {
											CachedMonoSingleton<LoadAssetBundle>.instance.LoadSEInfo (string.Format ("7{0}5125", mainChara.id), delegate(SeInfo info) {

												MonoSingleton<SoundManager>.instance.jinglePlay (info);
											});
										}
									}
								}
							}
						};

						// Slot 0 is cleared once the result is shown, so a later result scene
						// cannot read this scenario again.
						ScenarioSaveData saveData = new ScenarioSaveData ();
						saveData.Load (0);
						saveData.Clear ();
						saveData.Save (0);
						// The next button is added only when PROLOGUE_CLEAR_FLAG exists, and a
						// value of 5 also advances the tutorial. Side stories return first,
						// keeping only the Talk button.
						if (CHash.isExistKey (chash_key.PROLOGUE_CLEAR_FLAG)) {
							if (CHash.Get<int> (chash_key.PROLOGUE_CLEAR_FLAG) == 5) {
								MonoSingleton<TutorialManager>.instance.NextTutorial ();
							}

							if(isSideStory==1){
								return;
							}

							// The next episode's mission type picks the target: None starts the
							// next scenario; Avatar, Talk, Game and EventGame go to the mission
							// event scene; Harlem goes to _StoryBuyHarlem. Any other type adds no
							// next button.
							switch (missionType) {
							case EpisodeManager.eMissionType.None:
								openPop.addButton ("次に進む",AtlasTable._Common.ecommon.common_btn_m_red,0f, 0,delegate {
									CachedMonoSingleton<AppManager>.instance.BannerDestroy ();
									if (isEvent) {
										MonoSingleton<EpisodeManager>.instance.StartEventScenario (false, delegate {
											CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._EventMyPage, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
											return true;
										});
									} else {
										MonoSingleton<EpisodeManager>.instance.StartScenario (false, delegate {
											CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._MyPage, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
											return true;
										});
									}
									return true;
								}).SetFontSize (20);
								break;
							case EpisodeManager.eMissionType.Avatar:
							case EpisodeManager.eMissionType.Talk:
							case EpisodeManager.eMissionType.Game:
							case EpisodeManager.eMissionType.EventGame:
								openPop.addButton ("次に進む",AtlasTable._Common.ecommon.common_btn_m_red,0f, 0,delegate {
									CachedMonoSingleton<AppManager>.instance.BannerDestroy ();
									if (isEvent) {
										CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventMissionEvent ();
									} else {
										CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._StoryMissionEvent, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
									}
									return true;
								}).SetFontSize (20);
								break;
							case EpisodeManager.eMissionType.Harlem:
								openPop.addButton ("次に進む",AtlasTable._Common.ecommon.common_btn_m_red,0f, 0,delegate {
									CachedMonoSingleton<AppManager>.instance.BannerDestroy ();
									CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._StoryBuyHarlem, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
									return true;
								}).SetFontSize (20);
								break;
							}
						}
					};

					// At progress 5 the tutorial clear popup is shown first, unless already open,
					// and its callback then opens the result popup.
					if (episode.episode_progress == 5) {
						if(!MonoSingleton<TutorialManager>.instance.IsOpenTutorialClearPopup()){
							MonoSingleton<TutorialManager>.instance.OpenTutorialClearPopup (delegate {
								OpenResultPopup ();
							});
						}else{
							OpenResultPopup ();
						}
					} else {
						OpenResultPopup ();
					}
				});
			});
		});
		yield return 0;
	}


	/// <summary>
	/// Turns the callback-based IsEventEpisode into a coroutine: it yields each frame until the
	/// callback clears loop, so callers can wait on it with yield return.
	/// </summary>
	IEnumerator IsEventEpisodeAsCoroutine(int scenarioId, Action<bool> result) {
		var loop = true;
		MonoSingleton<EpisodeManager>.instance.IsEventEpisode (scenarioId, delegate (bool a) {
			result (a);
			loop = false;
		});
		while (loop) {
			yield return 0;
		}
		yield return 0;
	}
	/// <summary>
	/// Same wait pattern, for the user's main character.
	/// </summary>
	IEnumerator getMainCharacter(Action<CIUserCharacter> result){
		var loop = true;
		CUser user = new CUser ();
		user.getMainCharacter (this, delegate(CIUserCharacter mainChara) {
			result (mainChara);
			loop = false;
		});
		while (loop) {
			yield return 0;
		}
		yield return 0;
	}
	/// <summary>
	/// Same wait pattern, for the current event's main character. The event character is copied
	/// into a CIUserCharacter with character_id as id, so callers treat both modes alike.
	/// </summary>
	IEnumerator getEventMainCharacter(Action<CIUserCharacter> result){
		var loop = true;
		CEvent cEvent = new CEvent ();
		cEvent.GetEventMainCharacter (this, CachedMonoSingleton<EventManager>.instance.NowEntryEvent, delegate(CIUserCharacterEvent chara) {
			CIUserCharacter mainChara = new CIUserCharacter ();
			mainChara.SetValues (chara);
			mainChara.id = chara.character_id;
			result (mainChara);
			loop = false;
		});
		while (loop) {
			yield return 0;
		}
		yield return 0;
	}

	/// <summary>
	/// 更新後処理
	/// </summary>
	public override void Update_Action()
	{
	}

	/// <summary>
	/// 終了処理
	/// </summary>
    public override IEnumerator Removeing_Action()
	{
		// Nothing to release; yields a single frame.
		yield return 0;
	}

	/**中間地点*/
    public override IEnumerator StackIn_Action()
	{
		yield return 0;
	}

    //! ゲーム画面描画サイズ
    public override float GameMainSize_W
    {
        get
        {
            return 0.01f;
        }
    }

    //! ゲーム画面描画サイズ
    public override float GameMainSize_H
    {
        get
        {
            return 0.01f;
        }
    }
    //シーン遷移
    public override bool mAutomaticTransition
    {
        get
        {
            return true;
        }
    }
}
