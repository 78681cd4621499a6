/*
 * Builds the in-story menu popup with three buttons: settings, text log, and a return or skip
 * button. Opening a settings, log or confirmation popup closes this menu, and each such popup's OK
 * or No action calls ReOpenMenu so the menu comes back. The third button's label in Start and its
 * click action follow the same branch order (script check, album mode, prologue mode, then the
 * prologue clear flag), so both chains must be changed together. Every click handler first returns
 * if the root window reports IsControl as false.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Core.Base;
using System.Collections.Generic;

public class StoryMenu : PopupContentBase
{
	public PopupContentBase StoryOption;
	public ScrollObject UIScrool;
	public LogMessage LogPrefab;
	public GameObject LogHRPrefab;
	private UIPopupWindow PopupRoot;

	/// <summary>
	/// Height reported to the popup; Start drops it to 70 when the return button is hidden in
	/// non-debug prologue mode.
	/// </summary>
	private float contentHeight = 160.0f;
	public override float ContentHeight
	{
		get { return contentHeight; }
	}

	void Start()
	{
		// The enclosing popup window is needed by every handler for the IsControl check and to
		// close the menu.
		PopupRoot = GetComponentInParent<UIPopupWindow>();

		transform.FindChild("Option").GetComponent<Button>().onClick.AddListener(() =>
		{
			if(PopupRoot.IsControl() == false)
				return;

			// 設定を開く
			var window = UIPopupWindow.Open("各種設定", StoryOption);
			UICommonButton.ButtonAction okAction = new UICommonButton.ButtonAction(ReOpenMenu);
			window.addOKButton(null, 0.0f, 0, okAction);

			// The menu closes once the settings window is open; that window's OK button brings the
			// menu back through ReOpenMenu.
			PopupRoot.Close();
		});
		transform.FindChild("Option/Text").GetComponent<Text>().text = "各種設定";

		transform.FindChild("Log").GetComponent<Button>().onClick.AddListener(() =>
		{
			if(PopupRoot.IsControl() == false)
				return;

			ShowLog();
			PopupRoot.Close();
		});
		transform.FindChild("Log/Text").GetComponent<Text>().text = "テキストログを見る";

		transform.FindChild("MyPage").GetComponent<Button>().onClick.AddListener(() =>
		{
			if(PopupRoot.IsControl() == false)
				return;

			// Script check mode takes priority over album and prologue modes; on Yes it loads the
			// script check scene with the ALLDestory change type.
			if(Utiles.ScriptCheck)
			{
				UIPopupWindow.OpenTemplate(
					UIPopupWindow.Type.NO_YES,
					"ストーリーメニュー",
					"戻りますか？",
					null,
					()=>
					{
						CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._ScriptCheck, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
						return true;
					},
					ReOpenMenu
				);
			}
			else if(MonoSingleton<EpisodeManager>.instance.IsAlbumMode)
			{
				UIPopupWindow.OpenTemplate(
					UIPopupWindow.Type.NO_YES,
					"ストーリーメニュー",
					"戻りますか？",
					null,
					()=>
					{
						MonoSingleton<EpisodeManager>.instance.EndAlubum(false);
						return true;
					},
					ReOpenMenu
					);
			}
			else if(MonoSingleton<EpisodeManager>.instance.IsPrologueMode)
			{
				// In prologue mode Yes jumps straight to the story result scene.
				UIPopupWindow.OpenTemplate(
					UIPopupWindow.Type.NO_YES,
					"ストーリーメニュー",
					"スキップしますか？",
					null,
					()=>
					{
						// 結果発表だが話をスキップしたら、結果発表スキップとなるので注意
						CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._StoryResult, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
						return true;
					},
					ReOpenMenu
					);
			}
			// PrologueClearFlagでスキップするタイプのストーリーです
			else if (CHash.isExistKey (chash_key.PROLOGUE_CLEAR_FLAG)) 
			{
				// 最後のシナリオの場合
				if (CHash.Get<int> (chash_key.PROLOGUE_CLEAR_FLAG) == 5) 
				{
					if (Utiles.debug) 
					{
						UIPopupWindow.OpenTemplate(
							UIPopupWindow.Type.NO_YES,
							"ストーリーメニュー",
							"スキップしますか？",
							null,
							()=>
							{
								// 結果発表だが話をスキップしたら、結果発表スキップとなるので注意
								CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._StoryResult, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
								return true;
							},
							ReOpenMenu
						);
					}
				}
				else
				{
					// ScenarioName must hold a numeric episode id; Convert.ToInt32 throws a
					// FormatException on non-numeric text.
					var EpisodeId = System.Convert.ToInt32(CachedMonoSingleton<ScenarioManager>.instance.scenarioOption.ScenarioName);
					// Both checks report through callbacks, and the confirmation dialog is opened
					// from the innermost one.
					MonoSingleton<EpisodeManager>.instance.IsPrologueGuide (EpisodeId, (bool isPrologue) => {
						MonoSingleton<EpisodeManager>.instance.IsEventEpisode (EpisodeId, (bool isEvent) => {
														
							string title = "ストーリーメニュー";
							// Non-event episodes keep this default prompt and return to the my
							// page scene on Yes.
							string info = "マイページに戻りますか？";
							int mEventType = 0;
							if (isEvent == true)
							{
								CEpisode _Episode = new CEpisode();
								_Episode.getEpisodeToId(this, EpisodeId, (CIMstEpisode episode) =>
								                        {
									CEvent _Event = new CEvent ();
									_Event.GetEventType (this, episode.event_id, (CIMstEvent type) => {
										mEventType = type.type;
									});
								});
								
								// Event types other than episode and letter keep the default
								// prompt; for both, a prologue guide points back to the event top.
								switch ((event_type)mEventType)
								{
								case event_type.EVENT_EPISODE:
									if(isPrologue == true)
									{
										info = "イベントトップに戻りますか？";
									}
									else
									{
										info = "イベントマイページに戻りますか？";
									}
									break;
								case event_type.EVENT_LETTER:
									if(isPrologue == true)
									{
										info = "イベントトップに戻りますか？";
									}
									else
									{
										info = "イベントに戻りますか？";
									}
									break;
								}
							}

							UIPopupWindow.OpenTemplate(
								UIPopupWindow.Type.NO_YES,
								title,
								info,
								null,
								()=>
								{
									// Yes routes by event type: event episodes go to the event top
									// or event my page, letters go back to the last event id, and
									// other event types use the app's my page button action.
									if(isEvent == true)
									{
										switch ((event_type)mEventType)
										{
										case event_type.EVENT_EPISODE:
											if(isPrologue == true)
											{
												CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventTop();
											}
											else
											{
												CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventMyPage();
											}
											break;
										case event_type.EVENT_LETTER:
											CachedMonoSingleton<EventManagerTypeB>.instance.BackToEventScene(CachedMonoSingleton<SceneManager>.instance.LastEventId);
											break;
										default:
											CachedMonoSingleton<AppManager>.instance.menu_btn_mypage();
											break;
										}
									}
									else
									{
										CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MyPage, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
									}
									return true;
								},
								ReOpenMenu);
						});
					});
				}
			}
			
			// Closes the menu on every click that passes the IsControl check, whichever branch was
			// taken.
			PopupRoot.Close();
		});

		// Sets the third button's label; script check and album mode both show a plain back label.
		if(Utiles.ScriptCheck)
		{
			transform.FindChild("MyPage/Text").GetComponent<Text>().text = "戻る";
		}
		else if(MonoSingleton<EpisodeManager>.instance.IsAlbumMode)
		{
			transform.FindChild("MyPage/Text").GetComponent<Text>().text = "戻る";
		}
		else if(MonoSingleton<EpisodeManager>.instance.IsPrologueMode)
		{
			if(Utiles.debug)
			{
				transform.FindChild("MyPage/Text").GetComponent<Text>().text = "スキップ";
			}
			else
			{
				// Outside debug the prologue hides the button and shrinks the menu height to fit
				// the two remaining buttons.
				transform.FindChild("MyPage").gameObject.SetActive(false);
				contentHeight = 70.0f;
			}
		}
		// PrologueClearFlagでスキップするタイプのストーリーです
		else if (CHash.isExistKey (chash_key.PROLOGUE_CLEAR_FLAG)) 
		{
			if (CHash.Get<int> (chash_key.PROLOGUE_CLEAR_FLAG) == 5) 
			{
				if(Utiles.debug)
				{
					transform.FindChild("MyPage/Text").GetComponent<Text>().text = "スキップ";
				}
				else
				{
					transform.FindChild("MyPage").gameObject.SetActive(false);
				}
			}
			else
			{
				bool isEvent = false;
				bool isPrologue = false;
				// Same episode lookup as the click handler; the callbacks write into these locals,
				// which the label choice below then reads.
				int EpisodeId = System.Convert.ToInt32(CachedMonoSingleton<ScenarioManager>.instance.scenarioOption.ScenarioName);
				MonoSingleton<EpisodeManager>.instance.IsPrologueGuide (EpisodeId, (bool result) => {isPrologue = result;});
				MonoSingleton<EpisodeManager>.instance.IsEventEpisode (EpisodeId, (bool result) => {isEvent = result;});
				if(isEvent)
				{
					CEpisode _Episode = new CEpisode();
					int mEventType = 0;
					_Episode.getEpisodeToId(this, EpisodeId, (CIMstEpisode episode) => {
						CEvent _Event = new CEvent ();
						_Event.GetEventType (this, episode.event_id, (CIMstEvent type) => {
							mEventType = type.type;
						});
					});
					
					switch ((event_type)mEventType)
					{
					case event_type.EVENT_EPISODE:
						if(isPrologue == true)
						{
							transform.FindChild("MyPage/Text").GetComponent<Text>().text = "トップに戻る";
						}
						else
						{
							transform.FindChild("MyPage/Text").GetComponent<Text>().text = "マイペに戻る";
						}
						break;
					case event_type.EVENT_LETTER:
						if(isPrologue == true)
						{
							transform.FindChild("MyPage/Text").GetComponent<Text>().text = "トップに戻る";
						}
						else
						{
							transform.FindChild("MyPage/Text").GetComponent<Text>().text = "イベントに戻る";
						}
						break;
					}
				}
				else
				{
					transform.FindChild("MyPage/Text").GetComponent<Text>().text = "マイペに戻る";
				}
			}
		}
	}

	/// <summary>
	/// Shared OK and No action of every child popup; asks ScenarioManager to open the story menu
	/// again.
	/// </summary>
	private bool ReOpenMenu()
	{
		CachedMonoSingleton<ScenarioManager>.instance.OpenStoryMenu();
		return true;
	}

	/// <summary>
	/// Fills a scroll view with one LogMessage per log entry, adding a separator line between
	/// entries but not after the last; e.g. three entries give three messages and two lines.
	/// </summary>
	private void ShowLog()
	{
		var window = UIPopupWindow.Open("ログ", UIScrool);
		UICommonButton.ButtonAction okAction = new UICommonButton.ButtonAction(ReOpenMenu);
		window.addOKButton(null, 0.0f, 0, okAction);

		ScrollObject scrollObject = (ScrollObject)window.GetContent();

		List<ScenarioLogData> log = CachedMonoSingleton<ScenarioManager>.instance.GetScenarioLog();
		for (int i = 0; i < log.Count; i++)
		{
			ScenarioLogData logData = log[i];
			var text = Instantiate(LogPrefab) as LogMessage;
			text.Name.text = logData.name;
			text.Message.text = logData.message;
			UIPopupWindow.SetTextColor(text.Name);
			UIPopupWindow.SetTextColor(text.Message);
			scrollObject.AddObject(text.gameObject);
			// Each added object is set to unit scale after joining the scroll content.
			text.transform.localScale = Vector3.one;

			if (i != log.Count - 1)
			{
				var line = Instantiate(LogHRPrefab) as GameObject;
				scrollObject.AddObject(line);
				line.transform.localScale = Vector3.one;
			}
		}
	}
}
