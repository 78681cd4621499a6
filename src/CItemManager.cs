/*
 * Drives the closet's avatar item list. Start sizes the backgrounds to the canvas, finds its
 * collaborators by name and runs the SetButton coroutine, which builds pages of eight icons each;
 * from five pages up, only five page objects exist and are recycled as the list scrolls. Update
 * waits for several readiness flags before a one-time setup, which either runs the guide or
 * applies avatars named in CHash keys. After that it rebuilds the list whenever the genre, the
 * shown avatar type or ChangeSceneFlg changes, and turns a press held over half a second into the
 * sell flow. CoroutineFlg blocks rebuilds and scrolling while a build runs, and AvatarFlg marks an
 * avatar change until UserItemManager.ChangeFlg clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CItemManager : MonoBehaviour
{
	// user_clothing.status: 0 = 未着用, 1 = 着用中
	public enum DefineItem { NOTUSE = 0, PUTON = 1 }

#region Header
	public GameObject ItemsPrefab;
	public ClosetItemUI SaleOnAvatarPrefab;
	private GameObject ItemListBase;
	private GameObject ItemList;
	private GameObject StatusBase;
	private GameObject ButtonRight;
	private GameObject ButtonLeft;
	private GameObject NoItemBase;
	private SortManager SortBase;
	private UserItemManager UserItemManager;
	private UserTabManager UserTabManager;
	private ChangeButtonManager ChangeButtonManager;
	private DialRect Dial;
	private AvatarInfo info;
	private closet_btn_changeavatar ChangeAvatarBtn;
	private ClosetAvatarFeildManager AvatarFeildManager;
	private List<GameObject>	m_itemList = new List<GameObject>();
	/// <summary>
	/// Width of one page object in UI units; it positions recycled pages and converts the scroll
	/// position into a page number.
	/// </summary>
	private float ItemScale = 560f;
	/// <summary>
	/// Page count, ceil(items / 8), set at the end of SetButton; it is zero while a build runs,
	/// which hides the right arrow.
	/// </summary>
	private int MaxPage;
	/// <summary>
	/// Icons per page object; SetStatus and OnUpdateItem index buttons up to this count, so each
	/// page prefab needs at least this many closet_btn_item_avatar children.
	/// </summary>
	private const int MaxIcon = 8;
	/// <summary>
	/// Once the page count reaches this value, only this many page objects are created and
	/// InfinitFlag turns on recycling.
	/// </summary>
	private const int InfinitMax = 5;
	/// <summary>
	/// True while SetButton runs; Update then skips rebuild checks, recycling and the AvatarFlg
	/// refresh.
	/// </summary>
	public bool CoroutineFlg;
	/// <summary>
	/// Set by the avatar-change methods. Update clears it when UserItemManager.ChangeFlg is false
	/// and re-highlights worn items; while it is set, a long press is ignored.
	/// </summary>
	public bool AvatarFlg;
	private int NowGenre;
	private bool InfinitFlag;
	private closet_btn_changeavatar.ShowAvatarType NowAvatar;
	/// <summary>
	/// Setting this makes the next Update start a rebuild; SetButton clears it.
	/// </summary>
	public bool ChangeSceneFlg;
	public bool ButtonDown;
	public Transform DownObject;
	public GameObject ParentObject;
	private const float PushTimerLimit	= 0.5f;
	/// <summary>
	/// Scroll offset already used up by recycling, always a multiple of ItemScale; it is compared
	/// with the list's anchored x to decide when a page object must move to the other end.
	/// </summary>
	private float		m_diffPreFramePosiiton;
	/// <summary>
	/// Number of page objects actually instantiated, at most InfinitMax.
	/// </summary>
	private int			m_instantateItemCount;
	/// <summary>
	/// Logical page shown by m_itemList[0]; recycling moves it up or down by one per moved object.
	/// </summary>
	private int			m_currentItemNo;
	private const int	ScrollPoint		= 5;
	/// <summary>
	/// Total logical pages; OnUpdateItem hides any recycled object whose page falls outside 0 to
	/// Max - 1.
	/// </summary>
	private int Max;
	public bool SkipFlg;
	public bool SceneMakeFlg;
	/// <summary>
	/// True once a build has finished; the one-time setup in Update waits for it.
	/// </summary>
	private bool ListMakeFlg;
	/// <summary>
	/// MaleAllCount and FemaleAllCount are recorded at setup; SetButton waits until that many
	/// sprites are loaded before switching avatar type.
	/// </summary>
	public int MaleAllCount;
	public int FemaleAllCount;
	/// <summary>
	/// Built on the first call to IsAvatarMissionItem and kept for this component's lifetime.
	/// </summary>
	private List<int> mAvatarMissionItems;
#endregion

	public void Initialize (GameObject InitParentObject)
	{
		ParentObject = InitParentObject;
	}

	void Start ()
	{
		// The two item backgrounds and this panel are widened to the canvas width plus 10, so
		// their edges stay off screen; every lookup by name here throws if the object is missing.
		Vector2 CanvasX = GameObject.Find("Canvas").transform.GetComponent<RectTransform>().sizeDelta;
		Transform BG1 = this.transform.FindChild("ItemBG1");
		Vector2 BGSize = BG1.GetComponent<RectTransform>().sizeDelta;
		BGSize.x = CanvasX.x + 10;
		BG1.GetComponent<RectTransform>().sizeDelta = BGSize;
		Transform BG2 = this.transform.FindChild("ItemBG2");
		BGSize = BG2.GetComponent<RectTransform>().sizeDelta;
		BGSize.x = CanvasX.x + 10;
		BG2.GetComponent<RectTransform>().sizeDelta = BGSize;
		BGSize = this.transform.GetComponent<RectTransform>().sizeDelta;
		BGSize.x = CanvasX.x + 10;
		this.transform.GetComponent<RectTransform>().sizeDelta = BGSize;
		// The tab manager, the status panel and the empty-list panel are found under the object
		// two levels up.
		GameObject TabBase = this.transform.parent.parent.gameObject;
		UserItemManager = GameObject.Find("ItemManager").GetComponent<UserItemManager>();
		ChangeButtonManager = GameObject.Find("ChangeButtonBase").GetComponent<ChangeButtonManager>();
		ItemsPrefab = UserItemManager.ItemsPrefab;
		SaleOnAvatarPrefab = UserItemManager.SaleOnAvatarPrefab;
		SortBase = this.transform.FindChild("BottomBase/SortBase").GetComponent<SortManager>();
		this.transform.localScale = Vector3.one;
		this.transform.localPosition = Vector3.zero;
		UserTabManager = TabBase.transform.FindChild("TabBase/TabBase(Clone)").transform.GetComponent<UserTabManager>();
		ItemListBase = this.transform.FindChild("ItemListBase").gameObject;
		Dial = ItemListBase.transform.GetComponent<DialRect>();
		ItemList = ItemListBase.transform.FindChild("ItemList").gameObject;
		StatusBase = TabBase.transform.FindChild("StatusBase").gameObject;
		ButtonRight = this.transform.FindChild("Btn_Right").gameObject;
		ButtonLeft = this.transform.FindChild("Btn_Left").gameObject;
		// Arrow clicks run the same recycling check that scrolling uses, and only in recycling
		// mode.
		ButtonRight.GetComponent<Button>().onClick.AddListener (() => {
			if (InfinitFlag) {
				InfinitSRight();
			}
		});
		ButtonLeft.GetComponent<Button>().onClick.AddListener (() => {
			if (InfinitFlag) {
				InfinitSLeft();
			}
		});
		ChangeAvatarBtn = GameObject.Find("Btn_ChangeAvatar").GetComponent<closet_btn_changeavatar>();
		AvatarFeildManager = GameObject.Find("AvatarFieldBase").GetComponent<ClosetAvatarFeildManager>();
		NoItemBase = TabBase.transform.FindChild("NoItemBase").gameObject;
		NoItemBase.SetActive(false);
		NowGenre = UserTabManager.NewGenre;
		ChangeSceneFlg = false;
		ButtonDown = false;
		CoroutineFlg = true;
		AvatarFlg = false;
		// NowGenre and NowAvatar are snapshots that Update compares against; since NowAvatar
		// matches here, the first SetButton skips the avatar-switch branch.
		NowAvatar = ChangeAvatarBtn.NowAvatar;
		StartCoroutine("SetButton");
		PageEdit();
		ItemCounter();
	}

	void Update ()
	{
		if (SkipFlg) {
			return;
		}
		// Setup runs once, after the list is built, both avatar models report done, and
		// UserItemManager has set its sprites and initialized; SceneMakeFlg is set first so it
		// never repeats.
		if (!SceneMakeFlg && ListMakeFlg && ChangeAvatarBtn.FEndFlg && ChangeAvatarBtn.MEndFlg && UserItemManager.SetSpriteEndFlg && UserItemManager.InitEndFlg) 
		{
			SceneMakeFlg = true;
			// If the guide does not start, the start-male key is deleted and the hash-driven
			// avatar setup runs; otherwise only the screen effect is ended.
			if (!Core.Base.MonoSingleton<UseGuidManager>.instance.StartGuid(UseGuidManager.eGuidId.closet, -1, string.Empty, true)) 
			{
				CHash.Del(chash_key.CLOSET_START_MALE_AVATAR);

				EspecialySet();

				// FemaleAllCount takes the current list size, and SetButton later waits on the sum
				// of both counts.
				MaleAllCount = UserItemManager.ReadMaleAvatar();
				this.FemaleAllCount = this.UserItemManager.AvatarStatusList.Count;

				// Entered from the game, the finish button is relabelled and returns to the
				// mini-game top scene.
				if(Core.Base.CachedMonoSingleton<SceneManager>.instance.PopChangeSceneParam("CLOSET_FROM_GAME"))
				{
					ChangeButtonManager.SetFinishButtonText("Gameに戻る");
					ChangeButtonManager.SetReturnScene(SceneList.eScene._MiniGame_Top);
				}

			} else {
				Core.Base.CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
			}
		}
		PageEdit();
		// A change noticed during a build is not lost: the snapshots are only updated when a new
		// build starts, so the check fires again once CoroutineFlg is false.
		if (NowGenre != UserTabManager.NewGenre || ChangeSceneFlg || NowAvatar != ChangeAvatarBtn.NowAvatar) {
			if (!CoroutineFlg) {
				ListMakeFlg = false;
				CoroutineFlg = true;
				StartCoroutine("SetButton");
				ItemCounter();
				NowGenre = UserTabManager.NewGenre;
				// NowAvatar is updated only after StartCoroutine returns; SetButton runs to its
				// first yield first and must still see the old value to take its avatar-switch
				// branch.
				NowAvatar = ChangeAvatarBtn.NowAvatar;
			}
		}
		// The press timer lives on UserItemManager. It grows while a button is held and no avatar
		// change is running; past 0.5 s it is reset and the sell flow opens, and it is reset
		// whenever the press ends.
		if (ButtonDown && !AvatarFlg) {
			UserItemManager.DownTimer += (Time.deltaTime);
			if (UserItemManager.DownTimer > PushTimerLimit) {
				ButtonDown = false;
				UserItemManager.DownTimer = 0f;
				MakePopup();
			}
		} else {
			UserItemManager.DownTimer = 0f;
		}
		if (!CoroutineFlg) {
			if (InfinitFlag) {
				// In recycling mode the dial is kept in infinite mode every frame, and pages are
				// recycled in the direction of the scroll velocity.
				Dial.IsInfinityScrool = true;
				InfnitScroll();
			}
			if (AvatarFlg) {
				// When the model change has finished, every button is dimmed and then re-lit if
				// its ListIndex is in SetIdList.
				if (!UserItemManager.ChangeFlg) {
					AvatarFlg = false;
					closet_btn_item_avatar[] ButtonList = this.GetComponentsInChildren<closet_btn_item_avatar>();
					for (int i = 0; i < ButtonList.Length; i++) {
						ButtonList[i].NotActive();
						if (UserItemManager.SetIdList.FindIndex(Id => Id == ButtonList[i].ListIndex) != -1) {
							ButtonList[i].SetActive();
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Waits until this class's NowAvatar snapshot is no longer Female and no build is running, so
	/// the male avatar is shown and its list rebuilt before the mission avatar is applied and its
	/// key removed.
	/// </summary>
	IEnumerator WaitAvatarChange(CIUserClothing AvatarData)
	{
		while (NowAvatar == closet_btn_changeavatar.ShowAvatarType.Female || CoroutineFlg) 
		{
			yield return null;
		}
		this.ChangeAvatar (AvatarData, delegate {
			Core.Base.CachedMonoSingleton<SceneManager>.instance.EndScreenEffect ();
			CHash.Del (chash_key.AVATER_MISSION_ID);
		});
	}
	
	/// <summary>
	/// Handles three cases. A mission key holds comma-separated values whose first element must
	/// parse as an int; two elements also set EventMissionFlg, so "123,1" selects avatar 123 as an
	/// event mission. Otherwise a purchase key lists avatar ids to apply, and with neither key only
	/// the screen effect ends.
	/// </summary>
	private void EspecialySet()
	{
		string AvatarIdList	= CHash.Get<string>(chash_key.CLOSET_HASH_KEY_SET_AVATAR);
		if (CHash.isExistKey (chash_key.AVATER_MISSION_ID)) 
		{
			string[] AvatarMissionId = CHash.Get<string>(chash_key.AVATER_MISSION_ID).Split(',');
			int MissionAvatarId = 0;
			MissionAvatarId = int.Parse(AvatarMissionId[0]);
			ChangeButtonManager.SetFinishButtonText("ストーリーに戻る");
			ChangeButtonManager.AvatarMissionFlg = true;
			if(AvatarMissionId.Length == 2)
			{
				ChangeButtonManager.EventMissionFlg = true;
			}
			CIUserClothing AvatarData = UserItemManager.AvatarAllList.Find(item => item.id == MissionAvatarId);
			// Group ids under 51 are applied to the current model directly; higher ones first
			// switch to the male avatar and then wait in WaitAvatarChange.
			if (AvatarData.group_id < 51) 
			{
				this.ChangeAvatar (AvatarData, delegate {
					Core.Base.CachedMonoSingleton<SceneManager>.instance.EndScreenEffect ();
					CHash.Del (chash_key.AVATER_MISSION_ID);
				});
			} 
			else 
			{
				ChangeAvatarBtn.OnClick();
				StartCoroutine(WaitAvatarChange(AvatarData));
			}
		
		} 
		else if (AvatarIdList != null) 
		{
			Debug.Log ("ShopBuyAvatarId strrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrat");
			string[] LastBuyItemList = AvatarIdList.Split(',');
			List<CIUserClothing> ItemList = new List<CIUserClothing>();
			// Element 0 of the purchase list is skipped; ids are matched as strings against
			// AvatarAllList and unknown ids are dropped, so "a,10,4" yields avatars 10 and 4.
			for (int i = 1; i < LastBuyItemList.Length; i++) {
				CIUserClothing Avatar = UserItemManager.AvatarAllList.Find(avatar => avatar.id.ToString() == LastBuyItemList[i]);
				if (Avatar != null) {
					ItemList.Add (Avatar);
				}
			}
			Debug.Log("ItemList.count : " + ItemList.Count);
			ItemList.ForEach (obj => {
					Debug.Log(obj.id + " : " + obj.sense + " : " + obj.name);
			});
			
			// Ascending sense, ties broken by ascending id, so the avatars are applied in that
			// order.
			ItemList.Sort((status1, status2) => status1.sense.CompareTo(status2.sense) != 0
			              ? status1.sense.CompareTo(status2.sense)
			              : status1.id.CompareTo(status2.id));
			Debug.Log("sort end ItemList.count : " + ItemList.Count);
			ItemList.ForEach (obj => {
				Debug.Log(obj.id + " : " + obj.sense + " : " + obj.name);
			});
			

			
			StartCoroutine(ChangeAvatarLists(ItemList, delegate {
				Core.Base.CachedMonoSingleton<SceneManager>.instance.EndScreenEffect ();
				CHash.Del (chash_key.CLOSET_HASH_KEY_SET_AVATAR);
			}));
		} 
		else 
		{
			Core.Base.CachedMonoSingleton<SceneManager>.instance.EndScreenEffect ();
		}
	}

	/// <summary>
	/// Negative x velocity means the content moves left and later pages come into view.
	/// </summary>
	private void InfnitScroll ()
	{
		if (Dial.velocity.x < 0) {
			InfinitSRight();
		}
		if (Dial.velocity.x > 0) {
			InfinitSLeft();
		}
	}

	/// <summary>
	/// While the content has moved more than two page widths past the used-up offset, the first
	/// object is moved to the end and refilled. Example: width 560, five objects, current 0, x
	/// -1200: -1200 &lt; -1120, so the offset becomes -560 and the object shows page 5 at x 2800;
	/// the next check, -640, stops.
	/// </summary>
	private void InfinitSRight ()
	{
		while ((ItemList.transform.GetComponent<RectTransform>().anchoredPosition.x - m_diffPreFramePosiiton) < (-ItemScale * 2)) 
		{
			m_diffPreFramePosiiton -= ItemScale;
			GameObject tmp = m_itemList [0];
			m_itemList.RemoveAt (0);
			m_itemList.Add (tmp);
			int			listnum		= (m_instantateItemCount + m_currentItemNo);
			float		pos			= ItemScale * listnum;
			tmp.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2 (pos, 0);
			this.OnUpdateItem (m_currentItemNo + m_instantateItemCount, tmp);
			m_currentItemNo++;
		}
	}
	
	/// <summary>
	/// Mirror of InfinitSRight: the last object moves to the front while the content sits right of
	/// the used-up offset and pages remain before it. Example: offset -560, current 1, x -400: 160
	/// &gt; 0, so the offset becomes 0 and the object shows page 0 at x 0.
	/// </summary>
	private void InfinitSLeft ()
	{
		while (m_currentItemNo > 0 && (ItemList.transform.GetComponent<RectTransform>().anchoredPosition.x - m_diffPreFramePosiiton) > 0)
		{
			m_diffPreFramePosiiton += ItemScale;
			int index = m_instantateItemCount - 1;
			GameObject tmp = m_itemList[index];
			m_itemList.RemoveAt(index);
			m_itemList.Insert(0, tmp);
			m_currentItemNo--;
			float		pos			= ItemScale * m_currentItemNo;
			tmp.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2 (pos, 0);
			this.OnUpdateItem (m_currentItemNo, tmp.gameObject);
		}
	}
	
	private void OnUpdateItem(int itemCount, GameObject obj)
	{
		//. 更新条件を満たさなかったら表示を捨てる
		if ((itemCount < 0) || (itemCount >= Max))
		{
			obj.SetActive(false);
			return;
		}
		// Page n shows items n*8 onward; on the last page LimitCount shrinks to what is left.
		// Example: 43 items, page 5 starts at 40, and 8 - ((40 - 43) + 8) = 3 icons; a full last
		// page gives 8. Buttons past LimitCount keep their Init state.
		int StartIndex = itemCount * MaxIcon;
		int LimitCount = MaxIcon;
		if (((StartIndex + MaxIcon)) >= UserItemManager.AvatarStatusList.Count) 
		{
			int SubNum = (StartIndex - UserItemManager.AvatarStatusList.Count) + MaxIcon;
			SubNum = MaxIcon - SubNum;
			LimitCount = SubNum;
		}
		//.「表示」「位置」を毎回セットし直す
		obj.SetActive(true);
		closet_btn_item_avatar[] ButtonList = obj.GetComponentsInChildren<closet_btn_item_avatar>(true);
		for (int j = 0; j < ButtonList.Length; j++) {
			ButtonList[j].Init();
		}

		for (int i = 0; i < LimitCount; i++)
		{
			ButtonList [i].SetStatus (UserItemManager.AvatarStatusList [StartIndex]);
			UserItemManager.GetSetSpriteAvatar(UserItemManager.AvatarStatusList[StartIndex].id,UserItemManager.AvatarStatusList[StartIndex].group_id, ButtonList [i].transform);

			if (UserItemManager.SetIdList.FindIndex(Id => Id == UserItemManager.AvatarStatusList[StartIndex].id) != -1) {
				ButtonList [i].SetActive ();
			} else {
				ButtonList [i].NotActive();
			}
			StartIndex += 1;
		}
	}

	private void PageEdit ()
	{
		// Converts the scroll position to a 1-based page number: x -1120 gives round(-2) = -2, so
		// page 3. The right arrow image is hidden from the last page on, the left one on page 1,
		// or on page 0 when the content is dragged past its start.
		int Page = Mathf.RoundToInt (ItemList.transform.GetComponent<RectTransform>().anchoredPosition.x / ItemScale);
		int CurrentPage = Page * -1 + 1;
		if (CurrentPage >= MaxPage) {
			ButtonRight.GetComponent<UnityEngine.UI.Image>().enabled = false;
		} else {
			ButtonRight.GetComponent<UnityEngine.UI.Image>().enabled = true;
		}

		if (CurrentPage == 1 || CurrentPage == 0) {
			ButtonLeft.GetComponent<UnityEngine.UI.Image>().enabled = false;
		} else {
			ButtonLeft.GetComponent<UnityEngine.UI.Image>().enabled = true;
		}
	}

	public void ItemCounter ()
	{
		// Shows the owned count against the box size, the total sense and the worn sense.
		StatusBase.transform.FindChild("HaveAvatar/HaveAvatarNum").GetComponent<Text>().text = UserItemManager.GetTotalItemCount() + "/" + UserItemManager.GetClothingBox();
		StatusBase.transform.FindChild("AllStatus/AllStatusNum").GetComponent<Text>().text = UserItemManager.GetTotalSense().ToString();
		StatusBase.transform.FindChild("ItemStatus/ItemStatusNum").GetComponent<Text>().text = UserItemManager.GetWearingSense().ToString();
	}
	
	/// <summary>
	/// Resets recycling and selection state, and rebuilds tabs when the avatar type changed,
	/// waiting with a connecting indicator until all sprites are loaded. It then refreshes the
	/// items, shows the empty panel if there are none, and builds the pages.
	/// </summary>
	IEnumerator SetButton ()
	{
		m_diffPreFramePosiiton = 0f;
		m_currentItemNo = 0;
		m_instantateItemCount = 0;
		Dial.IsInfinityScrool = false;
		InfinitFlag = false;
		MaxPage = 0;
		this.UserItemManager.SelectClear ();
		m_itemList.Clear();
		SortBase.SortReset();
		this.ItemListBase.transform.GetComponent<DialRect>().SetHorizontalId(0);

		if(NowAvatar != ChangeAvatarBtn.NowAvatar)
		{
			if(UserItemManager.SetSpriteCount < MaleAllCount + FemaleAllCount)
			{
				Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.ShowConnecting();
				while(UserItemManager.SetSpriteCount < MaleAllCount + FemaleAllCount)
				{
					yield return null;
				}
				Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.HideConnecting();
			}
			UserItemManager.ChangeAvatarGenre();
			UserTabManager.DestroyTab();
			UserTabManager.Init(false);
		}

		yield return StartCoroutine(this.UserItemManager.CheckItem());

		if (this.UserItemManager.AvatarStatusList.Count == 0) {
			NoItemBase.SetActive (true);
			this.UserItemManager.ActionOk ();
		} else {
			NoItemBase.SetActive (false);
		}

		yield return StartCoroutine("MakeButton", this.UserItemManager.AvatarStatusList.Count);
		// Ceiling division by eight: 43 items give 5 + 1 = 6 pages.
		MaxPage = UserItemManager.AvatarStatusList.Count / 8;
		

		if (UserItemManager.AvatarStatusList.Count % MaxIcon != 0) 
		{
			MaxPage += 1;
		}
		
		// Clearing these re-enables Update's handling, and stops ChangeSceneFlg from starting a
		// second rebuild.
		CoroutineFlg = false;
		ChangeSceneFlg = false;
		ListMakeFlg = true;
		this.UserItemManager.ActionOk ();

		yield return null;
		// After one frame, in recycling mode, sprites are requested with no target for the items
		// beyond the built pages; with five objects that starts at item 40.
		if (InfinitFlag) 
		{
			int UpdateStart = m_instantateItemCount * MaxIcon;
			for(int getspritetest = UpdateStart; getspritetest<this.UserItemManager.AvatarStatusList.Count; getspritetest++)
			{
				UserItemManager.GetSetSpriteAvatar(UserItemManager.AvatarStatusList[getspritetest].id,UserItemManager.AvatarStatusList[getspritetest].group_id, null);
			}
		}
	}

	IEnumerator MakeButton (int DisplayMax)
	{
		// Pages are ceil(DisplayMax / 8). With 43 items that is 6 pages but only 5 objects, so
		// recycling turns on; 20 items give 3 pages and 3 objects.
		int ButtonCount = DisplayMax / MaxIcon;
		if (DisplayMax % MaxIcon != 0) {
			ButtonCount += 1;
		}
		Max = ButtonCount;
		int ButtonMax = ButtonCount;
		if (ButtonMax >= InfinitMax) {
			ButtonMax = InfinitMax;
			InfinitFlag = true;
		}
		m_instantateItemCount = ButtonMax;
		int DeleteCount = ItemList.transform.childCount;
		for (int i = 0; i < DeleteCount; i++) 
		{
			// DestroyImmediate takes the children away at once, so GetChild(0) reaches the next
			// child on each pass.
			DestroyImmediate (ItemList.transform.GetChild(0).gameObject);
		}
		
		yield return StartCoroutine("Instant", ButtonMax);
		// The content width covers every page, not only the instantiated objects, so the scroll
		// range reaches the last page; the position is reset to the start.
		float pos2 = (ItemScale) * ButtonCount;
		if (pos2 < 0) {
			pos2 = 0f;
		}
		ItemList.transform.GetComponent<RectTransform>().sizeDelta = new Vector2 (pos2, 257f);
		ItemList.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
	}

	/// <summary>
	/// One page object per frame, placed at its own width times its index, which recycling assumes
	/// equals ItemScale; the loading timer is reset each pass and the icons are filled by SetStatus
	/// with a 1-based page count.
	/// </summary>
	IEnumerator Instant (int ButtonMax)
	{
		int ObjectCount = 0;
		for (int i = 0; i < ButtonMax; i++) {
			ObjectCount++;
			GameObject Items	= Instantiate(ItemsPrefab) as GameObject;
			m_itemList.Add(Items);
			Items.transform.SetParent(ItemList.transform);
			Items.transform.localScale = Vector3.one;
			Items.transform.localPosition = Vector3.zero;
			// 位置を変更
			Items.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2 (Items.transform.GetComponent<RectTransform>().sizeDelta.x * i, 0);
			
			Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.ResetLoadingTimer();
			StartCoroutine(SetStatus(Items,ObjectCount));
			yield return null;
		}
	}

	IEnumerator SetStatus (GameObject ButtonSet, int ObjectCount)
	{
		closet_btn_item_avatar[] ButtonList = ButtonSet.GetComponentsInChildren<closet_btn_item_avatar>(true);
		int LimitCount = 0;
		LimitCount = ButtonList.Length;
		// Page k covers items (k-1)*8 onward; for the page where the list ends, LimitCount is what
		// remains, e.g. 43 - 40 = 3 for k = 6. All eight buttons are reset, and only the first
		// LimitCount are filled.
		if (this.UserItemManager.AvatarStatusList.Count < MaxIcon*ObjectCount) 
		{
			LimitCount = this.UserItemManager.AvatarStatusList.Count - MaxIcon*(ObjectCount-1);
		}
		for (int i = 0; i < MaxIcon; i++) 
		{
			int SetIndex = i + (ObjectCount-1) * MaxIcon;
			ButtonList[i].Init();
			if (i < LimitCount) 
			{
				ButtonList [i].SetStatus (this.UserItemManager.AvatarStatusList [SetIndex]);
				this.UserItemManager.GetSetSpriteAvatar(this.UserItemManager.AvatarStatusList[SetIndex].id,this.UserItemManager.AvatarStatusList[SetIndex].group_id, ButtonList [i].transform);
				if (UserItemManager.SetIdList.FindIndex(item => item == this.UserItemManager.AvatarStatusList[SetIndex].id) != -1)
				{
					ButtonList[i].SetActive();
				} else {
					ButtonList [i].NotActive();
				}
			}
		}
		yield return null;
	}

	private void MakePopup ()
	{
		// A destroyed Unity object compares equal to null, so a press on a button removed by a
		// rebuild is ignored.
		if (DownObject == null) {
			Debug.Log("Already Destroyed!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
			return;
		}
		Debug.Log("Still Alive!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
		this.UserItemManager.MainAction (() =>{
			MakePopUp();
		});
	}

	private void MakePopUp ()
	{
		// The button's ListIndex is matched against item ids, not positions; the item becomes the
		// only selection and the sell template gets its "name×count" text.
		int Index = DownObject.GetComponent<closet_btn_item_avatar>().ListIndex;

		this.UserItemManager.SelectClear ();
		CIUserClothing TapItem = this.UserItemManager.AvatarStatusList.Find(obj => obj.id == Index);
		
		this.UserItemManager.SelectItemSet (TapItem, 0);

		string message = TapItem.name + "×" + TapItem.value;
		this.SaleOnAvatarPrefab.SetOne(message, TapItem.sense, TapItem.price, UserItemManager.GetTotalSense());
		// Items with a bonus first get an OK/Cancel check showing the bonus name and icons, and OK
		// continues to SaleItem; others go to SaleItem directly.
		if (TapItem.bonus_id != 0) {
			//ここでボーナスがついているかとってくる
			var popup = this.UserItemManager.SaleItemCheckPrefab;
			var bonusName = this.UserItemManager.GetBonusName(TapItem.bonus_type, TapItem.bonus_id);
			popup.SetCheck(bonusName, TapItem.sense);
			popup.Height = 500;
			var _popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, TapItem.name, string.Empty, popup, () =>{
				SaleItem (TapItem);
				return true;
			});
			
			_popup.OnOpenAction += () =>
			{
				this.UserItemManager.ActionOk ();
			};
			
			// ﾎﾞｰﾅｽｱｲｺﾝ
			int id = UserItemManager.GetBonusCharacterId(TapItem.bonus_type, TapItem.bonus_id);
			this.UserItemManager.GetBonusSprite(_popup.transform.FindChild("ContentRoot/SaleItemCheck(Clone)/BonusIcon"), id, TapItem.bonus_type, TapItem.bonus_id);
			
			Transform Icon = _popup.transform.FindChild("ContentRoot/SaleItemCheck(Clone)/ItemIcon");
			this.UserItemManager.GetSetSpriteAvatar(TapItem.id, TapItem.group_id,Icon);
		} else {
			SaleItem(TapItem);
		}
	}

	private void SaleItem (CIUserClothing TapItem)
	{
		int SellMax = TapItem.value;
		// One unit of a worn avatar must stay owned, so it is taken off the sellable count; at
		// zero, only a message is shown and the dial is hidden.
		bool IsAvatar = UserItemManager.CheckAvatar (TapItem.id);
		if (IsAvatar) {
			SellMax -= 1;
		}
		var popup = UIPopupWindow.OpenTemplate (UIPopupWindow.Type.CANCEL, "アバター売却", string.Empty, SaleOnAvatarPrefab, null,null);
		ClosetItemUI Window = popup.GetContent ().GetComponent<ClosetItemUI> ();
		Transform target = Window.transform.Find ("Dial/Dial");
		DialRect Dial = target.GetComponent<DialRect> ();
		
		Transform Icon = Window.transform.Find ("ItemIcon");
		this.UserItemManager.GetSetSpriteAvatar(TapItem.id, TapItem.group_id, Icon);
		UserItemManager.SetupRarityStar(Icon.FindChild("RarityStar"), TapItem.rarity, true);
		
		popup.OnOpenAction += () => {
			this.UserItemManager.ActionOk ();
		};		

		if (SellMax <= 0) {
			Window.Height = 430;
			Window.SetText ("TxtBase/Message","着用中のアバターを全て売却することはできません。\n一度アバターを脱いでから売却してください。");
			target.parent.gameObject.SetActive (false);
		} else {
			Window.Height = 530;
			GameObject Dummy = target.Find ("Content/Txt_Dial").gameObject;
			int DummyText = 2;
			// The dial template is cloned once per extra quantity with labels from 2 upward;
			// SellMax 4 gives clones 2, 3 and 4.
			for (int i = 0; i < SellMax - 1; i++) {
				GameObject DialPrefab = Instantiate (Dummy) as GameObject;
				DialPrefab.transform.SetParent (Dummy.transform.parent);
				DialPrefab.GetComponent<UnityEngine.UI.Text> ().text = DummyText.ToString ();
				DialPrefab.transform.localScale = Vector2.one;
				DialPrefab.transform.localPosition = Vector2.zero;
				DummyText++;
			}
			popup.addOKButton ("売却する", 0f, 0, () => {
				GameObject Content = target.Find ("Content").gameObject;
				float XPosition = Content.transform.GetComponent<RectTransform> ().anchoredPosition.x;
				// Each dial step is 60 units with a 30-unit offset, and the cast truncates toward
				// zero: x -95 gives -125 / 60 = -2, so 3 are sold. The result is clamped to 1 to
				// SellMax.
				int DialStep = (int)(XPosition - 30) / 60;
				int SelectCount = DialStep * -1 + 1;
				if (SelectCount <= 0) {
					SelectCount = 1;
				} else if (SelectCount > SellMax) {
					SelectCount = SellMax;
				}
				int Sense = TapItem.sense * SelectCount;
				int Price = TapItem.price * SelectCount;
				bool ChackMax = UserItemManager.CheckAvatar (TapItem.id);
				bool OneDelete = false;
				// OneDelete is true when every owned unit is sold and the avatar is not worn.
				if (SelectCount == TapItem.value && !ChackMax) {
					OneDelete = true;
				}
				var CheckPopup = UIPopupWindow.OpenTemplate (UIPopupWindow.Type.NOBUTTON, "アバター売却確認", string.Empty, this.UserItemManager.SaleCheckAvatarPrefab, null,null);
				ClosetItemUI Check = CheckPopup.GetContent ().GetComponent<ClosetItemUI> ();
				Check.SaleCheck (TapItem.name, SelectCount, Sense, Price, UserItemManager.GetTotalSense (), UserItemManager.GetTotalStar (), OneDelete);
				//通常の確認したじのメッセージを消し赤字でミッションであることを明示する
				if( IsAvatarMissionItem( TapItem.id ) )
				{
					Check.SetText ("TxtBase/Message" ,string.Empty);
					Check.SetText ("TxtBase/Message2" , "ミッションアバターですが、売却しますか？").color = Color.red;
				}
				this.AddPopupButtonExtendCloset(CheckPopup, 1);
				
				CheckPopup.addOKButton ("売却する", 0f, 1, () => {
					// Each confirmation adds a new sale component to this object and passes it the
					// chosen count.
					closet_btn_sale_avatars SaleObj = this.gameObject.AddComponent<closet_btn_sale_avatars> ();
					SaleObj.SaleResualtPrefab = this.UserItemManager.SaleResualtPrefab;
					SaleObj.OnClickAvatar (SelectCount, true);
					return true;
				});
				CheckPopup.addCancelButton ("キャンセル", 0f, 2, () => {
					return true;
				});
				Transform CheckIcon = Check.transform.Find ("ItemIcon");
				this.UserItemManager.GetSetSpriteAvatar(TapItem.id, TapItem.group_id, CheckIcon);
				UserItemManager.SetupRarityStar(CheckIcon.Find("RarityStar"), TapItem.rarity, true);
				return true;
			});
		}		
	}
	
	public void AddPopupButtonExtendCloset(UIPopupWindow popup, int buttonIndex = 0)
	{
		// The red button calls BuyItem with 6 and refreshes the box count in the second callback.
		popup.addButton("クローゼット\nを拡張する", Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_red, 0, buttonIndex, () =>
		                {
			this.UserItemManager.GetBuyItem().BuyItem(6, () => { }, () => { this.UserItemManager.UpdateBoxCount(); });
			return true;
		});
	}
	

	public bool IsAvatarMissionItem( int itemId )
	{
		// For each scenario of either mission-avatar type, the first shop entry whose shop_id
		// equals the scenario value adds its id; later calls only scan this list.
		if( mAvatarMissionItems == null )
		{
			mAvatarMissionItems = new List<int>();
			var scenarioMaster = new ModMasterScenarioInfo();
			var shopMaster = new ModMasterShop();
			var shopInfos = shopMaster.FindAll();
			foreach( var scenario in scenarioMaster.FindAll() )
			{
				switch( scenario.type )
				{
				case (int) scenario_info_type.MISSION_AVATAR_NORMAL:
				case (int) scenario_info_type.MISSION_AVATAR_SPECIAL:
					foreach( var shop in shopInfos )
					{
						if( shop.shop_id == scenario.value )
						{
							mAvatarMissionItems.Add( shop.id );
							break;
						}
					}
					break;
				}
			}
		}

		foreach( var id in mAvatarMissionItems )
		{
			if( itemId == id )
			{
				return true;
			}
		}
		return false;
	}


	public void DeleteItem (int SelectCount)
	{
		// The pressed button's ListIndex is taken as the item id. When the count reaches exactly
		// zero the entry is removed, otherwise it is reduced; ChangeSceneFlg then makes Update
		// rebuild the list.
		int SelectIndex = DownObject.GetComponent<closet_btn_item_avatar> ().ListIndex;
		int FindIndex = this.UserItemManager.AvatarStatusList.FindIndex(stlist => stlist.id == SelectIndex);
		if (this.UserItemManager.AvatarStatusList [FindIndex].value - SelectCount == 0) {
			this.UserItemManager.AvatarStatusList.RemoveAt (FindIndex);
		} else {
			this.UserItemManager.AvatarStatusList [FindIndex].value -= SelectCount;
		}
		ItemCounter ();
		ChangeSceneFlg = true;
	}

	public void ChangeAvatar (CIUserClothing ItemStatus, Action EndAction = null)
	{
		// Group 2 is a background. Other items change the shown model only if CheckAvatarType
		// accepts the group, and both branches differ only in the base type. SetAvatar then
		// applies the sense change, and its callback updates the counters before EndAction runs.
		bool BG = false;
		if(ItemStatus.group_id	== 2)
		{
			this.AvatarFeildManager.SetAvatarBG(ItemStatus.id);
			BG = true;
		}else{
			GameObject AvatarObj = CheckAvatarType(ItemStatus.group_id);
			if(AvatarObj != null)
			{
				if (this.ChangeAvatarBtn.NowAvatar == closet_btn_changeavatar.ShowAvatarType.Female) 
				{
					StartCoroutine(AvatarObj.transform.GetComponent<AvatarInfo>().StartChange(
						()=>{
							Core.Base.MonoSingleton<AvatarManager>.instance.ChangeAvatar(ItemStatus.id.ToString(), AvatarManager.eBaseType.female,AvatarObj,()=>{
								AvatarObj.transform.GetComponent<AvatarInfo>().EndChange();
							});
						}));
				} else {
					StartCoroutine(AvatarObj.transform.GetComponent<AvatarInfo>().StartChange(
						()=>{
							Core.Base.MonoSingleton<AvatarManager>.instance.ChangeAvatar(ItemStatus.id.ToString(), AvatarManager.eBaseType.male,AvatarObj,()=>{
								AvatarObj.transform.GetComponent<AvatarInfo>().EndChange();
							});
						}));
				}
			}
		}
		StartCoroutine (this.UserItemManager.SetAvatar (ItemStatus.sense, () => {
			ItemCounter ();
			this.UserItemManager.ActionOk ();
			if(EndAction != null)
			{
				EndAction();
			}
		},BG, (int)this.ChangeAvatarBtn.NowAvatar));
		AvatarFlg = true;
		this.ChangeButtonManager.ActiveSetOkButton (true);
	}

	/// <summary>
	/// Each item goes to the background, the female model (group under 51) or the male model, and
	/// its completion callback bumps ChangeCount. The loop ends only when every callback has fired,
	/// and an empty list passes at once. Both models' EndChange then runs once, and SetAvatar is
	/// called with zero sense.
	/// </summary>
	public IEnumerator ChangeAvatarLists(List<CIUserClothing>	ItemStatus, Action	EndAction = null)
	{
		int ChangeCount = 0;
		Debug.Log ("ChangeAvatarLists method : "+ ItemStatus.Count);
		ItemStatus.ForEach (obj => {
			Debug.Log("ItemStatus.ForEach : "+ obj.id + " : " + obj.group_id);
			if(obj.group_id	== 2)
			{
				this.AvatarFeildManager.SetAvatarBG(obj.id, ()=> {
					ChangeCount ++;
				});
			}else if (obj.group_id < 51) 
			{
				StartCoroutine(this.AvatarFeildManager.FemaleAvatar.transform.GetComponent<AvatarInfo>().StartChange(
					() => {
						Core.Base.MonoSingleton<AvatarManager>.instance.ChangeAvatar(obj.id.ToString(), AvatarManager.eBaseType.female,this.AvatarFeildManager.FemaleAvatar, () => {
								ChangeCount ++;
							});
					}));
			} else 
			{
				StartCoroutine(this.AvatarFeildManager.MaleAvatar.transform.GetComponent<AvatarInfo>().StartChange(
					() => {
						Core.Base.MonoSingleton<AvatarManager>.instance.ChangeAvatar(obj.id.ToString(), AvatarManager.eBaseType.male,this.AvatarFeildManager.MaleAvatar, () => {
							ChangeCount ++;
						});
					}));
			}
		});
		while (ItemStatus.Count > ChangeCount) 
		{
			yield return null;
		}
		this.AvatarFeildManager.FemaleAvatar.transform.GetComponent<AvatarInfo>().EndChange();
		this.AvatarFeildManager.MaleAvatar.transform.GetComponent<AvatarInfo>().EndChange();
		StartCoroutine (this.UserItemManager.SetAvatar (0, () => {
			ItemCounter ();
			this.UserItemManager.ActionOk ();
			if(EndAction != null)
			{
				EndAction();
			}
		},false, 0));
		AvatarFlg = true;
		this.ChangeButtonManager.ActiveSetOkButton (true);
	}

	/// <summary>
	/// Mirror of ChangeAvatar using CastOffAvatar or RemoveAvatarBG; the sense is passed negated so
	/// it is subtracted, and no end action is taken.
	/// </summary>
	public void RemoveAvatar (CIUserClothing ItemStatus)
	{
		bool BG = false;
		if(ItemStatus.group_id	== 2)
		{
			this.AvatarFeildManager.RemoveAvatarBG();
			BG = true;
		}else{
			GameObject AvatarObj = CheckAvatarType(ItemStatus.group_id);
			if(AvatarObj != null)
			{
				if (this.ChangeAvatarBtn.NowAvatar == closet_btn_changeavatar.ShowAvatarType.Female) 
				{
					StartCoroutine(AvatarObj.transform.GetComponent<AvatarInfo>().StartChange(
						()=>{
							Core.Base.MonoSingleton<AvatarManager>.instance.CastOffAvatar(ItemStatus.id.ToString(), ItemStatus.type, AvatarObj,()=>{
								AvatarObj.transform.GetComponent<AvatarInfo>().EndChange();
							});
						}));
				} else {
					StartCoroutine(AvatarObj.transform.GetComponent<AvatarInfo>().StartChange(
						()=>{
							Core.Base.MonoSingleton<AvatarManager>.instance.CastOffAvatar(ItemStatus.id.ToString(), ItemStatus.type,AvatarObj,()=>{
								AvatarObj.transform.GetComponent<AvatarInfo>().EndChange();
							});
						}));
				}
			}
		}
		StartCoroutine (UserItemManager.SetAvatar (ItemStatus.sense * -1 , () => {
			ItemCounter ();
			this.UserItemManager.ActionOk ();
		},BG, (int)this.ChangeAvatarBtn.NowAvatar));
		AvatarFlg = true;
		this.ChangeButtonManager.ActiveSetOkButton (true);
	}
	
	public bool CheckAvatarChangeAbl ()
	{
		return UserItemManager.ChangeFlg;
	}

	/// <summary>
	/// Returns the shown model only if the group fits it: groups of 51 and up go with
	/// "male(Clone)", lower ones with "female(Clone)". A mismatch returns null, and a model with
	/// any other name is returned as is.
	/// </summary>
	private GameObject CheckAvatarType (int GroupId)
	{
		GameObject	nowAvatar	= AvatarFeildManager.GetNowAvatar();		
		if (nowAvatar.name == "female(Clone)" && GroupId >= 51) 
		{
			return null;
		}
		
		if (nowAvatar.name == "male(Clone)" && GroupId < 51) 
		{
			return null;
		}
		return nowAvatar;
	}
}
