/*
 * Runs the story flow. It works out which episode comes next for the main character or the current
 * event, checks whether a mission gate (avatar, talk points, game score, purchase) or the ticket
 * check blocks it, and then opens the story scene or a mission, shop, clear or ending scene.
 * StartAlbum, StartMissionStory, StartEventMissionStory and StartPrologue each look up the
 * episode, remove the global menu, change scene and write the episode id into ScenarioSaveData.
 * Each then sets a mode flag that the matching End method checks and clears. Most data comes back
 * through callbacks from CUser, CEpisode, CEvent and similar classes, so results travel through
 * nested lambdas rather than return values. isStartScenario and SceneManager.IsChange keep two
 * starts from overlapping, and m_NextStoryInfo holds the server's next-story answer until
 * SaveProgress sends its story key back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using System;
using System.Linq;
using Core.Base;
using Core.Scene;
using Core.Sound;
using Core.Atlas;

public class EpisodeManager : Core.Base.MonoSingleton<EpisodeManager>
{
	/// <summary>
	/// Prefix of the CHash key, followed by the main character id, that records whether the mission
	/// story has been viewed. StartMissionStory writes 0 and EndMissionStory writes 1, and
	/// StartScenario treats a missing key or any value other than 1 as not yet viewed. For example,
	/// character 12 gives the key ViewMissionStory12.
	/// </summary>
	public const string KEY_MISSION_STORY = "ViewMissionStory";

	/// <summary>
	/// Result that ChkMission and EventChkMission report: NotClear (-1) when a mission blocks the
	/// story, None when there is no mission or no data, and Normal when a score threshold is met.
	/// </summary>
	public enum eMissionClearType
	{
		NotClear = -1,
		None,
		Normal,
		Special,
	}

	/// <summary>
	/// Mission kind that ChkMissionType picks from the type codes of an episode's scenario infos.
	/// </summary>
	public enum eMissionType
	{
		None = 0,
		Avatar,
		Talk,
		Game,
		EventGame,
		Harlem,
		Ending,
	}

	/// <summary>
	/// Episode accessor created in OnInitialize. Every episode and scenario lookup here goes
	/// through it, so no Start or Get method may run before initialization.
	/// </summary>
	CEpisode m_Episode;
	/// <summary>
	/// Answer from getNextProgress, stored by the ticketCheck step of StartScenario or
	/// StartEventScenario and consumed by SaveProgress.
	/// </summary>
	CINextStoryInfo m_NextStoryInfo;
	/// <summary>
	/// Progress popup for the prologue resource check, created in DownloadRes.
	/// </summary>
	ResUIClass uiInitPop;

	/// <summary>
	/// Backing field of AlbumCharaId; it starts at -1 until that property is assigned.
	/// </summary>
	int CharacterId = -1;
	public bool IsAlbumMode { get; private set; }
	public bool IsPrologueMode { get; private set; }
	public bool IsMissionStoryMode { get; private set; }

	/// <summary>
	/// Resets the three mode flags and creates the episode accessor that the rest of the class
	/// depends on.
	/// </summary>
	protected override void OnInitialize ()
	{
		IsAlbumMode = false;
		IsPrologueMode = false;
		IsMissionStoryMode = false;

		m_Episode = new CEpisode ();
	}
	public int AlbumCharaId
	{
		set
		{
			CharacterId = value;
		}
		get
		{
			return CharacterId;
		}
	}

	AlbumTopManager.MainType MainType;
	public AlbumTopManager.MainType AlbumType
	{
		set
		{
			MainType = value;
		}
		get
		{
			return MainType;
		}
	}

	#region アルバム 
	/// <summary>
	/// Episode being replayed from the album; EndAlubum passes it to OpenAlbumFromEpisode. It is
	/// reset to 0 at each StartAlbum, so until the lookup answers it does not hold the previous id.
	/// </summary>
	int StartAlbumId = 0;
	/// <summary>
	/// Replays an episode from the album. Once the episode record arrives, it remembers NextScene
	/// for EndAlubum, opens the story scene with EventId, stops the BGM with 0.8f, writes the id
	/// into save slot 0 and enters album mode.
	/// </summary>
	public void StartAlbum (int episode_Id, SceneList.eScene NextScene,int EventId = 0, bool waitSceneEffect = true)
	{
		StartAlbumId = 0;
		m_Episode.getEpisodeToId (this, episode_Id, (CIMstEpisode mstEpisode) => {
			mNextScene = NextScene;
			// このタイミングでグローバルメニューを消して pauseMenu シーンで復帰しないようにする
			CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIGrobalMenu, true);
			CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._Story, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, waitSceneEffect, EventId);
			MonoSingleton<SoundManager>.instance.bgmStop (0.8f);

			// Slot 0 is loaded first so that only ScenarioName changes before it is saved back;
			// the story scene plays the episode named here.
			ScenarioSaveData scenarioSaveData = new ScenarioSaveData ();
			scenarioSaveData.Load (0);
			scenarioSaveData.ScenarioName = episode_Id.ToString ();
			scenarioSaveData.Save (0);

			// Set only after the scene change has been requested, so EndAlubum acts only on a
			// replay that really started.
			StartAlbumId = episode_Id;
			IsAlbumMode = true;
		});
	}
	/// <summary>
	/// Scene to return to after an album replay; StartAlbum sets it and both branches of EndAlubum
	/// use it.
	/// </summary>
	public SceneList.eScene mNextScene;
	/// <summary>
	/// Leaves album mode and does nothing when not in it, so repeated calls are ignored. With
	/// OpenAlbumFlg it first has CAlbum open the album for StartAlbumId and routes on the outcome.
	/// Without it, it goes to the event top while an event prologue runs, or else to mNextScene.
	/// </summary>
	public void EndAlubum (bool OpenAlbumFlg = false)
	{
		if (!IsAlbumMode) {
			return;
		}
		// Cleared before any async request, so a second call made while the album request is
		// pending returns early.
		IsAlbumMode = false;

		if (OpenAlbumFlg) {
			// アルバムを求められた場合は開く
			CAlbum cAlbum = new CAlbum ();
			cAlbum.OpenAlbumFromEpisode (this, StartAlbumId, (result) => {
				// On success the order is fixed: an event prologue in progress moves to the next
				// event episode, then EventManagerTypeB.EpisodeEndAction gets a chance to take
				// over, and only when both decline does the scene return to mNextScene.
				if (result) {
					// スチルを見たときイベント進行中はイベントパートに戻る
					if (CachedMonoSingleton<EventManager>.instance.EventPrologeFlg) {
						CachedMonoSingleton<EventManager>.instance.NextEventEpisode ();
						return;
					}
					// Sceneを戻す前にフラグチェック（ストーリが残っていれば進める）
					if (CachedMonoSingleton<EventManagerTypeB>.instance.EpisodeEndAction (CachedMonoSingleton<SceneManager>.instance.LastEventId)) {
						// A true result from EpisodeEndAction ends here without any scene change.
						return;
					}
					CachedMonoSingleton<SceneManager>.instance.ChangeScene (mNextScene, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
				} else {
					// When the album lookup fails, the only way out is this popup; closing it
					// fades and resets the whole application.
					UIPopupWindow.OpenTemplate (UIPopupWindow.Type.CLOSE, "アルバム参照エラー", "アルバムの参照に失敗しました。\nアプリを再起動します。").OnCloseAction += (obj) => {
						MonoSingleton<ChangeSceneManager>.instance.ChangeScene (ChangeSceneManager.eChangeType.Fade, () => {
							CachedMonoSingleton<AppManager>.instance.ResetApplication ();
						});
					};
				}
			});
		} else {
			// スチルを見たときイベント進行中はイベントパートに戻る
			if (CachedMonoSingleton<EventManager>.instance.EventPrologeFlg) {
				// Without the album step, an event prologue goes back to the event top instead of
				// to the next event episode.
				CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventTop ();
				return;
			}
			CachedMonoSingleton<SceneManager>.instance.ChangeScene (mNextScene, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
		}
	}
	#endregion

	#region ミッション
	/// <summary>
	/// Plays a mission story. The main character is fetched first because its id forms the
	/// KEY_MISSION_STORY key, then the episode is fetched, and then the scene changes. EventFlg
	/// also raises IsEventMissionStoryMode so that EndMissionStory takes the event branch.
	/// </summary>
	public void StartMissionStory (int episode_Id, bool EventFlg = false)
	{
		CUser cUser = new CUser ();
		cUser.getMainCharacter (this, (mainChara) => {
			m_Episode.getEpisodeToId (this, episode_Id, (CIMstEpisode mstEpisode) => {
				// このタイミングでグローバルメニューを消して pauseMenu シーンで復帰しないようにする
				CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIGrobalMenu,true);
				CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._Story, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
				// 0 marks the mission story as started but not finished; EndMissionStory later
				// writes 1.
				CHash.Add (KEY_MISSION_STORY + mainChara.id, 0);
				MonoSingleton<SoundManager>.instance.bgmStop (0.8f);

				ScenarioSaveData scenarioSaveData = new ScenarioSaveData ();
				scenarioSaveData.Load (0);
				scenarioSaveData.ScenarioName = episode_Id.ToString ();
				scenarioSaveData.Save (0);

				// EventFlg only ever raises IsEventMissionStoryMode; a false value leaves an
				// earlier true in place.
				IsMissionStoryMode = true;
				if( EventFlg ) {
					IsEventMissionStoryMode = true;
				}
			});
		});
	}

	/// <summary>
	/// Event version of StartMissionStory. The scene change is requested as soon as the episode
	/// arrives. Only after that is the event main character fetched, whose character_id keys the
	/// event viewed flag, and the save slot and mode flags are written inside that inner callback.
	/// </summary>
	public void StartEventMissionStory (int episode_Id, bool EventFlg = false)
	{
		m_Episode.getEpisodeToId (this, episode_Id, mstEpisode => {
			CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIGrobalMenu,true);
			CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._Story, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
			CEvent cEvent = new CEvent ();
			cEvent.GetEventMainCharacter (this , CachedMonoSingleton<EventManager>.instance.NowEntryEvent, (eventMainchara) => {
				// For example, character_id 3 gives the key ViewMissionStory_EVENT_3;
				// EndMissionStory sets the same key to 1.
				CHash.Add ("ViewMissionStory_EVENT_" + eventMainchara.character_id, 0);
				MonoSingleton<SoundManager>.instance.bgmStop (0.8f);

				ScenarioSaveData scenarioSaveData = new ScenarioSaveData ();
				scenarioSaveData.Load (0);
				scenarioSaveData.ScenarioName = episode_Id.ToString ();
				scenarioSaveData.Save (0);

				IsMissionStoryMode = true;
				if (EventFlg) {
					IsEventMissionStoryMode = true;
				}
			});
		});
	}

	/// <summary>
	/// Returns from a mission story and does nothing unless IsMissionStoryMode is set. The normal
	/// branch marks the story viewed (1) and opens the story mission scene. The event branch clears
	/// both flags, marks the event key viewed and lets EventManager open the event mission scene.
	/// The flags are cleared inside the callbacks, not before the requests.
	/// </summary>
	public void EndMissionStory ()
	{
		if (!IsMissionStoryMode) {
			return;
		}
		if (!IsEventMissionStoryMode) {
			CUser cUser = new CUser ();
			cUser.getMainCharacter (this, (mainChara) => {
				IsMissionStoryMode = false;
				CHash.Add (KEY_MISSION_STORY + mainChara.id, 1);
				CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._StoryMission, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
			});
		} else {
			CEvent cEvent = new CEvent ();
			cEvent.GetEventMainCharacter (this , CachedMonoSingleton<EventManager>.instance.NowEntryEvent, (mainchara) => {
				IsMissionStoryMode = false;
				IsEventMissionStoryMode = false;
				CHash.Add ("ViewMissionStory_EVENT_" + mainchara.character_id, 1);
				CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventMission ();
			});
		}
	}
	#endregion

	#region プロローグ
	/// <summary>
	/// Starts a prologue episode. Unlike the other starts it uses save slot -1, keeps the BGM when
	/// stopBgm is false, and with PrologueDownload starts the resource check coroutine after the
	/// scene change has been requested.
	/// </summary>
	public void StartPrologue (int prologue_id, bool PrologueDownload, bool stopBgm = true)
	{
		m_Episode.getEpisodeToId (this, prologue_id, (CIMstEpisode mstEpisode) => {
			// このタイミングでグローバルメニューを消して pauseMenu シーンで復帰しないようにする
			CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIGrobalMenu, true);
			CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._Story, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
			if (stopBgm) {
				MonoSingleton<SoundManager>.instance.bgmStop (0.8f);
			}

			// Prologues keep their scenario name in slot -1, apart from the slot 0 that ordinary
			// stories use.
			ScenarioSaveData scenarioSaveData = new ScenarioSaveData ();
			scenarioSaveData.Load (-1);
			scenarioSaveData.ScenarioName = prologue_id.ToString ();
			scenarioSaveData.Save (-1);

			IsPrologueMode = true;
			if (PrologueDownload) {
				StartCoroutine(DownloadRes());
			}
		});
	}

	/// <summary>
	/// Waits 0.1 seconds and then until ChangeSceneManager is idle, so that getNowScene returns the
	/// scene just loaded. It then shows a one-step progress popup, forwards progress until the
	/// completion callback clears loop, and finally advances the count.
	/// </summary>
	private System.Collections.IEnumerator DownloadRes() {
		yield return new WaitForSeconds (0.1f);
		while (MonoSingleton<ChangeSceneManager>.instance.IsUse) {
			yield return 0;
		}

		uiInitPop = new ResUIClass();
		// With a maximum of 1, ChangeProgress(p) gives 1×0 + 1×p = p, so the bar follows the check
		// directly; AddCount at the end makes it 1×1 + 0 = 1.
		uiInitPop.SetMax(1);
		bool loop = true;
		MonoSingleton<ResourceManager>.instance.CheckAllResource(CachedMonoSingleton<SceneManager>.instance.getNowScene(), true, () => {
			uiInitPop.ChangeProgress(1);
			loop = false;
		}, (now, max, progress) => {
			uiInitPop.ChangeProgress(progress);
		});
		// Polls once per frame. The completion lambda shares loop with this method, so its false
		// is seen here.
		while (loop) {
			yield return 0;
		}

		loop = true;
		uiInitPop.AddCount();
	}

	/// <summary>
	/// Leaves prologue mode only once, cancels any download still started by DownloadRes, and
	/// advances the tutorial.
	/// </summary>
	public void EndPrologue ()
	{
		if (!IsPrologueMode) {
			return;
		}
		IsPrologueMode = false;
		MonoSingleton<ResourceManager>.instance.DownloadCancel();
		// Waits on the update loop for the first frame with no scene change in progress; Take(1)
		// makes the subscription fire a single time.
		Observable.EveryUpdate()
			.Where(_ => {
				return MonoSingleton<ChangeSceneManager>.instance.IsUse == false;
			})
			.Take(1)
			.Subscribe(_ => {
				MonoSingleton<TutorialManager>.instance.NextTutorial();
			});
	}
	#endregion

	/// <summary>
	/// Maps scenario info types to a mission type using the first match in a fixed priority: 4 or 5
	/// gives Avatar, 7 Talk, 8 Game, 9 Harlem, 11 EventGame, and anything else None. The priority
	/// matters: a list holding both 7 and 8 is Talk. For example, types {1, 2, 8} give Game.
	/// </summary>
	public eMissionType ChkMissionType (List<CIMstScenarioInfo> infos)
	{
		if (infos.Exists ((a) => {
			if (a.type == 4 || a.type == 4 || a.type == 5) {
				return true;
			} else {
				return false;
			}
		})) {
			return eMissionType.Avatar;
		} else if (infos.Exists ((a) => {
			if (a.type == 7) {
				return true;
			} else {
				return false;
			}
		})) {
			return eMissionType.Talk;
		} else if (infos.Exists ((a) => {
			if (a.type == 8) {
				return true;
			} else {
				return false;
			}
		})) {
			return eMissionType.Game;
		} else if (infos.Exists ((a) => {
			if (a.type == 9) {
				return true;
			} else {
				return false;
			}
		})) {
			return eMissionType.Harlem;
		} else if (infos.Exists ((a) => {
			if (a.type == 11) {
				return true;
			} else {
				return false;
			}
		})) {
			return eMissionType.EventGame;
		} else {
			return eMissionType.None;
		}
	}

	/// <summary>
	/// True when ChkMissionType finds any mission type other than None.
	/// </summary>
	bool IsMision (List<CIMstScenarioInfo> infos)
	{
		if (ChkMissionType (infos) != EpisodeManager.eMissionType.None) {
			return true;
		} else {
			return false;
		}
	}

	#region 次ストーリーモードで取得した情報の処理
	/// <summary>
	/// Loads the current episode and its scenario infos through two chained lookups. The normal
	/// path reads the main character's story_progress and passes the fixed argument 1. The event
	/// path reads the event main character and passes 12 and the current event id.
	/// </summary>
	public void GetScenarioData (Action<CIMstEpisode, List<CIMstScenarioInfo>> result, bool EventFlg = false)
	{
		if (!EventFlg) {
			CUser user = new CUser ();
			user.getMainCharacter (this, (mainChara) => {
				// A story_progress of 0 skips both lookups and reports (null, null), which
				// ChkMission and EventChkMission turn into None.
				if (mainChara.story_progress != 0) {
					m_Episode.getEpisode (this, mainChara.id, mainChara.story_progress, 1, (nowEpisode) => {
						m_Episode.getScenarioInfo (this, nowEpisode.scenario_info_id, (scenarioInfos) => {
							result.Invoke (nowEpisode, scenarioInfos);
						});
					});
				} else {
					result (null, null);
				}

			});
		} else {
			CEvent cEvent = new CEvent ();
			cEvent.GetEventMainCharacter (this , CachedMonoSingleton<EventManager>.instance.NowEntryEvent,(mainChara) => {
				if (mainChara.story_progress != 0) {
					
					cEvent.getEpisode (this, mainChara.character_id, mainChara.story_progress, 12, CachedMonoSingleton<EventManager>.instance.NowEntryEvent,(nowEpisode) => {
						m_Episode.getScenarioInfo (this, nowEpisode.scenario_info_id, (scenarioInfos) => {
							result.Invoke (nowEpisode, scenarioInfos);
						});
					});
				} else {
					result (null, null);
				}
			});
		}
	}

	/// <summary>
	/// Same chain for any character id, read from the local character info; unlike GetScenarioData,
	/// there is no check for story_progress 0.
	/// </summary>
	public void GetScenarioDataChara (int chara_id, Action<CIMstEpisode, List<CIMstScenarioInfo>> result)
	{
		CCharacter cCharacter = new CCharacter ();
		CIUserCharacter cIUserCharacter = cCharacter.getCharacterInfo (chara_id);
		m_Episode.getEpisode (this, cIUserCharacter.id, cIUserCharacter.story_progress, 1, (nowEpisode) => {
			m_Episode.getScenarioInfo (this, nowEpisode.scenario_info_id, (scenarioInfos) => {
				result.Invoke (nowEpisode, scenarioInfos);
			});
		});
	}

	// イベント用
	public void GetScenarioData (int ScenarioId, Action<CIMstEpisode, List<CIMstScenarioInfo>> result)
	{
		// Looks the episode up by its id directly instead of deriving it from character progress.
		m_Episode.getEpisodeToId (this, ScenarioId, (nowEpisode) => {
			m_Episode.getScenarioInfo (this, nowEpisode.scenario_info_id, (scenarioInfos) => {
				result.Invoke (nowEpisode, scenarioInfos);
			});
		});
	}

	/// <summary>
	/// 次へ進めるストーリーのIDを保存
	/// </summary>
	public void SaveProgress (int scenarioType, Action<CISaveStoryResultInfo> result)
	{
		// With no pending next-story info nothing is sent, and result is never called.
		if (m_NextStoryInfo == null) {
			return;
		}
		// The info is cleared right after the request is issued, so one story key is sent at most
		// once.
		m_Episode.saveProgress (this, m_NextStoryInfo.story_key, scenarioType, result);
		this.m_NextStoryInfo = null;
	}

	/// <summary>
	/// Decides whether the current story is gated by a mission. No data or no mission gives None,
	/// and Avatar and Harlem always give NotClear here; StartScenario checks avatar ownership
	/// itself. Game compares the type-8 info value with game_total_point: for a value of 500, a
	/// score of 480 gives NotClear and 500 gives Normal. Talk compares the type-7 value with the
	/// character's talk point.
	/// </summary>
	public void ChkMission (Action<eMissionClearType, CIMstEpisode, List<CIMstScenarioInfo>> result)
	{
		GetScenarioData ((nowEpisode, scenarioInfos) => {
			if (nowEpisode == null || scenarioInfos ==  null) {
				result.Invoke(eMissionClearType.None, null, null);
				return;
			}
			if (!IsMision (scenarioInfos)) {
				result.Invoke (eMissionClearType.None, nowEpisode, scenarioInfos);
			} else {
				eMissionType missionType = ChkMissionType (scenarioInfos);
				// ミッション確認
				if (missionType == eMissionType.Avatar || missionType == eMissionType.Harlem) {
					result.Invoke (eMissionClearType.NotClear, nowEpisode, scenarioInfos);
				} else if (missionType == eMissionType.Game) {
					CUser user = new CUser ();
					user.getMainCharacter (this, (mainChara) => {
						CIMstScenarioInfo g_point = scenarioInfos.Find ((a) => {
							if (a.type == 8) {
								return true;
							} else {
								return false;
							}
						});
						if (g_point.value <= mainChara.game_total_point) {
							result.Invoke (eMissionClearType.Normal, nowEpisode, scenarioInfos);
						} else {
							result.Invoke (eMissionClearType.NotClear, nowEpisode, scenarioInfos);
						}
					});
				} else if (missionType == eMissionType.Talk) {
					CUser user = new CUser ();
					user.getMainCharacter (this, (mainChara) => {
						CTalk cTalk = new CTalk ();
						// The main character id is passed as both the main and the target
						// character, and the row must match both; when no row is found the result
						// is NotClear.
						cTalk.GetCharacterTalkPoint (this, mainChara.id, mainChara.id, (pointData) => {
							CIUserTalkPoint nowPoint = pointData.Find ((a) => {
								return (a.character_id == mainChara.id && a.main_character_id == mainChara.id);
							});
							if (nowPoint != null) {
								CIMstScenarioInfo t_point = scenarioInfos.Find ((a) => {
									if (a.type == 7) {
										return true;
									} else {
										return false;
									}
								});
								if (t_point.value <= nowPoint.talk_point) {
									result.Invoke (eMissionClearType.Normal, nowEpisode, scenarioInfos);
								} else {
									result.Invoke (eMissionClearType.NotClear, nowEpisode, scenarioInfos);
								}
							} else {
								result.Invoke (eMissionClearType.NotClear, nowEpisode, scenarioInfos);
							}
						});
					});
				}
			}
		});
	}

	/// <summary>
	/// Event version that calls GetScenarioData in event mode. For EventGame, the type-11 info
	/// value selects the game_mission_event rows. The user's clear_count picks the row, capped at
	/// the highest clear_count present, and that row's mission_point is compared with
	/// game_total_point.
	/// </summary>
	public void EventChkMission (Action<eMissionClearType, CIMstEpisode, List<CIMstScenarioInfo>> result)
	{
		GetScenarioData ((nowEpisode, scenarioInfos) => {
			if (nowEpisode == null || scenarioInfos ==  null) {
				result.Invoke(eMissionClearType.None, null, null);
				return;
			}
			if (!IsMision (scenarioInfos)) {
				result.Invoke (eMissionClearType.None, nowEpisode, scenarioInfos);
			} else {
				eMissionType missionType = ChkMissionType (scenarioInfos);
				// ミッション確認
				if (missionType == eMissionType.Avatar || missionType == eMissionType.Harlem) {
					result.Invoke (eMissionClearType.NotClear, nowEpisode, scenarioInfos);
				} else if (missionType == eMissionType.EventGame) {
					CEvent cEvent = new CEvent ();
					cEvent.GetEventUser (this, CachedMonoSingleton<EventManager>.instance.NowEntryEvent, (mainChara) => {
						CIMstScenarioInfo g_point = scenarioInfos.Find ((a) => {
							if (a.type == 11) {
								return true;
							} else {
								return false;
							}
						});
						// The query is built from the info value; a null or empty result cannot be
						// evaluated and counts as NotClear.
						List<CIMstGameMissionEvent> missionEvent = DataControllerBase.GetMasterGameMissionEvent (this, "game_mission_event_id = " + g_point.value);
						if (missionEvent == null || missionEvent.Count == 0) {
							result.Invoke (eMissionClearType.NotClear, nowEpisode, scenarioInfos);
							return;
						}
						// Largest clear_count among the rows. For example, rows 0, 1 and 2 with a
						// user clear_count of 5 use the row for 2.
						int maxClearCount = 0;
						foreach(CIMstGameMissionEvent data in missionEvent) {
							if (data.clear_count > maxClearCount) {
								maxClearCount = data.clear_count;
							}
						}
						int nowClearCount = mainChara.clear_count;
						if (nowClearCount > maxClearCount)
							nowClearCount = maxClearCount;
						CIMstGameMissionEvent missionData = missionEvent.Find ((a) => {
							return a.clear_count == nowClearCount;
						});
						Debug.Log ("EventChkMission : " + missionData.mission_point + " <= " + mainChara.game_total_point);
						if (missionData.mission_point <= mainChara.game_total_point) {
							result.Invoke (eMissionClearType.Normal, nowEpisode, scenarioInfos);
						} else {
							result.Invoke (eMissionClearType.NotClear, nowEpisode, scenarioInfos);
						}
					});
				}
			}
		}, true);
	}
	#endregion

	/// <summary>
	/// Chooses the event branch in EndMissionStory; the mission story start methods set it when
	/// EventFlg is true.
	/// </summary>
	public bool IsEventMissionStoryMode;

	/// <summary>
	/// ストーリースタート
	/// </summary>
	bool isStartScenario = false;
	/// <summary>
	/// Main entry for advancing the main story. It rejects overlapping calls and calls made during
	/// a scene change, then reads the main character. Progress 0 goes straight to the ticket step;
	/// otherwise ChkMission decides between a mission, shop, clear or ending scene, or a side-story
	/// check followed by the ticket step. Every finishing path must reset isStartScenario, or later
	/// calls are ignored.
	/// </summary>
	public void StartScenario (bool missionClear = false, UICommonButton.ButtonAction buttonCancelAction = null, bool sideStoryCheck = true, bool stopBgm = true)
	{
		if (isStartScenario) {
			return;
		}
		if (CachedMonoSingleton<SceneManager>.instance.IsChange) {
			return;
		}
		// Set before any request, so a second tap while requests are pending returns at the first
		// check.
		isStartScenario = true;
		CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting ();

		// Final step shared by the routes. A failed ChkTicket hands over to TicketRecovery;
		// otherwise getNextProgress asks for the next story. nowEpisodeId is 0 when there is no
		// current episode.
		Action<int> ticketCheck = (nowEpisodeId) => {
			
			ChkTicket ((ticketResult) => {
				// Released as soon as the ticket result is known, before getNextProgress answers.
				isStartScenario = false;
				if(ticketResult == false) {
					CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
					TicketRecovery(buttonCancelAction, missionClear);
				} else {
					m_Episode.getNextProgress (this, (nextEpisode) => {
						CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
						
						// The answer is acted on only if it succeeded (result_code 0), names an
						// episode other than nowEpisodeId, and no scene change is running. Only
						// then is it stored for SaveProgress and the story scene opened.
						if (nextEpisode != null && nextEpisode.result_code == 0) {
							if (nowEpisodeId != nextEpisode.episode_id) {
								if (!CachedMonoSingleton<SceneManager>.instance.IsChange) {
									this.m_NextStoryInfo = nextEpisode;
									CachedMonoSingleton<SceneManager>.instance.AddChangeSceneParam ("LoadingBGRandom", null);
									// このタイミングでグローバルメニューを消して pauseMenu シーンで復帰しないようにする
									CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIGrobalMenu, true);
									CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._Story, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
									if (stopBgm) {
	                                    MonoSingleton<SoundManager>.instance.bgmStop(0.8f);
									}

									ScenarioSaveData scenarioSaveData = new ScenarioSaveData ();
									scenarioSaveData.Load (0);
									scenarioSaveData.ScenarioName = nextEpisode.episode_id.ToString ();
									scenarioSaveData.Save (0);
								}
							}
						}
					}, new NetworkTemplate.NonBasePopUp());
				}
			});
			
		};

		CUser cUser = new CUser ();
		cUser.getMainCharacter (this, (mainChara) => {
			// Any non-zero story_status stops here with no scene change; IsEnding reads the same
			// field.
			if (mainChara.story_status != 0) {
				isStartScenario = false;
				CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
				return;
			}
			if(mainChara.story_progress == 0) {
				ticketCheck.Invoke (0);
			} else {
				ChkMission ((missionResult, nowEpisode, scenarioInfos) => {
					eMissionType missionType = ChkMissionType (scenarioInfos);
					// With missionClear true this whole block is skipped and the flow goes on to
					// the ending or side-story step; the restarts below use this after a clear.
					if (!missionClear) {
						if (missionResult == eMissionClearType.NotClear) {
							if (missionType == eMissionType.Harlem) {
								isStartScenario = false;
								CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
								CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIGrobalMenu, true);
                                CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._StoryBuyHarlem, ChangeSceneManager.eChangeType.Fade);
							} else {
								// Avatar missions look up the shop entries named by the type-4 and
								// type-5 infos, then check whether that clothing is owned and
								// whether the user mission exists.
								if (missionType == eMissionType.Avatar) {
									CIMstScenarioInfo NormalInfo = scenarioInfos.Find((a) => {
										return (a.type == 4);
									});
									CIMstScenarioInfo Special = scenarioInfos.Find((a) => {
										return (a.type == 5);
									});
									CShop cShop = new CShop();
									List<CIMstShop> shopList = cShop.GetMasterShop(this, null);
									CIMstShop normalData = shopList.Find((a) => {
										return(a.shop_id == NormalInfo.value);
									});
									CIMstShop SpecialData = shopList.Find((a) => {
										return(a.shop_id == Special.value);
									});
									if ((CheckWearAvater(SpecialData.id) && CheckMissionAvater(SpecialData, mainChara.id)) || (CheckWearAvater(normalData.id) && CheckMissionAvater(normalData, mainChara.id))) {
										// If either item qualifies and the mission story is not
										// yet marked viewed, the selection type is saved to slot
										// 0: 5 when the special item is owned, otherwise 4. The
										// mission clear scene then opens.
										if (!CHash.isExistKey(KEY_MISSION_STORY + mainChara.id) || CHash.Get<int>(KEY_MISSION_STORY + mainChara.id) != 1 ) {
											isStartScenario = false;
											CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
											ScenarioSaveData scenarioSaveData = new ScenarioSaveData ();
											scenarioSaveData.Load (0);
											if (CheckWearAvater(SpecialData.id)) {
												scenarioSaveData.SelectType = 5;
											} else {
												scenarioSaveData.SelectType = 4;
											}
											scenarioSaveData.Save (0);
											CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIGrobalMenu, true);
											// Waits until no scene change is in progress before
											// requesting this one; Take(1) fires once.
											Observable.EveryUpdate()
												.Where(_ => {
													return CachedMonoSingleton<SceneManager>.instance.IsChange == false;
												})
												.Take(1)
												.Subscribe(_ => {
													CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._StoryMissionClear, ChangeSceneManager.eChangeType.Fade);
												});
											return;
										}
									}
									// The MISSION_CLEAR value chooses the screen: 0 opens the
									// mission event scene and any other value opens the story
									// mission scene.
									if(CHash.Get<int>("MISSION_CLEAR"+mainChara.id) == 0) {
										isStartScenario = false;
										CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
										CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIGrobalMenu, true);
										CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._StoryMissionEvent, ChangeSceneManager.eChangeType.Fade);
									} else {
										isStartScenario = false;
										CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
										CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIGrobalMenu, true);
										CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._StoryMission, ChangeSceneManager.eChangeType.Fade);
									}
								} else {
									if(CHash.Get<int>("MISSION_CLEAR"+mainChara.id) == 0) {
										isStartScenario = false;
										CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
										CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIGrobalMenu, true);
										CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._StoryMissionEvent, ChangeSceneManager.eChangeType.Fade);
									} else {
										isStartScenario = false;
										CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
										CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIGrobalMenu, true);
										CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._StoryMission, ChangeSceneManager.eChangeType.Fade);
									}

								}
							}
							return;
						} else if (missionResult != eMissionClearType.None) {
							// A cleared mission shows the clear scene when MISSION_CLEAR is 1.
							// Otherwise StartScenario is re-entered with missionClear true to skip
							// this block.
							if(CHash.Get<int>("MISSION_CLEAR"+mainChara.id) == 1) {
								isStartScenario = false;
								CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
								CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIGrobalMenu, true);
								CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._StoryMissionClear, ChangeSceneManager.eChangeType.Fade);
							} else {
								isStartScenario = false;
								CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
								StartScenario (true);
							}
							// MISSION_CLEAR is reset to 0 after either path has been started.
							CHash.Add ("MISSION_CLEAR"+mainChara.id, 0);

							return;
						}
					}
					// At the ending progress, a pending SetEndingFlag fetches the ending story and
					// replays it through StartAlbum, returning to My Page; without the flag the
					// story mission scene opens.
					if (mainChara.story_progress == (int)CEpisode.ScenarioType.Ending) {
						// エンディングのときのみエンディングフラグが立つ
						if (setEndingFlag) {
							// The flag is consumed before the request, so only one ending fetch
							// can start from it.
							setEndingFlag = false;
							m_Episode.getEndingStory(this, (nextEpisode) => {
								isStartScenario = false;
								CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
								if(nextEpisode != null && nextEpisode.episode_id != 0) {
									StartAlbum(nextEpisode.episode_id, SceneList.eScene._MyPage);
								} else {
									isStartScenario = false;
								}
							});
						} else {
							isStartScenario = false;
							CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._StoryMission, ChangeSceneManager.eChangeType.Fade);
						}
					} else {
						// Ordinary progress resets MISSION_CLEAR to 0 before the side-story step.
						CHash.Add ("MISSION_CLEAR"+mainChara.id, 0);
						// Collects talk details with a side episode for the current progress and
						// for the next one. Any side episode present now but missing next would be
						// lost by advancing, so each of them must already be in the user's KAREME
						// albums before the ticket step runs. For example, with current talks {10,
						// 11} and next talks {11}, talk 10's side episode must already be owned.
						if(sideStoryCheck) {
							List<CIMstTalkDetail> talkDetail = DataControllerBase.GetMasterTalkDetail(this, null);
							CTalk cTalk = new CTalk();
							cTalk.GetTalkIdFromEpisode(this, mainChara.id, mainChara.story_progress,(now_talkList) => {
								cTalk.GetTalkIdFromEpisode(this, mainChara.id, mainChara.story_progress+1, (next_talkList) => {

									var TalkIdList = new List<CIMstTalkDetail>();
									var NextTalkIdList = new List<CIMstTalkDetail>();
									foreach(var data in now_talkList) {
										CIMstTalkDetail TalkDetailData = talkDetail.Find(a => a.talk_id == data.talk_id);
										if(TalkDetailData != null) {
											if(TalkDetailData.side_episode_id != 0) {
												TalkIdList.Add(TalkDetailData);
											}
										}
									}

									foreach(var data in next_talkList) {
										CIMstTalkDetail TalkDetailData = talkDetail.Find(a => a.talk_id == data.talk_id);
										if(TalkDetailData != null) {
											if(TalkDetailData.side_episode_id != 0) {
												NextTalkIdList.Add(TalkDetailData);
											}
										}
									}

									var delList = new List<int>();
									foreach(var data in TalkIdList) {
										if (!NextTalkIdList.Exists (a => a.talk_id == data.talk_id)) {
											delList.Add (data.side_episode_id);
										}
									}
									if(delList.Count > 0) {
										List<CIMstEpisode> episodeList = DataControllerBase.GetMasterEpisode("type=" + (int)CEpisode.EpisodeType.TalkEpisode + " and character_id=" + mainChara.id);
										CAlbum cAlbum = new CAlbum ();
										cAlbum.getMainAlbums(this, mainChara.id, (int)CAlbum.AlbumType.KAREME, 0, (albums) => {
											var outputFlg = true;
											// A null album list, or any id not found in it, stops
											// the loop and leads to the warning popup.
											foreach(var episode in delList) {
												if(albums != null && albums.Exists(a => a.id == episode)) {
												} else {
													outputFlg = false;
													break;
												}
											}
											if(outputFlg) {
												ticketCheck(nowEpisode.id);
											} else {
												var popUp = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "カレ目線ストーリー確認", "ストーリーを進めると獲得できなくなってしまう未獲得のカレ目線ストーリーがあります。\n本当にストーリーを進めてよろしいですか？",null,() => {return true;},null);
												// Releases the start guard and opens the Talk menu,
												// preselecting the first page index from
												// GetSideStoryPage when there is one.
												popUp.addButton("Talkへ", AtlasTable._Common.ecommon.common_btn_m_blue, 200f, 0,() => {
													isStartScenario = false;
													CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
													List<int> sideStoryPage = GetSideStoryPage();
													if(sideStoryPage.Count > 0) {
														TalkGlobalValue.PAGE_ID = sideStoryPage[0];
													}
													CachedMonoSingleton<AppManager>.instance.menu_btn_talk();
													return true;
												});
												// Proceeds to the ticket step despite the warning.
												popUp.addButton("読まずにストーリーに進む", AtlasTable._Common.ecommon.common_btn_m_red, 200f, 0,() => {
													ticketCheck(nowEpisode.id);
													return true;
												});
											}
										});
									} else {
										ticketCheck(nowEpisode.id);
									}
								});
							});
						} else {
							// sideStoryCheck false goes straight to the ticket step;
							// TicketRecovery uses this when it restarts after a ticket has been
							// used.
							ticketCheck(nowEpisode.id);
						}
					}
				});
			}
		});
	}

	/// <summary>
	/// Returns indexes into the talk list for the main character's current progress.
	/// </summary>
	public List<int> GetSideStoryPage() {
		List<int> page_list = new List<int>();
		CTalk cTalk = new CTalk();
		CUser user = new CUser ();
		List<CIMstTalk> TalkList = new List<CIMstTalk>();
		CIUserCharacter chara_info = null;
		user.getMainCharacter(this, (info) => {
			chara_info = info;
		});
		cTalk.GetTalkIdFromEpisode(this, chara_info.id, chara_info.story_progress,(talkList) => {
			// Keeps talks whose range contains the progress: episode_from below it and episode_to
			// not below it. With progress 5, a talk from 3 to 5 is kept and a talk from 5 to 8 is
			// dropped.
			TalkList = talkList.FindAll(a => a.episode_from < chara_info.story_progress && !(a.episode_to < chara_info.story_progress));
			List<CIMstTalkDetail> mstTalkDetail = new List<CIMstTalkDetail>();
			for(int i = 0 ; i < TalkList.Count ; i++) {
				mstTalkDetail = DataControllerBase.GetMasterTalkDetail(this, "talk_id = " + TalkList[i].talk_id);
				mstTalkDetail = mstTalkDetail.FindAll(a => a.side_episode_id != 0);
				for(int j = 0 ; j < mstTalkDetail.Count ; j++) {
					// An index is added once for each side-story detail that GetSideStoryClear
					// reports true, so one index can appear more than once. The list holds
					// whatever the callbacks have added by the time the method returns.
					if(GetSideStoryClear(chara_info.id, mstTalkDetail[j].character_id, mstTalkDetail[j].side_episode_id, mstTalkDetail[j].side_episode_point)) {
						page_list.Add(i);
					}
				}
			}
		});
		return page_list;
	}

	/// <summary>
	/// Returns true when the side episode needs more talk points than the first point row holds; a
	/// requirement of zero or less always gives false. For example, 300 required against a
	/// talk_point of 250 gives true.
	/// </summary>
	private bool GetSideStoryClear(int main_id, int chara_id, int episode_id, int episode_point) {
		if(episode_point <= 0) {
			return false;
		}
		bool setFlag = false;
		CTalk cTalk = new CTalk ();
		cTalk.GetCharacterTalkPoint(this, main_id, chara_id, (data) => {
			// setFlag is raised only inside this callback, so true can be returned only if the
			// callback has run before GetCharacterTalkPoint returns.
			if(episode_point > data[0].talk_point) {
				setFlag = true;
			}
		});
		return setFlag;
	}

	/// <summary>
	/// Returns false when SideStoryCheckManager still lists the side episode as unmet, when the
	/// user has no album entry for it, or when its first entry has status 1. It returns true only
	/// for an existing entry with any other status.
	/// </summary>
	public bool CheckSideStory(int main_id, int side_spisode_id) {
		var returnBool = true;
		var SideStoryData = SideStoryCheckManager(main_id);
		SideStoryData = SideStoryData.FindAll(a => a.TalkDetail.side_episode_id == side_spisode_id);
		if (SideStoryData.Count > 0) {
			returnBool = false;
		} else {
			var cAlbum = new CAlbum ();
			var album_list = new List<CIUserAlbum>();
			cAlbum.getAllAlbums(this,(res) => {album_list = res;});
			album_list = album_list.FindAll(a => a.id == side_spisode_id);
			if(album_list.Count > 0) {
				if(album_list[0].status == 1) {
					returnBool = false;
				}
			} else {
				returnBool = false;
			}
		}
		return returnBool;
	}

	/// <summary>
	/// True only when the first album entry for episode_id has show_flag 0; no entry gives false.
	/// </summary>
	public bool GetAlbumShow(int episode_id) {
		var setFlag = false;
		var cAlbum = new CAlbum ();
		var album_list = new List<CIUserAlbum>();
		cAlbum.getAllAlbums(this,(res) => {album_list = res;});
		album_list = album_list.FindAll(a => a.id == episode_id);
		if (album_list.Count > 0 && album_list [0].show_flag == 0) {
			setFlag = true;
		}
		return setFlag;
	}

	/// <summary>
	/// イベントストーリースタート
	/// </summary>
	public void StartEventScenario (bool missionClear = false, UICommonButton.ButtonAction buttonCancelAction = null, bool sideStoryCheck = true)
	{
		// Same guards as StartScenario. Both methods share isStartScenario, so a main-story start
		// blocks an event start and the other way round.
		if (isStartScenario) {
			return;
		}
		if (CachedMonoSingleton<SceneManager>.instance.IsChange) {
			return;
		}
		// Read once and reused by every later request in this flow.
		int eventId = CachedMonoSingleton<EventManager>.instance.NowEntryEvent;

		isStartScenario = true;
		CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting ();

		CEvent cEvent = new CEvent ();

		// Unlike StartScenario, this step has no ticket check. It releases the guard, requests the
		// event's next progress directly, and also saves the story key and passes the event id to
		// the scene change.
		Action<int> ticketCheck = (nowEpisodeId) => {
			isStartScenario = false;
			cEvent.getNextProgress (this, eventId, (nextEpisode) => {
				CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();

				if (nextEpisode != null && nextEpisode.result_code == 0) {
					if (nowEpisodeId != nextEpisode.episode_id) {
						if (!CachedMonoSingleton<SceneManager>.instance.IsChange) {
							this.m_NextStoryInfo = nextEpisode;
							CachedMonoSingleton<SceneManager>.instance.AddChangeSceneParam ("LoadingBGRandom", null);
							// このタイミングでグローバルメニューを消して pauseMenu シーンで復帰しないようにする
							CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIGrobalMenu, true);
							CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._Story, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, eventId);

							MonoSingleton<SoundManager>.instance.bgmStop (0.8f);

							ScenarioSaveData scenarioSaveData = new ScenarioSaveData ();
							scenarioSaveData.Load (0);
							scenarioSaveData.ScenarioName = nextEpisode.episode_id.ToString ();
							scenarioSaveData.StoryKey = nextEpisode.story_key;
							scenarioSaveData.Save (0);
						}
					}
				}
			}, new NetworkTemplate.NonBasePopUp());
		};
		
		// The event main character is used instead of the user's main character, and story_status
		// is not checked.
		cEvent.GetEventMainCharacter(this , eventId,(mainChara) => {
			if(mainChara.story_progress == 0) {
				ticketCheck.Invoke (0);
			} else {
				EventChkMission ((missionResult, nowEpisode, scenarioInfos) => {
					eMissionType missionType = ChkMissionType (scenarioInfos);
					if (!missionClear) {
						if (missionResult == eMissionClearType.NotClear) {
							if (missionType == eMissionType.Harlem) {
								isStartScenario = false;
								CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
								CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIGrobalMenu, true);
								CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._StoryBuyHarlem, ChangeSceneManager.eChangeType.Fade);
							} else {
								if (missionType == eMissionType.Avatar) {
									CIMstScenarioInfo NormalInfo = scenarioInfos.Find((a) => {
										return (a.type == 4);
									});
									CIMstScenarioInfo Special = scenarioInfos.Find((a) => {
										return (a.type == 5);
									});
									CShop cShop = new CShop();
									List<CIMstShop> shopList = cShop.GetMasterShop(this, null);
									CIMstShop normalData = shopList.Find((a) => {
										return(a.shop_id == NormalInfo.value);
									});
									CIMstShop SpecialData = shopList.Find((a) => {
										return(a.shop_id == Special.value);
									});

									// Ownership is checked against the event's user mission. Both
									// flags are computed up front so that the viewed flag can
									// choose between restarting and opening the event mission
									// clear scene.
									var specialWearFlg = CheckWearAvater(SpecialData.id) && CheckEventMissionAvater(SpecialData, eventId, mainChara.character_id);
									var wearFlg = CheckWearAvater(normalData.id) && CheckEventMissionAvater(normalData, eventId, mainChara.character_id);
									var viewFlag = false;
									// A missing key leaves viewFlag false, meaning not yet viewed.
									if(CHash.isExistKey("ViewMissionStory_EVENT_" + mainChara.character_id)) {
										viewFlag = CHash.Get<int>("ViewMissionStory_EVENT_" + mainChara.character_id) == 1 ;
									}

									if(specialWearFlg || wearFlg) {
										if (viewFlag == true ) {
											isStartScenario = false;
											CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
											// Already viewed: restarting with missionClear true
											// skips this block.
											StartEventScenario(true, null);
										} else {
											isStartScenario = false;
											CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
											ScenarioSaveData scenarioSaveData = new ScenarioSaveData ();
											scenarioSaveData.Load (0);
											if (CheckWearAvater(SpecialData.id)) {
												scenarioSaveData.SelectType = 5;
											} else {
												scenarioSaveData.SelectType = 4;
											}
											scenarioSaveData.Save (0);
											CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIGrobalMenu, true);
											Observable.EveryUpdate()
												.Where(_ => {
												return CachedMonoSingleton<SceneManager>.instance.IsChange == false;
												})
												.Take(1)
												.Subscribe(_ => {
												CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventMissionClear ();
												});
										}
									}
									else if (CHash.Get<int> ("MISSION_CLEAR_EVENT_" + mainChara.character_id) == 0) {
										isStartScenario = false;
										CachedMonoSingleton<SceneAccessoryManager> .instance .HideConnecting ();
										CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIGrobalMenu, true);
										CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventMissionEvent ();
									} else {
										isStartScenario = false;
										CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
										CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIGrobalMenu, true);
										CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventMission ();
									}
								} else {
									if (CHash.Get<int> ("MISSION_CLEAR_EVENT_" + mainChara.character_id) == 0) {
										isStartScenario = false;
										CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
										CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIGrobalMenu, true);
										CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventMissionEvent ();
									} else {
										isStartScenario = false;
										CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
										CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIGrobalMenu, true);
										CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventMission ();
									}
								}
							}
							return;
						} else if (missionResult != eMissionClearType.None) {
							// Same clear handling as in StartScenario, using the
							// MISSION_CLEAR_EVENT_ key and EventManager scenes.
							if(CHash.Get<int>("MISSION_CLEAR_EVENT_"+mainChara.character_id) == 1) {
								isStartScenario = false;
								CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
								CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIGrobalMenu, true);
								CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventMissionClear ();
							} else {
								isStartScenario = false;
								CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
								StartEventScenario (true);
							}
							CHash.Add ("MISSION_CLEAR_EVENT_"+mainChara.character_id, 0);

							return;
						}
					}

					// At the event's last episode, a pending SetEndingFlag with a non-zero
					// selection fetches that ending, marks the episode cleared and replays it
					// through StartAlbum, returning to the event episode clear scene.
					if(CachedMonoSingleton<EventManager>.instance.CheckLastEpisode()) {
						if(setEndingFlag && SelectEventEnd != 0) {
							setEndingFlag = false;
							cEvent.getEndingStory(this, eventId, SelectEventEnd, (nextEpisode) => {
								if(nextEpisode != null ) {
									isStartScenario = false;
									CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
									if(nextEpisode.episode_id != 0) {
										CachedMonoSingleton<EventManager>.instance.EpisodeClear ();
										StartAlbum(nextEpisode.episode_id, SceneList.eScene._EventEpisodeClear, eventId);
									} else {
										isStartScenario = false;
									}
								} else {
									isStartScenario = false;
									CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
								}
							});
						} else {
							cEvent.GetEventUser (this, eventId, ((result) => {
								// Otherwise the user goes to ending selection. On a first clear,
								// the how-to guide is shown unless the EVENT_ED_GUIDE key exists.
								if(result.clear_count == 0) {
									if(CHash.isExistKey("EVENT_ED_GUIDE")) {
										isStartScenario = false;
										CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventSelectClear ();
									} else {
										isStartScenario = false;
										CachedMonoSingleton<EventManager>.instance.StartClearSelectHowTo (null);
									}
								}else {
									// On later clears, EventClearHowToPlayFlg skips the guide;
									// otherwise a popup asks, where OK skips and cancel shows the
									// guide.
									if(CachedMonoSingleton<EventManager>.instance.EventClearHowToPlayFlg) {
										isStartScenario = false;
										CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventSelectClear ();
									} else {
										UIPopupWindow.EventOpenTemplate (UIPopupWindow.Type.CANCEL_OK, "End分岐説明スキップ", "End分岐説明をスキップしますか？", true, null, ()=> {

											isStartScenario = false;
											CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventSelectClear();

											return true;
										}, ()=> {
											isStartScenario = false;
											CachedMonoSingleton<EventManager>.instance.StartClearSelectHowTo (null);

											return true;
										});
									
									}
								}
							}));
						}
					} else {
						// Ordinary event progress resets MISSION_CLEAR_EVENT_ for the character
						// and moves on to the next-progress step.
						CHash.Add ("MISSION_CLEAR_EVENT_"+mainChara.character_id, 0);
						ticketCheck.Invoke (nowEpisode.id);
					}
				});
			}
		});
	}

	#region 未読確認ポップアップ
	/// <summary>
	/// Reports whether the current story vitality, which DataCommon derives from the stored value
	/// and its update time, is above 0; this is the same test as the fallback in ChkTicket.
	/// </summary>
	public void CheckMyPageVoice (Action<bool> result)
	{
		CUser cUser = new CUser ();
		cUser.getUserProfile (this, (profile) => {
			var vitality = DataCommon.getStoryCurrentData(profile.story_vitality, profile.story_vitality_update);
			if (vitality <= 0)
			{
				result.Invoke(false);
			} else {
				result.Invoke(true);
			}
		});
	}
	#endregion

	#region チケットチェック
	/// <summary>
	/// ストーリーチケット
	/// </summary>
	/// <param name="result">Result.</param>
	public void ChkTicket (Action<bool> result){
		// A monthly-fee subscription passes without checking vitality; otherwise a vitality of 0
		// or less fails.
		MonoSingleton<PurchaseManager>.instance.CheckMonthlyFee(store_type.MONTHLY_FEE_TICKET, (CheckResult) => {
			if(CheckResult == true)
			{
				result(true);
			} else
			{
				Debug.Log("読み放題コースには入っていない");
				CUser cUser = new CUser ();
				cUser.getUserProfile (this, (profile) => {
					var vitality = DataCommon.getStoryCurrentData(profile.story_vitality, profile.story_vitality_update);
					if (vitality <= 0)
					{
						result.Invoke(false);
					} else {
						result.Invoke(true);
					}
				});
			}
		});
	}
	#endregion

	#region ストーリー回復
	/// <summary>
	/// Runs when ChkTicket fails. It asks AppManager for the review popup and adds free and paid
	/// tickets, so 2 free and 1 paid give 3. With none, a popup offers the ticket shop. Otherwise
	/// the item-use popup lets the user spend up to that count.
	/// </summary>
	void TicketRecovery (UICommonButton.ButtonAction buttonCancelAction = null, bool missionClear = false)
	{
		CItem cItem = new CItem ();
		CUser cUser = new CUser ();
		cUser.getUserProfile (this, (profile) => {
			cItem.getUserItems (this, (itemResult) => {
				CachedMonoSingleton<AppManager>.instance.CreateReviewPopup(CONFIG.REVIEW_POPUP_EPISODE_END_ENABLE);
				int ticketCount = profile.free_ticket + profile.paid_ticket;
				if(ticketCount <= 0) {
					UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NO_YES, "ストーリー", "ストーリーチケットがありません。\nショップへ行きますか？",null, new UICommonButton.ButtonAction ( ()=> {
						CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIGrobalMenu, true);
						CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._ShopStoryTicket, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
						return true;
					}),buttonCancelAction);
				} else {
					MonoSingleton<UseItemManager>.instance.OpenItemUsePopupSimple("ストーリー", "ストーリーチケットを\n使用しますか？",Constants.ITEM_EFECT_TYPE.RECOVER_STORY_VITALITY,ticketCount, 0, (useNum) => {
						// Item id 8 is sent with the vitality recovery effect. On success
						// StartScenario restarts with sideStoryCheck false, so the side-story
						// warning is not shown twice; on failure nothing more happens.
						cItem.useItem(this, 8, Constants.ITEM_EFECT_TYPE.RECOVER_STORY_VITALITY, useNum, profile.main_character_id, (useItemResult) => {
							if (useItemResult )
							{
								StartScenario(missionClear, buttonCancelAction, false);
							} 
						});
						return true;
					}, buttonCancelAction);
				}
			});
		});
	}
	#endregion
	#region Common
	/// <summary>
	/// Without a type-1 info the result is None. Otherwise the choice whose info value is larger is
	/// Good and the other is Normal.
	/// </summary>
	public StoryResultPopup.eChoiceType IsGoodChoice (int Choice, List<CIMstScenarioInfo> infos)
	{
		if (!infos.Exists ((a) => {
			return (a.type == 1);
		})) {
			return StoryResultPopup.eChoiceType.None;
		}
		CIMstScenarioInfo G1 = infos.Find ((a) => {
			return (a.type == 1);
		});
		CIMstScenarioInfo G2 = infos.Find ((a) => {
			return (a.type == 2);
		});
		// Ties favour choice 2. For example, values 30 and 20 make choice 1 Good; 20 and 20 make
		// choice 2 Good.
		if (G1.value > G2.value) {
			if (Choice == 1) {
				return StoryResultPopup.eChoiceType.Good;
			} else {
				return StoryResultPopup.eChoiceType.Normal;
			}
		} else {
			if (Choice == 2) {
				return StoryResultPopup.eChoiceType.Good;
			} else {
				return StoryResultPopup.eChoiceType.Normal;
			}
		}
	}

	/// <summary>
	/// Uses the choice number itself as the info type, so choice 2 returns the type-2 value; with
	/// no such info it returns 0.
	/// </summary>
	public int GetChoiceValue (int Choice, List<CIMstScenarioInfo> infos)
	{
		var Info = infos.Find ((a) => {
			return (a.type == Choice);
		});
		if (Info == null) {
			return 0;
		}
		return Info.value;
	}

	/// <summary>
	/// Pairs a side-story talk detail with its character, as collected by SideStoryCheckManager.
	/// </summary>
	public class SideStoryData {
		public int CharacterId{ get; set;}
		public CIMstTalkDetail TalkDetail{ get; set;}
	}

	/// <summary>
	/// Collects a main character's unmet side stories in three steps: the talks for its current
	/// progress, their details that carry a side episode, and then the private CheckSideStory
	/// filter. Each step hands its result through a callback into a local list, and the returned
	/// list holds what those callbacks have added by the time each call returns.
	/// </summary>
	public List<SideStoryData> SideStoryCheckManager(int MainCharacter) {
		var SideStoryIdList = new List<SideStoryData>();
		var cAlbum = new CAlbum ();
		var cTalk = new CTalk ();
		var cCharacter = new CCharacter ();
		var cEpisode = new CEpisode ();

		var resultList = new List<CIMstTalk>();
		GetTalkInfo (MainCharacter, cTalk, cCharacter, (result) => {
			resultList = result;
		});
		var TalkDetailList = new List<CIMstTalkDetail>();
		resultList.ForEach ((talk) => {
			GetTalkDetail(talk, (result) => {
				TalkDetailList.AddRange(result);
			});
		});
		TalkDetailList.ForEach ((talkDetail) => {
			CheckSideStory(talkDetail,cAlbum , cTalk,MainCharacter, (result) => {
				SideStoryIdList.AddRange(result);
			});
		});

		return SideStoryIdList;
	}

	/// <summary>
	/// When the character has no local info, Inforesult is never called and the caller's list stays
	/// empty.
	/// </summary>
	private void GetTalkInfo(int MainCharacter,CTalk cTalk, CCharacter cCharacter ,Action<List<CIMstTalk> >Inforesult) {
		CIUserCharacter cIUserCharacter = cCharacter.getCharacterInfo (MainCharacter);
		if (cIUserCharacter != null) {
			cTalk.GetTalkIdFromEpisode(this, MainCharacter, cIUserCharacter.story_progress, (result) => {
				Inforesult.Invoke(result);
			});
		}
	}
	
	/// <summary>
	/// The query itself keeps only details with a non-zero side_episode_id.
	/// </summary>
	private void GetTalkDetail(CIMstTalk talk ,Action<List<CIMstTalkDetail>> Detailresult) {
			string SQL = "talk_id = " + talk.talk_id + " and side_episode_id <> 0";
			var talkDetails = DataControllerBase.GetMasterTalkDetail (this, SQL);
			Detailresult.Invoke(talkDetails);
	}

	/// <summary>
	/// Checkresult is invoked after the nested requests have been issued, with whatever they have
	/// added to SideStoryList.
	/// </summary>
	private void CheckSideStory(CIMstTalkDetail TalkDetail , CAlbum cAlbum , CTalk cTalk ,int MainCharacter ,Action<List<SideStoryData>> Checkresult) {
		var SideStoryList = new List<SideStoryData>();
			cAlbum.CheckUserAlbum(this, (int)CAlbum.AlbumType.KAREME, TalkDetail.side_episode_id, (result2) => {
				cTalk.GetCharacterTalkPoint (this, MainCharacter, TalkDetail.character_id, (result3) => {
					if(result3 != null) {
					} else {
						return;
					}
					// A detail counts when the KAREME album check reports it not owned and the
					// first point row holds fewer points than side_episode_point; for example, 150
					// against 200 is added. A null point list adds nothing.
					if (!result2 && result3[0].talk_point <TalkDetail.side_episode_point ) {
						SideStoryData data = new SideStoryData();
						data.CharacterId = TalkDetail.character_id;
						data.TalkDetail = TalkDetail;
						SideStoryList.Add(data);
					}
				});
			});
		Checkresult.Invoke(SideStoryList);
	}
	#endregion

	/// <summary>
	/// Searches the user's clothing list, fetched for the Onepiece type with zero filters, for the
	/// id. result starts false and only the callback changes it.
	/// </summary>
	private bool CheckWearAvater (int id)
	{
		CCloset cCloset = new CCloset ();
		var result = false;
		cCloset.GetClothingList (this, (int)AvatarList.ClothingMealType.Onepiece, 0, 0, 0, delegate(List<CIUserClothing> clothings) {
			if(clothings.Exists((a) => {
				return (a.id == id);
			})) {
				result = true;
			} else {
				result = false;
			}
		});
		return result;
	}

	/// <summary>
	/// result starts true; only a callback that reports no user mission for this shop item makes it
	/// false.
	/// </summary>
	private bool CheckMissionAvater (CIMstShop detail, int charaId)
	{
		CUser cUser = new CUser();
		var result = true;
		cUser.GetUserMission(this, detail.shop_id, charaId, (missionItem) => {
			if(missionItem == null) {
				result = false;
			} else {
				result = true;
			}
		});
		return result;
	}
	/// <summary>
	/// Same test as CheckMissionAvater, scoped to one event.
	/// </summary>
	private bool CheckEventMissionAvater (CIMstShop detail,int event_id, int charaId)
	{
		CEvent cEvent = new CEvent();
		var result = true;
		cEvent.GetUserMission(this, detail.shop_id,event_id, charaId, (missionItem) => {
			if(missionItem == null) {
				result = false;
			} else {
				result = true;
			}
		});
		return result;
	}
	/// <summary>
	/// Armed by SetEndingFlag and consumed by StartScenario or StartEventScenario at the ending
	/// step.
	/// </summary>
	bool setEndingFlag = false;
	/// <summary>
	/// Ending selection sent with the event ending request; StartEventScenario uses the flag only
	/// when this is non-zero.
	/// </summary>
	int SelectEventEnd = 0;
	/// <summary>
	/// True when the character's story_status is non-zero, the same test that makes StartScenario
	/// stop. A charaId of 0 means the main character, whose id is filled in by the getMainCharacter
	/// callback before the local lookup.
	/// </summary>
	public bool IsEnding (int charaId = 0)
	{
		if (charaId == 0){
			CUser cUser = new CUser ();
			cUser.getMainCharacter (this, ((mainchara) => {
				charaId = mainchara.id;
			}));
		}
		CCharacter cCharacter = new CCharacter ();
		CIUserCharacter cIUserCharacter = cCharacter.getCharacterInfo (charaId);
		if(cIUserCharacter.story_status == 0) {
			return false;
		} else {
			return true;
		}
	}
	/// <summary>
	/// Arms the ending step and records the selection; 0 clears any earlier selection.
	/// </summary>
	public void SetEndingFlag(int SelectEventEnd = 0)
	{
		setEndingFlag = true;
		if(SelectEventEnd != 0) {
			this.SelectEventEnd = SelectEventEnd;
		} else {
			this.SelectEventEnd = 0;
		}
	}

	// イベントストーリーかどうか調べる
	public void IsEventEpisode(int episode_id, Action<bool> result) {
		// Any non-zero event_id on the episode marks it as part of an event.
		m_Episode.getEpisodeToId(this, episode_id, (episode) => {
			if(episode.event_id != 0) {
				result (true);
			} else {
				result (false);
			}
		});
	}

	// プロローグガイダンス開始かどうか調べる
	public void IsPrologueGuide(int episode_id, Action<bool> result) {
        m_Episode.getEpisodeToId(this, episode_id, (episode) => {
            if (episode.type == (int)CEpisode.EpisodeType.Prologue || episode.type == (int)CEpisode.EpisodeType.PrologueEvent ||
                episode.type == (int)CEpisode.EpisodeType.PrologueEvent2 || episode.type == (int)CEpisode.EpisodeType.EventTutorial) {
				result (true);
			} else {
				result (false);
			}
		});
	}
	/// <summary>
	/// Progress popup used by DownloadRes. Progress is split into maxCount equal steps and
	/// published through InitProgress. SetMax must run first, since with maxCount 0 the step 1f/0
	/// is infinite.
	/// </summary>
	private class ResUIClass : UINetworkPopup
	{
		protected int maxCount = 0;
		protected int nowCount = 0;
		
		public ReactiveProperty<float> InitProgress = new ReactiveProperty<float>(0);
		
		public override void OnNetworkConnectionStart()
		{
		}
		
		public override void OnNetworkConnectionEnd()
		{
		}
		
		/// <summary>
		/// Finished steps plus the fraction of the current one. For example, maxCount 4, nowCount 1
		/// and percent 0.5 give 0.25 + 0.125 = 0.375.
		/// </summary>
		public override void ChangeProgress(float percent)
		{
			var count = 1f/maxCount;
			InitProgress.Value = count * nowCount + count * percent;
		}
		
		public void SetMax(int maxCount) {
			this.maxCount = maxCount;
		}
		
		/// <summary>
		/// Marks one step finished and republishes progress at the start of the next step.
		/// </summary>
		public void AddCount() {
			nowCount ++;
			ChangeProgress(0);
		}
	}
}
