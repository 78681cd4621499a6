/*
 * Builds the event reward screen: three tab pages showing early-clear, route-clear and ranking
 * rewards, with each reward drawn into an avatar panel that has a thumbnail, a name and a sense
 * value or count. Start picks the opening tab from the previous scene, fetches the user's clothing
 * and the event rewards into fields, fills the three pages from those fields, and then sets which
 * tab is visible. Update follows the horizontal scroll of the happy-end list and moves the active
 * page dot. Tab switches, try-on previews and popups run through MainAction, which holds one busy
 * flag until ActionOk clears it, so each such action must end by calling ActionOk or later actions
 * are ignored.
 */
using System;
using Core.Base;
using Core.Scene;
using Core.Sound;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;


public class EventSpecialFavorManager : EventSceneManagerBase
{
	/// <summary>
	/// Indexes into m_TextList: each value picks the label written into one UI text, and NUM is the
	/// number of labels.
	/// </summary>
	public enum TEXT_ID
	{
		EARLY_BOTH = 0,
		EARLY_ALL,
		CHAPTER,
		HAPPY_END,
		HAPPY_NORMAL_END,
		TOTAL_COOD,
		TOTAL_SCORE,

		RANKING_TOP,
		RANKING_ALL,
		RANKING_PRIZE1,
		RANKING_PRIZE2,
		RANKING_PRIZE3,
		TRY_ON,
		SENSE,
		COUNT,
		TRY_ON_RESULT,

		NUM
	}
	/// <summary>
	/// _button and _page_object are indexed by TAB_STATE, so each needs one entry per tab in QUICK,
	/// EPISODE, RANKING order; page 1 must also contain the RouteClear list that Start reads.
	/// </summary>
	public Button[] _button;
	public GameObject[] _page_object;
	public Vector3 popup_pos = new Vector3(0, 0, 0);
	/// <summary>
	/// One page marker per happy-end reward; Update indexes it from 0 up to HappyEndItem.Count - 1.
	/// </summary>
	public List<Image> Dots;
	public ScrollRect ScrollBase;
	public EventPopupUI ClearSheet;
	public Sprite TabActive;
	public Sprite TabNonActive;
	public Sprite DotActive;
	public Sprite DotNonActive;

	/// <summary>
	/// Owned clothing ids other than group 2, since the group 2 item goes to BGId instead; try-on
	/// previews start from this list.
	/// </summary>
	private List<string> IdList;
	private string BGId;
	/// <summary>
	/// Reward slots start as empty objects, so the Set* methods still have an object to read if no
	/// reward of that type arrives.
	/// </summary>
	private CIMstEventReward EarlyClearItem = new CIMstEventReward();
	private List<CIMstEventReward> HappyEndItem = new List<CIMstEventReward>();
	private CIMstEventReward HENEItem = new CIMstEventReward();
	private CIMstEventReward RankingJoinItem = new CIMstEventReward();
	private CIMstEventReward RankingFavor1Item = new CIMstEventReward();
	private CIMstEventReward RankingFavor2Item = new CIMstEventReward();
	private List<CIMstClothing> MstClothingList;
	private RectTransform ContentRect;
	/// <summary>
	/// Width of one happy-end list cell plus 10, which is the step Update uses to turn a scroll
	/// offset into a page number.
	/// </summary>
	private float ImageSize;

	private enum TAB_STATE
	{
		QUICK = 0,
		EPISODE,
		RANKING,
		NUM
	}
	private CEvent cEvent;

	public Sprite TotalCodeImg;
	private TAB_STATE m_NowTabState = TAB_STATE.QUICK;
	/// <summary>
	/// Index of the dot currently marked active; it starts at 0, matching the first page.
	/// </summary>
	private int LastIndex;
	/// <summary>
	/// Page and tab button currently shown, recorded by SettingButtonState and ChangeFavorType so
	/// the next tab switch knows what to hide.
	/// </summary>
	private GameObject LastObejct;
	private GameObject LastButton;
	private UIEventHeader m_UIHeader;

	private void Start()
	{
		InitText();
		cEvent = new CEvent();

		string tab_state = CHash.Get<string>(chash_key.PREV_SCENE);

		// Opens on the ranking tab only when the previous scene key is found inside the ranking
		// scene path after its first character; IndexOf gives 0 for a match at the start and -1
		// for no match, and both of these fall to the quick tab.
		if (SceneList.GetScenePath(SceneList.eScene._EventGameRanking).IndexOf(tab_state) > 0)
		{
			m_NowTabState = TAB_STATE.RANKING;
		}
		else
		{
			m_NowTabState = TAB_STATE.QUICK;
		}

		MstClothingList = DataControllerBase.GetMasterClothing(this, null);
		ContentRect = _page_object[1].transform.FindChild("RouteClear2/RouteClearList/Content").GetComponent<RectTransform>();
		ImageSize = ContentRect.GetChild(0).GetComponent<LayoutElement>().minWidth + 10;


		// Both fetches run before the Set* calls because those calls read the fields the fetches
		// fill.
		GetClothingList();
		GetEventFavor();

		SetEarlyClearSetStatus ();
		SetRouteClearSetStatus ();
		SetRankingFavorSetStatus ();


		bool curr_state;

		// Shows only the chosen tab's page and marks its button; SettingButtonState also records
		// that page and button as LastObejct and LastButton for ChangeFavorType.
		for (int n = 0; n < (int)TAB_STATE.NUM; n++)
		{
			curr_state = false;

			if(n == (int)m_NowTabState)
			{
				curr_state = true;
			}

			SettingButtonState((TAB_STATE)n, curr_state);
		}
	}
	void Update()
	{
		// Turns the scroll offset into a page index that changes at half a cell. With ImageSize
		// 110, x = -60 gives (-60 - 55) / 110 = -1.04, which truncates to -1 and is negated to
		// page 1; x = 0 gives -0.5, which truncates to 0.
		int Page = (int)((ContentRect.anchoredPosition.x - ImageSize / 2) / ImageSize) * -1;
		// Clamps the page to 0..Count-1; with no happy-end rewards the page stays 0.
		if(Page < 0)
		{
			Page = 0;
		}
		else if(Page >= HappyEndItem.Count - 1)
		{
			Page = Mathf.Max(HappyEndItem.Count - 1, 0);
		}
		// Sprites change only when the page changes, so Dots needs an entry for every page index
		// that can be reached.
		if(Page != LastIndex)
		{
			Dots[LastIndex].sprite = DotNonActive;
			Dots[Page].sprite = DotActive;
			LastIndex = Page;
		}
	}

	///服（アバター）リスト取得
	private void GetClothingList()
	{
		CCloset Cclop = new CCloset();
		// In the callback, an item with group_id 2 is kept as the background id and every other
		// item goes into IdList; a second group 2 item would overwrite the first.
		Cclop.GetClothingList(this, 2, 0, 1, 1,
			(List<CIUserClothing> result) => {
				List<CIUserClothing> list = result;
				IdList = new List<string>();
				list.ForEach((CIUserClothing obj) => {
					if(obj.group_id == 2){
						BGId = obj.id.ToString();	
					}else{
						IdList.Add(obj.id.ToString());
					}
				});
			});
		// If the callback has not set a background id by the time the call returns, the default
		// female item whose type is 2 is used.
		if(BGId == null)
		{
			var temp = AvatarManager.instance.GetFemaleDefalut().Find(item =>
				item.type == 2.ToString()
			);

			BGId = temp.id.ToString();
		}
	}

	///イベント報酬取得
	private void GetEventFavor()
	{
		cEvent.GetEventReward(this, EventManager.instance.NowEntryEvent, 0, 0,
			(List<CIMstEventReward> result) => {
				// Sorts each reward into its slot by type: type 1 with start 1 is the first
				// ranking reward and with any other start the second, type 2 is the join reward,
				// type 4 collects happy-end items, and types 5 and 7 fill single slots. Types 3
				// and 6 and unlisted types are dropped, and a later reward of a single-slot type
				// replaces an earlier one.
				result.ForEach((CIMstEventReward obj) =>
				{
					switch (obj.type)
					{
						case 1: if (obj.start == 1)              //順位報酬
								{
								RankingFavor1Item = obj;
								}
								else
								{
								RankingFavor2Item = obj;
								}
								break;

						case 2: RankingJoinItem = obj;			//参加報酬
								break;

						case 3: break;							//番外編（使わない）

						case 4: HappyEndItem.Insert(0, obj);	//ハッピーエンド衣装
								break;

						case 5: HENEItem = obj;					//ハッピー＆ノーマルエンド衣装
								break;

						case 6: break;							//評価ランク駆除（使わない）

						case 7: EarlyClearItem = obj;			//早期クリア衣装
								break;
					}
				});
			}
		);

		//ハピエン報酬をキャラIDで並び替え
		HappyEndItem.Sort( (x, y) => x.character_id.CompareTo( y.character_id ) );
	}

	/// <summary>
	/// Fills the quick tab page; only EarlyClear2 gets a reward panel, and EarlyClear1 gets just a
	/// message.
	/// </summary>
	private void SetEarlyClearSetStatus()
	{
		GameObject AvatarBase = _page_object[0].transform.FindChild("EarlyClear2/AvatarBase").gameObject;
		SetAvatarData(AvatarBase, EarlyClearItem);
		_page_object[0].transform.FindChild("EarlyClear1/ClearMessage/Message").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.EARLY_BOTH].text;
		_page_object[0].transform.FindChild("EarlyClear2/ClearMessage/Message").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.EARLY_ALL].text;
	}

	private void SetRouteClearSetStatus()
	{
		Button BtnTryOn = _page_object[1].transform.FindChild("RouteClear2/BtnTryOn").GetComponent<Button>();
		// The sound plays on every click, but the popup opens only when MainAction accepts the
		// action; the popup's open callback calls ActionOk to release the busy flag.
		BtnTryOn.onClick.AddListener(()=>{
			SoundManager.instance.sePlay(SEID.BUTTON_OK, false, 0, 1.0f);
			MainAction( () => {
				var bw = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "トータルコーデ", string.Empty, null);
				bw.SetContent(bw.UIContentParts.UIPopImage);
				(bw.GetContent() as UIPopupImage).SetImage(TotalCodeImg);
				bw.OnOpenAction += ()=>{
					ActionOk();
				};
			});
		});
		GameObject AvatarBase = _page_object[1].transform.FindChild("RouteClear3/AvatarBase").gameObject;
		SetAvatarData(AvatarBase, HENEItem);
		_page_object[1].transform.FindChild("RouteClear1/ClearMessage/Message").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.CHAPTER].text;
		_page_object[1].transform.FindChild("RouteClear2/ClearMessage/Message").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.HAPPY_END].text;
		_page_object[1].transform.FindChild("RouteClear3/ClearMessage/Message").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.HAPPY_NORMAL_END].text;
		BtnTryOn.transform.FindChild("Text").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.TOTAL_COOD].text;

	}

	private void SetRankingFavorSetStatus()
	{
		GameObject AvatarBase1 = _page_object[2].transform.FindChild("RankingFavor1/AvatarBase").gameObject;
		// The three ranking panels show the join reward, then the start 1 ranking reward, then the
		// other ranking reward.
		SetAvatarData(AvatarBase1, RankingJoinItem);
		GameObject AvatarBase2 = _page_object[2].transform.FindChild("RankingFavor2/AvatarBase").gameObject;
		SetAvatarData(AvatarBase2, RankingFavor1Item);
		GameObject AvatarBase3 = _page_object[2].transform.FindChild("RankingFavor3/AvatarBase").gameObject;
		SetAvatarData(AvatarBase3, RankingFavor2Item);

		_page_object[2].transform.FindChild("RankingFavor1/ClearMessage/Message").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.TOTAL_SCORE].text;
		_page_object[2].transform.FindChild("RankingFavor2/ClearMessage/Message").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.RANKING_TOP].text;
		_page_object[2].transform.FindChild("RankingFavor3/ClearMessage/Message").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.RANKING_ALL].text;
		AvatarBase1.transform.FindChild("RankName").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.RANKING_PRIZE1].text;
		AvatarBase2.transform.FindChild("RankName").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.RANKING_PRIZE2].text;
		AvatarBase3.transform.FindChild("RankName").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.RANKING_PRIZE3].text;

	}

	///アバター情報整理
	private void SetAvatarData(GameObject AvatarBase, CIMstEventReward Clothing)
	{
		// Type 1 rewards are shown as clothing with a sense value and a try-on button. Any other
		// type shows quantity 1 under the COUNT label and gets no try-on. The thumbnail arrives in
		// a callback, so the icon can update after the text is set.
		if(Clothing.object_type == 1)
		{
			Button BtnTryOn = AvatarBase.transform.FindChild("BtnTryOn").GetComponent<Button>();
			string url = AssetBundleManager.instance.MakeThumbUrl(Clothing.id, Clothing.object_type, 0);
			LoadAssetBundle.instance.LoadSprite(url, (sprite)=>{
				AvatarBase.transform.FindChild("Icon").GetComponent<Image>().sprite = sprite;
			});
			AvatarBase.transform.FindChild("Name").GetComponent<Text>().text = Clothing.name;
			AvatarBase.transform.FindChild("SenseBase/SenseNum").GetComponent<Text>().text = Clothing.sense.ToString();
			if(BtnTryOn != null)
			{
				BtnTryOn.onClick.AddListener(()=>{
					SoundManager.instance.sePlay(SEID.BUTTON_OK, false, 0, 1.0f);
					TryOnAvatar(Clothing.id, Clothing.group_id);
				});
				BtnTryOn.transform.FindChild("Text").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.TRY_ON].text;
			}
			AvatarBase.transform.FindChild("Sense").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.SENSE].text;

		}else
		{
			string url = AssetBundleManager.instance.MakeThumbUrl(Clothing.id, Clothing.object_type, 0);
			LoadAssetBundle.instance.LoadSprite(url, (sprite)=>{
				AvatarBase.transform.FindChild("Icon").GetComponent<Image>().sprite = sprite;
			});
			AvatarBase.transform.FindChild("Name").GetComponent<Text>().text = Clothing.name;
			AvatarBase.transform.FindChild("SenseBase/SenseNum").GetComponent<Text>().text = "1";
			AvatarBase.transform.FindChild("Sense").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.COUNT].text;
		}
	}

	private void TryOnAvatar(int AvatarId, int AvatarType)
	{
		// Id 0 does nothing. A group 2 item replaces the background and leaves the owned list as
		// it is; any other item is added to a copy of IdList, so the stored list is not changed.
		if(AvatarId != 0)
		{
			if(AvatarType == 2)
			{
				OnClickChangeAvatar(IdList, AvatarId.ToString());
			}else{
				List<string> NewIdList = new List<string>(IdList);
				NewIdList.Add(AvatarId.ToString());
				OnClickChangeAvatar(NewIdList);
			}
		}
	}

	///衣装試着
	public void OnClickChangeAvatar(List<string> IdList, string TryBGId = null)
	{
		// Runs under the busy flag, which is released when the result popup opens; a null TryBGId
		// falls back to BGId.
		MainAction( (System.Action)( () =>
		{
			if(TryBGId == null)
			{
				TryBGId = BGId;
			}
			// Shows the connecting indicator only when CheckAvatarFace returns false;
			// HideConnecting runs in the icon callback in either case.
			if(!AvatarManager.instance.CheckAvatarFace(IdList, TryBGId, AvatarManager.eBaseType.female, false))
			{
				SceneAccessoryManager.instance.ShowConnecting();
			}

			AvatarManager.instance.LoadOthersFaceAvatarIcon(AvatarManager.eBaseType.female, IdList, TryBGId,(spr)=>{
				SceneAccessoryManager.instance.HideConnecting();
				var bw = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, m_TextList[(int)TEXT_ID.TRY_ON_RESULT].text, string.Empty, null);
				bw.SetContent(bw.UIContentParts.UIPopImage);
				(bw.GetContent() as UIPopupImage).SetImage(spr);
				bw.OnOpenAction += ()=>{
					ActionOk();
				};
			});
		}));
	}

	///リストタブ切り替え
	public void ChangeFavorType(int Type)
	{
		SoundManager.instance.sePlay(SEID.BUTTON_OK, false, 0, 1.0f);
		// Re-selecting the current tab plays the sound and does nothing else; Type must be a valid
		// index into both _page_object and _button.
		if(((int)m_NowTabState) == Type)
		{
			return;
		}
		GameObject ActiveButton = null;
		MainAction( () => {
			m_NowTabState = (TAB_STATE)Type;
			// Hides the previous page, shows the chosen one, points the scroll view at it and
			// resets its scroll position, then swaps the tab button visuals; ActionOk follows at
			// once because nothing here waits on a callback.
			if(LastObejct != _page_object[Type])
			{
				LastObejct.SetActive(false);
			}
			ActiveButton = _button[Type].gameObject;
			_page_object[Type].SetActive(true);
			LastObejct = _page_object[Type];
			ScrollBase.content = LastObejct.GetComponent<RectTransform>();
			LastObejct.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			SwichButton(ActiveButton.transform, true);
			SwichButton(LastButton.transform, false);
			LastButton = ActiveButton;
			ActionOk();
		});

	}

	///switch画像切り替え
	private void SwichButton(Transform Button, bool Active)
	{
		if(Active)
		{
			Button.FindChild("Active").gameObject.SetActive(true);
			Button.FindChild("NonActive").gameObject.SetActive(false);
			Button.GetComponent<Image>().sprite = TabActive;
		}else
		{
			Button.FindChild("Active").gameObject.SetActive(false);
			Button.FindChild("NonActive").gameObject.SetActive(true);
			Button.GetComponent<Image>().sprite = TabNonActive;
		}
	}

	///画面状態切り替え
	private void SettingButtonState(TAB_STATE state, bool active)
	{
		// Called once per tab from Start. For tabs before the active one LastObejct is still null,
		// so the scroll view is left alone; once the active tab is reached it becomes LastObejct,
		// and later calls point the scroll view at that same page again.
		GameObject ActiveButton = null;

		ActiveButton = _button[(int)state].gameObject;
		_page_object[(int)state].SetActive(active);
		if(active)
		{
			LastObejct = _page_object[(int)state];
			LastButton = _button[(int)state].gameObject;
		}
		if(LastObejct != null)
		{
			ScrollBase.content = LastObejct.GetComponent<RectTransform>();
			LastObejct.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		}
		SwichButton(ActiveButton.transform, active);
	}

	//イベント概念
	public void OpenClearPopup()
	{
		// Without an assigned ClearSheet, it logs an error and returns before taking the busy
		// flag.
		if(ClearSheet == null)
		{
			Debug.LogError("オブジェクトがありません");
			return;
		}

		MainAction( () => {
			EventManager.instance.OpenTemplate(ClearSheet, popup_pos,() => {
				ActionOk();
			}, null);
		});
	}

	/// <summary>
	/// Loads the event header on first use and reuses it afterwards; MainAction and ActionOk switch
	/// its global menu button off and on.
	/// </summary>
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
	/// True from the moment MainAction accepts an action until ActionOk runs; while it is true,
	/// MainAction ignores new actions.
	/// </summary>
	bool ActionFlg = false;

	public void MainAction(Action act)
	{
		// Actions are also ignored while a scene change is in progress. An accepted action
		// disables the global menu button before it runs, and the button stays disabled until
		// ActionOk.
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
