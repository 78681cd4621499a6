/*
 * Manages one type-26 event at a time: picks the in-period entry from the master event table,
 * keeps its record and id, and reads its option bits into menu and opening flags. Scene changes
 * into the event's opening, story, and special-item scenes all pass a period check first, and the
 * opening's "seen" state is stored in CHash. Popups are instantiated from the event's common asset
 * bundle and tracked in PopupList. Each popup flips open and closed about the Y axis in
 * coroutines, and its buttons stay disabled until the open animation ends. AccessToMain is the
 * shared exit path: it closes popups, remembers the scene being left, runs the caller's scene
 * change, and then unloads the bundle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Base;
using Core.Scene;
using Core.Sound;
using Drasavio;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Singleton that holds the current event state and the popup stack for the event scenes, so it
/// outlives the scene changes it starts.
/// </summary>
public class EventManagerTypeB : CachedMonoSingleton<EventManagerTypeB>
{
	public enum PopupType
	{
		Story,
		Letter
	}

	// NotEnoughStone の背景index (ジュエル不足)
	public enum PriceType { JULE = 0 }

	// GetMasterShopSetReward の SendIndex (0: 全件)
	public enum SetRewardSortType { PARAM2_ASC = 0 }

	// GetUserShopCondition の Status (1: 1回限り)
	public enum ShopConditionType { ONCE = 1 }

	/// <summary>
	/// Tracking record for one open popup; OpenAnimation and CloseAnimation update it, and
	/// CloseAnimation removes it from PopupList once the close finishes.
	/// </summary>
	public class EventPopupClass
	{
		/// <summary>
		/// Count of PopupList at the moment this record was added; it is used only in the close
		/// log.
		/// </summary>
		public int PopupIndex;

		public PopupContentBase EventPopupContent;

		/// <summary>
		/// Null when SetMask skipped the mask because two or more popups were already tracked.
		/// </summary>
		public Image Mask;

		public Action OpenAction;

		public Action CloseAction;

		public Vector3 ObjectPosition;

		/// <summary>
		/// Open progress from 0 (edge-on, rotated 90°) to 1 (facing the camera); the animations
		/// clamp it to this range.
		/// </summary>
		public float OpenRate;

		/// <summary>
		/// True while an open or close coroutine owns this popup; a second animation started during
		/// that time exits at once.
		/// </summary>
		public bool MovingFlg;
	}

	public class TextList
	{
		public string text_id { get; set; }

		public string text { get; set; }
	}

	/// <summary>
	/// Text ids used with GetEventTextData for the "Common" scene; OpenCommonPopup reads ids 1 and
	/// 2 for its default button labels.
	/// </summary>
	private enum TextId
	{
		OK = 1,
		Cancel,
		Close,
		NotEnoughStone
	}

	public bool EventFlg { get; private set; }

	[SerializeField]
	public bool CommonAssetBundleLoadFlg { get; private set; }

	/// <summary>
	/// Id of the event chosen by CheckEvent; 0 means no event has been entered, and scene changes
	/// pass it along as their parameter.
	/// </summary>
	[SerializeField]
	public int NowEntryEvent { get; private set; }

	public bool EventMenuFlg { get; private set; }

	public bool EventOPFlg { get; private set; }

	public bool EpisodeEventTypeBFlg { get; private set; }

	private CIMstEvent EventData = new CIMstEvent();

	/// <summary>
	/// Popups opened through OpenTemplate and not yet fully closed.
	/// </summary>
	private List<EventPopupClass> PopupList = new List<EventPopupClass>();

	private Vector3 DefaultPos = Vector3.zero;

	/// <summary>
	/// Per-user stand resource loaded in OnInitialize; GetEventTextData reads its scene_text list.
	/// </summary>
	private EventUserStandResource.EventUserStandResourceData standData;

	public bool LastManagerFlg;

	private EventMenuPopup MenuPop;

	private EventCommonPopup CommonPop;

	/// <summary>
	/// CHash key for the opening state, built as EVENT_PROLOGE plus the event id (for example
	/// "EVENT_PROLOGE_12" for event 12).
	/// </summary>
	private string EventPrologeKey;

	/// <summary>
	/// Name of the scene that AccessToMain left; BackToEventScene returns to it and then clears it.
	/// </summary>
	private string LastEventScene;

	/// <summary>
	/// Callback saved when an episode starts and run by EpisodeEndAction after the episode
	/// finishes.
	/// </summary>
	private Action EndAction;

	private const string TextType = "Common";

	public UIEventGrobalMenu EventMenu;

	public UIEventHeader EventHedaer;

	private const float OPEN_SEC = 0.3f;
	/// <summary>
	/// Target alpha for the mask cross-fade in SetMask.
	/// </summary>
	private const float MAX_ALPHA = 1.5f;
	private const string EVENT_PROLOGE = "EVENT_PROLOGE_";
	private const string EVENT_OP_ID = "EVENT_OP_ID";
	private const string LAST_SCENE_IS_EVENT = "LAST_SCENE_IS_EVENT";

	public Sprite PopupImage;

	protected override void OnInitialize()
	{
		CommonAssetBundleLoadFlg = false;
		EventMenuFlg = false;
		EventOPFlg = false;
		// standData must be loaded before GetEventTextData runs, because that method dereferences
		// it without a null check.
		standData = EventUserStandResource.GetUserStandData();
	}

	public void Init()
	{
	}

	/// <summary>
	/// Returns true only when an in-period type-26 event with this id exists. On success it sets
	/// NowEntryEvent, EventData, the prologue key, and the option flags. An id of 0 returns false
	/// without touching any state.
	/// </summary>
	public bool CheckEvent(int EventId = 0)
	{
		if (EventId == 0)
		{
			return false;
		}
		List<CIMstEvent> masterEvent = DataControllerBase.GetMasterEvent(this, "type = " + 26 + " and id = " + EventId);
		// In each failure branch NowEntryEvent and EventData keep their previous values; only the
		// CHash entry under the current EventPrologeKey is deleted.
		if (masterEvent == null)
		{
			EventHashDelete();
			return false;
		}
		if (masterEvent.Count == 0)
		{
			EventHashDelete();
			return false;
		}
		CIMstEvent EventList = null;
		int MaxId = 0;
		// Keeps the in-period row with the largest id; rows whose dates fail CheckDate are
		// skipped, so an all-expired result leaves EventList null.
		masterEvent.ForEach(delegate(CIMstEvent obj)
		{
			if (Mathematics.CheckDate(obj.date_from, obj.date_to) && obj.id > MaxId)
			{
				MaxId = obj.id;
				EventList = obj;
			}
		});
		if (EventList == null)
		{
			EventHashDelete();
			return false;
		}
		NowEntryEvent = EventList.id;
		SetEventData(EventList);
		// The key is rebuilt for the new event so that NowState and ChangeSceneToEventOP read and
		// write that event's own entry.
		EventPrologeKey = EVENT_PROLOGE + NowEntryEvent;
		CheckEventOption();
		return true;
	}

	/// <summary>
	/// Only ever sets the two flags to true; OnInitialize is the only place in this class that
	/// resets them, so flags from an earlier event stay set.
	/// </summary>
	public void CheckEventOption()
	{
		CEvent cEvent = new CEvent();
		if (cEvent.CheckEventOption(EVENT_OPTION_TYPEB.ORIGINAL_MENU, GetEventData().option))
		{
			EventMenuFlg = true;
		}
		if (cEvent.CheckEventOption(EVENT_OPTION_TYPEB.PLAY_OP, GetEventData().option))
		{
			EventOPFlg = true;
		}
		Debug.Log("EventMenuFlg : " + EventMenuFlg);
		Debug.Log("EventOPFlg : " + EventOPFlg);
	}

	private void EventHashDelete()
	{
		CHash.Del(EventPrologeKey);
	}

	public void SetEventData(CIMstEvent EventData)
	{
		this.EventData = EventData;
	}

	/// <summary>
	/// Returns the value stored under the prologue key, or 0 when no value is stored.
	/// ChangeSceneToEventOP stores 1, so a nonzero result means the opening has already been
	/// started.
	/// </summary>
	public int NowState()
	{
		int result = 0;
		if (CHash.isExistKey(EventPrologeKey))
		{
			result = CHash.Get<int>(EventPrologeKey);
		}
		return result;
	}

	public CIMstEvent GetEventData()
	{
		return EventData;
	}

	/// <summary>
	/// Coroutine that loads the common popup and the menu popup from the
	/// "&lt;resource_name&gt;EventCommon" bundle and parents them to this object. Events without
	/// the original menu option load nothing but are still marked as loaded, so callers can wait on
	/// CommonAssetBundleLoadFlg in either case.
	/// </summary>
	public IEnumerator LoadAssetBundleCommon()
	{
		if (!EventMenuFlg)
		{
			CommonAssetBundleLoadFlg = true;
			yield break;
		}
		if (CommonAssetBundleLoadFlg)
		{
			yield break;
		}
		string ResouceId = GetEventData().resource_name;
		// Waits one frame before the first load request.
		yield return null;
		if (CommonPop == null)
		{
			CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab(ResouceId + "EventCommon", "EventCommonPopup", delegate(GameObject common)
			{
				CommonPop = common.GetComponent<EventCommonPopup>();
				CommonPop.transform.SetParent(base.transform);
			});
		}
		if (MenuPop == null)
		{
			CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab(ResouceId + "EventCommon", "EventMenuPopupPrefab", delegate(GameObject menu)
			{
				MenuPop = menu.GetComponent<EventMenuPopup>();
				MenuPop.transform.SetParent(base.transform);
			});
		}
		// The load callbacks set the two fields; this loop polls each frame until both are set and
		// only then marks the bundle as loaded.
		while (CommonPop == null || MenuPop == null)
		{
			yield return null;
		}
		CommonAssetBundleLoadFlg = true;
	}

	/// <summary>
	/// Waits until any running scene change has finished, then destroys both popup instances and
	/// unloads the bundle whose name is built the same way as in LoadAssetBundleCommon.
	/// </summary>
	public IEnumerator DestroyCommonAssetBundle()
	{
		while (CachedMonoSingleton<SceneManager>.instance.IsChange)
		{
			yield return null;
		}
		if (CommonPop != null)
		{
			Object.Destroy(CommonPop.gameObject);
		}
		if (MenuPop != null)
		{
			Object.Destroy(MenuPop.gameObject);
		}
		string ResouceId = GetEventData().resource_name;
		CachedMonoSingleton<LoadAssetBundle>.instance.UnloadAssetBundle(ResouceId + "EventCommon", true);
		CommonAssetBundleLoadFlg = false;
	}

	/// <summary>
	/// Looks up the episode for this event and episode type. A result of 0 means none exists, and
	/// EndAction is run at once through AccessToMain. If AlbumSetFlg is true, the episode starts as
	/// a guide that returns to _EventStoryMain. Otherwise the story scene starts with the episode
	/// id saved as the scenario name in save slot 0, and the episode-active flag is set.
	/// </summary>
	public void StartEpisodeFromType(int EventId, int EpisodeType, bool AlbumSetFlg, Action EndAction)
	{
		CEvent cEvent = new CEvent();
		cEvent.GetEventEpisodeId(this, EventId, EpisodeType, delegate(int result)
		{
			if (result != 0)
			{
				int EventEpisodeId = result;
				if (AlbumSetFlg)
				{
					AccessToMain(delegate
					{
						this.EndAction = EndAction;
						MonoSingleton<UseGuidManager>.instance.StartGuidFromId(EventEpisodeId, SceneList.eScene._EventStoryMain, EventId);
					});
				}
				else
				{
					AccessToMain(delegate
					{
						CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Story, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, EventId);
						ScenarioSaveData scenarioSaveData = new ScenarioSaveData();
						scenarioSaveData.Load(0);
						scenarioSaveData.ScenarioName = EventEpisodeId.ToString();
						scenarioSaveData.Save(0);
						EpisodeEventTypeBFlg = true;
						this.EndAction = EndAction;
					});
				}
			}
			else
			{
				AccessToMain(delegate
				{
					EndAction();
				});
			}
		});
	}

	/// <summary>
	/// Same as the non-album branch of StartEpisodeFromType, but for an episode id the caller
	/// already knows; the current event id is passed to the scene change.
	/// </summary>
	public void StartEpisodeFromId(int EpisodeId, Action EndAction)
	{
		AccessToMain(delegate
		{
			CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Story, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);
			ScenarioSaveData scenarioSaveData = new ScenarioSaveData();
			scenarioSaveData.Load(0);
			scenarioSaveData.ScenarioName = EpisodeId.ToString();
			scenarioSaveData.Save(0);
			EpisodeEventTypeBFlg = true;
			this.EndAction = EndAction;
		});
	}

	/// <summary>
	/// Called when an episode ends. It returns false when this manager has no event or the event
	/// differs, so the caller handles the end itself. For the current event it returns true; when
	/// the period has expired, CheckEventPeriod's popup and navigation replace the saved EndAction.
	/// </summary>
	public bool EpisodeEndAction(int EventId)
	{
		if (NowEntryEvent == 0)
		{
			return false;
		}
		if (EventId == NowEntryEvent)
		{
			if (!CheckEventPeriod())
			{
				return true;
			}
			EpisodeEventTypeBFlg = false;
			EndAction();
			return true;
		}
		return false;
	}

	/// <summary>
	/// True when the CHash value under LAST_SCENE_IS_EVENT equals the current event id.
	/// </summary>
	public bool IsLastSceneEvent()
	{
		Debug.Log("CHash.Get<int> (LAST_SCENE_IS_EVENT) : " + CHash.Get<int>("LAST_SCENE_IS_EVENT"));
		if (CHash.isExistKey("LAST_SCENE_IS_EVENT"))
		{
			int LastEventId = CHash.Get<int>("LAST_SCENE_IS_EVENT");
			if (LastEventId == NowEntryEvent)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Marks the opening as started (prologue state 1) and stores the event's resource name under
	/// EVENT_OP_ID before switching to the opening scene. This is the only scene change here that
	/// passes false as the fourth argument.
	/// </summary>
	public void ChangeSceneToEventOP()
	{
		if (!CheckEventPeriod())
		{
			return;
		}
		CHash.Add(EventPrologeKey, 1);
		CHash.Add("EVENT_OP_ID", GetEventData().resource_name);
		EventPopupAllDestroy();
		CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._EventOPTypeB, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, false, NowEntryEvent);
	}

	public void ChangeSceneToEventStoryTop()
	{
		if (!CheckEventPeriod())
		{
			return;
		}
		EventPopupAllDestroy();
		CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._EventStoryTop, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);
	}

	public void ChangeSceneToEventStoryMain()
	{
		if (!CheckEventPeriod())
		{
			return;
		}
		EventPopupAllDestroy();
		CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._EventStoryMain, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);
	}

	public void ChangeSceneToEventBuySpecialItem()
	{
		if (!CheckEventPeriod())
		{
			return;
		}
		EventPopupAllDestroy();
		CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._EventBuySpecialItem, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, NowEntryEvent);
	}

	/// <summary>
	/// Returns true while the current event is inside its date range. If it is not, the method
	/// shows an OK popup with the event name and then runs Act, or goes to My Page through
	/// AccessToMain when Act is null. If no master row exists at all, it goes straight to My Page
	/// with no popup.
	/// </summary>
	public bool CheckEventPeriod(Action Act = null)
	{
		bool result = false;
		List<CIMstEvent> masterEvent = DataControllerBase.GetMasterEvent(this, "id = " + NowEntryEvent);
		if (masterEvent.Count > 0 && Mathematics.CheckDate(masterEvent[0].date_from, masterEvent[0].date_to))
		{
			result = true;
		}
		if (!result)
		{
			if (masterEvent.Count > 0)
			{
				UIPopupWindow uIPopupWindow = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, masterEvent[0].name, "イベントの開催期間が過ぎています", null, delegate
				{
					if (Act == null)
					{
						AccessToMain(delegate
						{
							CachedMonoSingleton<AppManager>.instance.menu_btn_mypage();
						});
					}
					else
					{
						Act();
					}
					return true;
				});
				uIPopupWindow.SettingAnchor(TextAnchor.MiddleCenter);
			}
			else
			{
				AccessToMain(delegate
				{
					CachedMonoSingleton<AppManager>.instance.menu_btn_mypage();
				});
			}
		}
		return result;
	}

	/// <summary>
	/// Opens the event menu popup with the given background index and wires its letter, story, and
	/// My Page buttons. If the menu prefab was never loaded, the normal global menu is loaded
	/// instead, and OpenAction and CloseAction each run once right away.
	/// </summary>
	public void EventHeaderMenu(int Index = 0, Action OpenAction = null, Action CloseAction = null)
	{
		if (MenuPop == null)
		{
			CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIGrobalMenu, UIPartsManager.GrobalType.Normal, null);
			if (OpenAction != null)
			{
				OpenAction();
			}
			if (CloseAction != null)
			{
				CloseAction();
			}
			return;
		}
		MenuPop.SetPopupBG(Index);
		EventMenuPopup eventMenuPopup = (EventMenuPopup)OpenTemplate(MenuPop, Vector3.zero, OpenAction, CloseAction);
		eventMenuPopup.BtnLetter.onClick.AddListener(delegate
		{
			ChangeSceneToEventBuySpecialItem();
		});
		eventMenuPopup.BtnStory.onClick.AddListener(delegate
		{
			ChangeSceneToEventStoryMain();
		});
		eventMenuPopup.BtnMypage.onClick.AddListener(delegate
		{
			AccessToMain(delegate
			{
				CachedMonoSingleton<AppManager>.instance.menu_btn_mypage();
			});
		});
	}

	/// <summary>
	/// Shows the "not enough jewels" prompt; OK jumps to the jewel shop and first hands
	/// ShopReturnParam to the shop scene when one is given. Events without the original menu get a
	/// standard CANCEL_OK window. Execution then continues, and the event-styled popup opens only
	/// when CommonPop is loaded and accepts the background index; otherwise the method returns
	/// null.
	/// </summary>
	public EventCommonPopup NotEnoughStone(int Index = 0, Action OpenAction = null, Action CloseAction = null, object ShopReturnParam = null)
	{
		if (!EventMenuFlg)
		{
			UIPopupWindow uIPopupWindow = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "ジュエル不足", "ジュエルが不足しています。\nショップでジュエルを購入しますか？", null, delegate
			{
				AccessToMain(delegate
				{
					if (ShopReturnParam != null)
					{
						ShopJewelScene.SetShopReturnParam(ShopReturnParam);
					}
					CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._ShopJewel, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
				});
				return true;
			});
			uIPopupWindow.OnOpenAction += delegate
			{
				if (OpenAction != null)
				{
					OpenAction();
				}
			};
			uIPopupWindow.OnCloseAction += delegate(object obj)
			{
				if (CloseAction != null)
				{
					CloseAction();
				}
			};
		}
		if (CommonPop == null)
		{
			return null;
		}
		if (!CommonPop.SetPopupBG(Index))
		{
			return null;
		}
		CommonPop.SetMessage("ジュエルが不足しています。\nショップでジュエルを購入しますか？");
		EventCommonPopup eventCommonPopup = (EventCommonPopup)OpenTemplate(CommonPop, Vector3.zero, OpenAction, CloseAction);
		// The first argument is the cancel handler (null here) and the second is the OK handler,
		// matching the order used in OpenCommonPopup.
		eventCommonPopup.SetBtnAction(null, delegate
		{
			AccessToMain(delegate
			{
				if (ShopReturnParam != null)
				{
					ShopJewelScene.SetShopReturnParam(ShopReturnParam);
				}
				CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._ShopJewel, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
			});
		}, "キャンセル", "OK");
		return eventCommonPopup;
	}

	/// <summary>
	/// Opens the shared event popup with a message. It returns null when the popup prefab is
	/// missing or the background index is rejected. When labels are omitted, they come from the
	/// event's "Common" text ids 1 and 2. OpenAction is passed to OpenTemplate as the open callback
	/// and is also used as the OK handler, while cancel runs CloseAction.
	/// </summary>
	public EventCommonPopup OpenCommonPopup(int Index, string Message, Action OpenAction, Action CloseAction = null, Vector3 PopupPos = default(Vector3), string OkBtnName = null, string CancelBtnName = null)
	{
		if (CommonPop == null)
		{
			return null;
		}
		if (!CommonPop.SetPopupBG(Index))
		{
			return null;
		}
		CommonPop.SetMessage(Message);
		EventCommonPopup eventCommonPopup = (EventCommonPopup)OpenTemplate(CommonPop, PopupPos, OpenAction, CloseAction);
		if (OkBtnName == null)
		{
			OkBtnName = GetEventTextData(NowEntryEvent, "Common", 1)[0].text;
		}
		if (CancelBtnName == null)
		{
			CancelBtnName = GetEventTextData(NowEntryEvent, "Common", 2)[0].text;
		}
		eventCommonPopup.SetBtnAction(delegate
		{
			if (CloseAction != null)
			{
				CloseAction();
			}
		}, delegate
		{
			OpenAction();
		}, CancelBtnName, OkBtnName);
		return eventCommonPopup;
	}

	/// <summary>
	/// Returns the stand texts for this event id and scene name, with "&lt;br&gt;" turned into
	/// newlines. TextId 0 returns every text for the scene; any other value keeps only that id. Ids
	/// are compared as strings, so event 5 with text 2 matches event_id "5" and text_id "2".
	/// </summary>
	public List<TextList> GetEventTextData(int EventId, string SceneName, int TextId = 0)
	{
		List<TextList> ReturnData = new List<TextList>();
		List<EventUserStandResource.EventUserStandResourceData.SceneText> SceneTextList = new List<EventUserStandResource.EventUserStandResourceData.SceneText>();
		SceneTextList = standData.scene_text.FindAll((EventUserStandResource.EventUserStandResourceData.SceneText text) => text.event_id == EventId.ToString() && text.scene_name == SceneName);
		if (TextId != 0)
		{
			SceneTextList = SceneTextList.FindAll((EventUserStandResource.EventUserStandResourceData.SceneText text) => text.text_id == TextId.ToString());
		}
		SceneTextList.ForEach(delegate(EventUserStandResource.EventUserStandResourceData.SceneText obj)
		{
			TextList textList = new TextList();
			textList.text_id = obj.text_id;
			textList.text = obj.text.Replace("<br>", "\n");
			ReturnData.Add(textList);
		});
		return ReturnData;
	}

	/// <summary>
	/// Instantiates a popup from the given prefab, adds a mask while fewer than two popups are
	/// tracked, records it in PopupList, and starts the open animation. The content must be an
	/// EventPopupUI, because the casts below require it.
	/// </summary>
	public PopupContentBase OpenTemplate(PopupContentBase content, Vector3 PopupPos = default(Vector3), Action OpenActionn = null, Action CloseAction = null)
	{
		Image mask = SetMask();
		PopupContentBase ReturnContent = SetContent(content);
		EventPopupClass eventPopupClass = new EventPopupClass();
		eventPopupClass.EventPopupContent = ReturnContent;
		eventPopupClass.Mask = mask;
		eventPopupClass.OpenAction = OpenActionn;
		// Adds AllButtonActive to the caller's open action, so the buttons, which SetCloseAction
		// disables, become clickable only once the open animation completes.
		eventPopupClass.OpenAction = (Action)Delegate.Combine(eventPopupClass.OpenAction, (Action)delegate
		{
			AllButtonActive((EventPopupUI)ReturnContent);
		});
		eventPopupClass.CloseAction = CloseAction;
		eventPopupClass.ObjectPosition = PopupPos;
		// Taken before the Add, so the first popup gets index 0.
		eventPopupClass.PopupIndex = PopupList.Count;
		eventPopupClass.OpenRate = 0f;
		PopupList.Add(eventPopupClass);
		Debug.Log("count : " + PopupList.Count);
		SetCloseAction((EventPopupUI)ReturnContent, eventPopupClass);
		StartCoroutine(OpenAnimation(eventPopupClass));
		return ReturnContent;
	}

	/// <summary>
	/// Creates a full-screen mask under the system UI layer. It starts fully transparent and fades
	/// up to MAX_ALPHA over OPEN_SEC. With two or more popups already tracked it creates nothing
	/// and returns null.
	/// </summary>
	private Image SetMask()
	{
		if (PopupList.Count > 1)
		{
			return null;
		}
		GameObject MaskObj = (GameObject)Object.Instantiate(CachedMonoSingleton<UIManager>.instance.prefab.UIMask);
		RectTransform MaskRect = MaskObj.GetComponent<RectTransform>();
		MaskRect.SetParent(CachedMonoSingleton<AppManager>.instance.UI.System);
		MaskRect.localScale = Vector3.one;
		MaskRect.sizeDelta = new Vector2(0f, 0f);
		MaskRect.anchoredPosition3D = Vector3.zero;
		Image MaskImage = MaskObj.GetComponent<Image>();
		MaskImage.CrossFadeAlpha(0f, 0f, false);
		MaskImage.CrossFadeAlpha(MAX_ALPHA, OPEN_SEC, false);
		return MaskImage;
	}

	/// <summary>
	/// Instantiates the prefab under the system UI layer with worldPositionStays false, resets its
	/// scale, and activates it.
	/// </summary>
	public PopupContentBase SetContent(PopupContentBase prefab)
	{
		PopupContentBase popupContentBase = (PopupContentBase)Object.Instantiate(prefab);
		popupContentBase.transform.SetParent(CachedMonoSingleton<AppManager>.instance.UI.System, false);
		popupContentBase.transform.GetComponent<RectTransform>().localScale = Vector3.one;
		popupContentBase.gameObject.SetActive(true);
		return popupContentBase;
	}

	/// <summary>
	/// Rotates the popup from 90° to 0° about Y over OPEN_SEC. Example: a frame delta of 0.1 s adds
	/// 0.1/0.3 ≈ 0.333, giving 90 × 0.667 ≈ 60°. The frame that reaches 1 clamps the rate, runs
	/// OpenAction, and sets the final 0° rotation.
	/// </summary>
	private IEnumerator OpenAnimation(EventPopupClass popup)
	{
		if (popup.MovingFlg)
		{
			yield break;
		}
		popup.MovingFlg = true;
		popup.EventPopupContent.GetComponent<RectTransform>().anchoredPosition3D = popup.ObjectPosition;
		while (popup.OpenRate < 1f)
		{
			popup.OpenRate += Time.deltaTime / OPEN_SEC;
			if (popup.OpenRate >= 1f)
			{
				popup.OpenRate = 1f;
				if (popup.OpenAction != null)
				{
					popup.OpenAction();
				}
				popup.EventPopupContent.GetComponent<RectTransform>().localRotation = Quaternion.AngleAxis(90f * (1f - popup.OpenRate), new Vector3(0f, 1f, 0f));
				popup.MovingFlg = false;
				yield break;
			}
			popup.EventPopupContent.GetComponent<RectTransform>().localRotation = Quaternion.AngleAxis(90f * (1f - popup.OpenRate), new Vector3(0f, 1f, 0f));
			yield return null;
		}
	}

	/// <summary>
	/// Adds a close handler to every close and OK button, then disables them all until the open
	/// animation finishes. Each handler plays its sound effect, disables the buttons so repeated
	/// clicks do nothing, and starts the close animation. PopupCloseAction gives other code the
	/// same close path without the sound.
	/// </summary>
	public void SetCloseAction(EventPopupUI PopupUI, EventPopupClass EventPopup)
	{
		Button[] closeBtnList = PopupUI.CloseBtnList;
		for (int i = 0; i < closeBtnList.Length; i++)
		{
			Debug.Log("CloseBtn : " + closeBtnList[i].name);
			Debug.Log("CloseBtn : " + closeBtnList[i].transform.parent);
			closeBtnList[i].onClick.AddListener(delegate
			{
				MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_CANCEL);
				ButtonEnable(PopupUI);
				StartCoroutine(CloseAnimation(EventPopup));
			});
			closeBtnList[i].enabled = false;
		}
		Button[] oKBtnList = PopupUI.OKBtnList;
		for (int i = 0; i < oKBtnList.Length; i++)
		{
			oKBtnList[i].onClick.AddListener(delegate
			{
				MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_OK);
				ButtonEnable(PopupUI);
				StartCoroutine(CloseAnimation(EventPopup));
			});
			oKBtnList[i].enabled = false;
		}
		PopupUI.PopupCloseAction = delegate
		{
			ButtonEnable(PopupUI);
			StartCoroutine(CloseAnimation(EventPopup));
		};
	}

	private void AllButtonActive(EventPopupUI PopupUI)
	{
		Button[] closeBtnList = PopupUI.CloseBtnList;
		foreach (Button obj in closeBtnList)
		{
			obj.enabled = true;
		}
		Button[] oKBtnList = PopupUI.OKBtnList;
		foreach (Button obj2 in oKBtnList)
		{
			obj2.enabled = true;
		}
	}

	/// <summary>
	/// Despite its name, this disables every close and OK button on the popup.
	/// </summary>
	private void ButtonEnable(EventPopupUI PopupUI)
	{
		Button[] closeBtnList = PopupUI.CloseBtnList;
		foreach (Button obj in closeBtnList)
		{
			obj.enabled = false;
		}
		Button[] oKBtnList = PopupUI.OKBtnList;
		foreach (Button obj2 in oKBtnList)
		{
			obj2.enabled = false;
		}
	}

	/// <summary>
	/// Reverses the open rotation over OPEN_SEC while the mask fades out. The frame that reaches 0
	/// runs CloseAction, destroys the mask and content, and removes the record from PopupList. A
	/// close requested while the popup is still opening or already closing is dropped by the
	/// MovingFlg check.
	/// </summary>
	private IEnumerator CloseAnimation(EventPopupClass popup)
	{
		if (popup.MovingFlg)
		{
			yield break;
		}
		popup.MovingFlg = true;
		Debug.Log("close : " + popup.PopupIndex);
		if (popup.Mask != null)
		{
			popup.Mask.CrossFadeAlpha(0f, OPEN_SEC, true);
		}
		while (popup.OpenRate > 0f)
		{
			popup.OpenRate -= Time.deltaTime / OPEN_SEC;
			if (popup.OpenRate <= 0f)
			{
				popup.OpenRate = 0f;
				if (popup.CloseAction != null)
				{
					popup.CloseAction();
				}
				if (popup.Mask != null)
				{
					Object.Destroy(popup.Mask.gameObject);
				}
				Object.DestroyImmediate(popup.EventPopupContent.gameObject);
				PopupList.Remove(popup);
				popup.MovingFlg = false;
				yield break;
			}
			popup.EventPopupContent.GetComponent<RectTransform>().localRotation = Quaternion.AngleAxis(90f * (1f - popup.OpenRate), new Vector3(0f, 1f, 0f));
			yield return null;
		}
	}

	/// <summary>
	/// Starts the close animation for every tracked popup; each record is removed only when its own
	/// animation ends.
	/// </summary>
	public void EventPopupAllDestroy()
	{
		PopupList.ForEach(delegate(EventPopupClass obj)
		{
			StartCoroutine(CloseAnimation(obj));
		});
	}

	/// <summary>
	/// Returns true when the album entry for this event's episode of the given type has status 0.
	/// EventId 0 means the current event. Both lookups report through callbacks, so the result only
	/// reflects callbacks that ran before each following line.
	/// </summary>
	public bool CheckPrologRead(episode_type EpisodeType, int EventId = 0)
	{
		if (EventId == 0)
		{
			EventId = NowEntryEvent;
		}
		int EventPrologueEpisodeId = 0;
		CEvent cEvent = new CEvent();
		cEvent.GetEventEpisodeId(this, EventId, (int)EpisodeType, delegate(int result)
		{
			EventPrologueEpisodeId = result;
		});
		bool ReadFlg = false;
		if (EventPrologueEpisodeId == 0)
		{
			return ReadFlg;
		}
		cEvent.GetAlbumData(this, EventPrologueEpisodeId, 4, delegate(CIUserAlbum result)
		{
			if (result != null && result.status == 0)
			{
				ReadFlg = true;
			}
		});
		return ReadFlg;
	}

	/// <summary>
	/// Entry point into an event. It selects the event, stops after the period check (which runs
	/// Act or goes to My Page), then plays the opening if it is unseen and enabled. Otherwise event
	/// type 27 opens the special-item shop and every other type opens story main.
	/// </summary>
	public void AccessToEvent(int EventId = 0, int EventTypeId = 0, Action Act = null)
	{
		LastEventScene = null;
		CheckEvent(EventId);
		if (!CheckEventPeriod(Act))
		{
			return;
		}
		if (NowState() == 0 && EventOPFlg)
		{
			ChangeSceneToEventOP();
		}
		else
		{
			switch (EventTypeId)
			{
			case 27:
				ChangeSceneToEventBuySpecialItem();
				break;
			case 28:
				ChangeSceneToEventStoryMain();
				break;
			default:
				ChangeSceneToEventStoryMain();
				break;
			}
		}
	}

	/// <summary>
	/// Leaves the event area. The current scene name is recorded before ChangeSceneAct runs, so it
	/// names the event scene being left, and the bundle unload waits for the scene change to
	/// finish.
	/// </summary>
	public void AccessToMain(Action ChangeSceneAct)
	{
		LastManagerFlg = true;
		EventPopupAllDestroy();
		LastEventScene = CachedMonoSingleton<SceneManager>.instance.getNowScene().name;
		ChangeSceneAct();
		StartCoroutine(DestroyCommonAssetBundle());
	}

	/// <summary>
	/// Returns true whenever EventId is the current event, even when the expired-period popup
	/// handles navigation instead; false lets the caller handle the return itself.
	/// </summary>
	public bool BackToEventScene(int EventId)
	{
		if (NowEntryEvent == EventId)
		{
			if (!CheckEventPeriod())
			{
				return true;
			}
			CachedMonoSingleton<SceneManager>.instance.ChangeScene(LastEventScene, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, EventId);
			LastEventScene = null;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Runs at startup for the first in-period event with the opening option. It plays the opening
	/// if unseen, or resumes story main when the opening was seen and the last scene was this
	/// event. It returns true only when it started a scene change.
	/// </summary>
	public bool CheckAutoEventStart()
	{
		if (CheckEvent(CheckEventOptionOP()))
		{
			if (NowState() == 0)
			{
				if (EventOPFlg)
				{
					ChangeSceneToEventOP();
					return true;
				}
				Debug.Log("false");
				return false;
			}
			if (IsLastSceneEvent())
			{
				ChangeSceneToEventStoryMain();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the id of the first in-period type-26 row, in query order, with the PLAY_OP bit, or
	/// 0 when none matches.
	/// </summary>
	private int CheckEventOptionOP()
	{
		int ReturnEventId = 0;
		CEvent cEvent = new CEvent();
		List<CIMstEvent> masterEvent = DataControllerBase.GetMasterEvent(this, "type = " + 26 + " and option <> 0");
		masterEvent.ForEach(delegate(CIMstEvent obj)
		{
			Debug.Log("CheckEventOptionOP EventId = " + obj.id);
			if (ReturnEventId == 0 && cEvent.CheckEventOption(EVENT_OPTION_TYPEB.PLAY_OP, obj.option) && Mathematics.CheckDate(obj.date_from, obj.date_to))
			{
				ReturnEventId = obj.id;
			}
		});
		return ReturnEventId;
	}

	/// <summary>
	/// Same search as CheckEventOptionOP, but matches either of the global-menu options.
	/// </summary>
	public int CheckEventOptionMoveGrobalMenu()
	{
		int ReturnEventId = 0;
		CEvent cEvent = new CEvent();
		List<CIMstEvent> masterEvent = DataControllerBase.GetMasterEvent(this, "type = " + 26 + " and option <> 0");
		masterEvent.ForEach(delegate(CIMstEvent obj)
		{
			Debug.Log("CheckEventOptionOP EventId = " + obj.id);
			if (ReturnEventId == 0 && Mathematics.CheckDate(obj.date_from, obj.date_to) && (cEvent.CheckEventOption(EVENT_OPTION_TYPEB.MOVE_FROM_GROBAL_MENU_STORY, obj.option) || cEvent.CheckEventOption(EVENT_OPTION_TYPEB.MOVE_FROM_GROBAL_MENU_LETTER, obj.option)))
			{
				ReturnEventId = obj.id;
			}
		});
		return ReturnEventId;
	}

	/// <summary>
	/// Reports which global-menu option an in-period event has; the story option wins when both are
	/// set, and NONE covers a missing row, an expired row, or neither bit.
	/// </summary>
	public EVENT_OPTION_TYPEB CheckEventOptionTypeB(int EventId)
	{
		EVENT_OPTION_TYPEB result = EVENT_OPTION_TYPEB.NONE;
		CEvent cEvent = new CEvent();
		List<CIMstEvent> masterEvent = DataControllerBase.GetMasterEvent(this, "id = " + EventId);
		if (masterEvent == null)
		{
			return result;
		}
		if (masterEvent.Count == 0)
		{
			return result;
		}
		CIMstEvent CIMstEvent = masterEvent[0];
		if (Mathematics.CheckDate(CIMstEvent.date_from, CIMstEvent.date_to))
		{
			if (cEvent.CheckEventOption(EVENT_OPTION_TYPEB.MOVE_FROM_GROBAL_MENU_STORY, CIMstEvent.option))
			{
				result = EVENT_OPTION_TYPEB.MOVE_FROM_GROBAL_MENU_STORY;
			}
			else if (cEvent.CheckEventOption(EVENT_OPTION_TYPEB.MOVE_FROM_GROBAL_MENU_LETTER, CIMstEvent.option))
			{
				result = EVENT_OPTION_TYPEB.MOVE_FROM_GROBAL_MENU_LETTER;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns false only when the next scene is the special-item scene, compared by its path
	/// without the "Scene/" prefix.
	/// </summary>
	public bool LastEventSceneCancel(string NextScene)
	{
		string BuySpecialItemScene = SceneList.GetScenePath(SceneList.eScene._EventBuySpecialItem).Replace("Scene/", string.Empty);
		if (NextScene == BuySpecialItemScene)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Instantiates the event's global menu under the scene UI layer with position, scale, and size
	/// reset; returns null when no menu prefab is assigned.
	/// </summary>
	public UIPartsBase OpenGrobalMenu()
	{
		if (EventMenu == null)
		{
			return null;
		}
		GameObject MenuObj = Object.Instantiate(EventMenu.gameObject) as GameObject;
		UIPartsBase MenuParts = MenuObj.GetComponent<UIPartsBase>();
		DebugCommon.ASSERT(MenuParts != null, "UIPartsBase not attach script.");
		MenuParts.cachedRectTransform.SetParent(CachedMonoSingleton<AppManager>.instance.UI.Scene);
		MenuParts.cachedRectTransform.localPosition = Vector3.zero;
		MenuParts.cachedRectTransform.localScale = Vector3.one;
		MenuParts.cachedRectTransform.sizeDelta = Vector2.zero;
		MenuParts.cachedRectTransform.anchoredPosition = Vector2.zero;
		MenuParts.gameObject.SetActive(true);
		return MenuParts;
	}

	/// <summary>
	/// Same as OpenGrobalMenu, but for the event header prefab.
	/// </summary>
	public UIPartsBase CreateEventHeader()
	{
		if (EventHedaer == null)
		{
			return null;
		}
		GameObject HeaderObj = Object.Instantiate(EventHedaer.gameObject) as GameObject;
		UIPartsBase HeaderParts = HeaderObj.GetComponent<UIPartsBase>();
		DebugCommon.ASSERT(HeaderParts != null, "UIPartsBase not attach script.");
		HeaderParts.cachedRectTransform.SetParent(CachedMonoSingleton<AppManager>.instance.UI.Scene);
		HeaderParts.cachedRectTransform.localPosition = Vector3.zero;
		HeaderParts.cachedRectTransform.localScale = Vector3.one;
		HeaderParts.cachedRectTransform.sizeDelta = Vector2.zero;
		HeaderParts.cachedRectTransform.anchoredPosition = Vector2.zero;
		HeaderParts.gameObject.SetActive(true);
		return HeaderParts;
	}

	/// <summary>
	/// Registers PopupImage with the shared popup window prefab, keyed by the current event id.
	/// </summary>
	public void SetPopupImage()
	{
		UIPopupWindow popupWindow = CachedMonoSingleton<UIManager>.instance.prefab.PopupWindow;
		popupWindow.AddPopupImage(NowEntryEvent, PopupImage);
	}
}
