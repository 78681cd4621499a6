/*
 * Runs the avatar shop's item list: it builds rows of four item buttons from
 * ShopItemManager.AvatarStatusList, keeps a selected item and its detail panel, and opens a detail
 * popup on a long press. The SetButton coroutine rebuilds the list whenever the genre tab, the
 * star/jewel filter, the sort order or the shown avatar changes; CoroutineFlg blocks a second
 * rebuild and blocks scrolling while one runs. Once every loading flag is set, Update does a
 * one-time scene setup, which may replay a purchase stored under HashKeyShopAvatar. When there are
 * ten or more rows, only ten row objects exist, and they are recycled as the list is dragged.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using Core.Base;
using Core.Scene;

public class ShopItemListManagerAvatar : MonoBehaviour
{

	private const string HashKeyShopAvatar = "SHOP_BUY_AVATAR";
	private const int MaxGenre = 6;
	private const int MaxIcon = 4;
	private const float ButtonSize = 560f;
	private const float PushTimerLimit = 0.5f;
	private const int ALL = 0;
	/// <summary>
	/// Most row objects ever created; a list this long or longer switches to recycling.
	/// </summary>
	private const int ItemListMax = 5 * 2;
	private const int ScrollPoint = 5;

	[SerializeField] public GameObject ButtonSetPrefab;
	[SerializeField] public GameObject SelectFlamePrefab;
	[SerializeField] public BuyShopItemUI ItemDetailPrefab;
	[SerializeField] public BuyShopItemUI BuyUIPrefab;

	GameObject ItemManager;

	private ShopItemManager ShopItemManager;

	GameObject TabBase;
	GameObject ItemBase;
	GameObject SelectItemIcon;

	GameObject SelectName;
	GameObject SelectSense;
	GameObject SelectPrice;
	GameObject SelectHave;
	Image SelectPriceIcon;

	GameObject BuyBase;
	GameObject StatusBase;
	ShopTabManager TabManager;
	GameObject JewelToggle;
	GameObject StarToggle;

	Image StarCheck;
	Image StarJewel;

	GameObject ItemButtonList;
	GameObject ItemButtonBase;
	GameObject SelectFlame;

	GameObject ButtonRight;
	GameObject ButtonLeft;

	GameObject NoItemBase;

	ShopAvatarTryonManager ShopAvatarTryonManager;
	/// <summary>
	/// The item shown in the detail panel and marked with the selection frame; Update compares its
	/// shop_id with OldTapIndex to find out that a new item was tapped.
	/// </summary>
	public CIMstShop TapStatus = new CIMstShop();

	private DialRect Dial;
	private shop_btn_changeavatar ChangeAvatarBtn;
	private ShopSortManegaerAvatar SortBase;

	private FlashButton BuyButtonFlash;

	public Sprite TapIcon;
	public Transform TapObject = null;
	private int OldTapIndex = 0;
	int MaxPage = 5;
	int NowGenre = 0;
	Sprite DisplayIcon = null;
	public shop_btn_itemicon_avatar[] ButtonList;
	int Page;
	public bool CoroutineFlg;
	shop_btn_changeavatar.ShowAvatarType NowAvatar;
	int GenreCount;
	bool InfinitFlag;

	float DownTimer = 0f;
	public bool ButtonDown;
	public Transform DownObject = null;

	/// <summary>
	/// Total shift applied by recycling, in multiples of ItemScale, so the recycle checks measure
	/// the drag relative to the current row layout.
	/// </summary>
	private float m_diffPreFramePosiiton = 0f;
	private float ItemScale = 560f;
	/// <summary>
	/// Pooled row objects in left-to-right order; recycling moves entries between its ends.
	/// </summary>
	private readonly List<GameObject> m_itemList = new List<GameObject>();
	/// <summary>
	/// Number of row objects actually created, capped at ItemListMax.
	/// </summary>
	private int m_instantateItemCount = 0;
	/// <summary>
	/// Logical row index of the leftmost pooled object.
	/// </summary>
	private int m_currentItemNo = 0;
	/// <summary>
	/// Total rows needed for the current list, that is, item count divided by four, rounded up.
	/// </summary>
	int Max;
	public Sprite IconStar;
	public Sprite IconJewel;
	public bool ChangeFlg = false;
	public bool SceneMakeFlg = false;
	bool ListMakeFlg = false;
	bool LastBuyFlg = false;
	int NowType = 0;
	int OldType = 0;
	string BuyLastItem = null;
	private int MaleAllCount;
	private int FemaleAllCount;

	// Use this for initialization
	void Start()
	{
		// Manager の参照を更新
		ItemManager = GameObject.Find("ItemManager");
		this.ShopItemManager = ItemManager.GetComponent<ShopItemManager>();

		TabBase = GameObject.Find("TabBase");
		this.TabManager = TabBase.GetComponent<ShopTabManager>();

		ItemBase = GameObject.Find("ItemBase");
		SelectItemIcon = ItemBase.transform.FindChild("ItemIcon").gameObject;
		SelectName = ItemBase.transform.FindChild("Txt_ItemName").gameObject;
		SelectSense = ItemBase.transform.FindChild("SenseBG/SenseNum").gameObject;
		SelectPrice = ItemBase.transform.FindChild("PriceBG/PriceNum").gameObject;
		SelectHave = ItemBase.transform.FindChild("HaveBG/HaveNum").gameObject;
		SelectPriceIcon = ItemBase.transform.FindChild("PriceIcon").gameObject.transform.GetComponent<Image>();

		BuyBase = GameObject.Find("BuyBase");
		StatusBase = GameObject.Find("StatusBase");

		StarToggle = GameObject.Find("Check_Star");
		JewelToggle = GameObject.Find("Check_Jewel");
		StarCheck = StarToggle.transform.FindChild("Btn_Toggle/Check").GetComponent<Image>();
		StarJewel = JewelToggle.transform.FindChild("Btn_Toggle/Check").GetComponent<Image>();

		ItemButtonList = GameObject.Find("ItemButtonList");

		// The buy-all button shines only while the try-on list is non-empty (see ItemCounter).
		this.BuyButtonFlash = FlashButton.Create( this.BuyBase.transform.Find("Btn_Buyall"), FlashButton.Type.GLOSS );
		this.BuyButtonFlash.SetActive( false );

		this.NoItemBase = GameObject.Find("NoItemBase");
		this.NoItemBase.SetActive(false);

		this.SortBase = GameObject.Find("SortBase").GetComponent<ShopSortManegaerAvatar>();

		var ItemListBase = GameObject.Find("ItemListBase");
		this.ButtonRight = ItemListBase.transform.FindChild("Btn_Right").gameObject;
		this.ButtonLeft = ItemListBase.transform.FindChild("Btn_Left").gameObject;
		// The arrow handlers only recycle rows when the list is pooled; with fewer than ten rows a
		// click does nothing here.
		this.ButtonRight.GetComponent<Button>().onClick.AddListener(() =>
			{
				if (this.InfinitFlag)
				{
					this.InfinitSRight();
				}
			});
		this.ButtonLeft.GetComponent<Button>().onClick.AddListener(() =>
			{
				if (this.InfinitFlag)
				{
					this.InfinitSLeft();
				}
			});

		ItemButtonBase = GameObject.Find("ItemButtonBase");
		this.Dial = ItemButtonBase.transform.GetComponent<DialRect>();

		this.ShopAvatarTryonManager = GameObject.Find("AvatarBase").GetComponent<ShopAvatarTryonManager>();
		ChangeAvatarBtn = GameObject.Find("Btn_ChangeAvatar").GetComponent<shop_btn_changeavatar>();

		NowType = this.CheckType();
		Page = 1;
		ChangeFlg = false;
		OldTapIndex = 0;
		// Set before the coroutine starts so that Update does not begin a second rebuild in the
		// same frame.
		CoroutineFlg = true;
		StartCoroutine("SetButton");
		PageEdit();
		NowGenre = TabManager.NewGenre;
		OldType = NowType;
		// A stored purchase is kept only when the previous scene is "_ShopJewel", and Update
		// replays it later; otherwise the stale entry is deleted.
		if (CHash.isExistKey(HashKeyShopAvatar))
		{
			if (CHash.Get<string>(chash_key.PREV_SCENE) == "_ShopJewel")
			{
				LastBuyFlg = true;
			}
			else
			{
				CHash.Del(HashKeyShopAvatar);
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		NowPage();
		PageEdit();

		// Runs once, after the list is built and the avatar buttons and ShopItemManager report
		// that loading has finished; SceneMakeFlg is set first so the block cannot run again.
		if (!this.SceneMakeFlg && this.ListMakeFlg && this.ChangeAvatarBtn.FEndFlg && this.ChangeAvatarBtn.MEndFlg && this.ShopItemManager.SetSpriteEndFlg && this.ShopItemManager.GetFemaleAllFlg)
		{
			this.SceneMakeFlg = true;

			this.EditSelectItem();

			this.MaleAllCount = this.ShopItemManager.ReadMaleAvatar();
			this.FemaleAllCount = this.ShopItemManager.AvatarStatusList.Count;

			var Avatar = (GameObject)GameObject.Instantiate(this.ShopAvatarTryonManager.gameObject);
			Avatar.name = "AvatarBaseClone";
			Avatar.transform.localPosition = new Vector3(0f, -2000f, 0f);

			if (this.LastBuyFlg)
			{
				var LastBuyList = CHash.Get<string>(ShopItemListManagerAvatar.HashKeyShopAvatar);
				// The stored value is comma-separated: entry 0 picks single or multiple replay,
				// and the entries after it are shop_ids, which is why the loop starts at 1.
				var LastBuyItemList = LastBuyList.Split(',');

				List<CIMstShop> BuyItemList = new List<CIMstShop>();

				for (var i = 1; i < LastBuyItemList.Length; i++)
				{
					var TempItem = this.ShopItemManager.ShopItemMasterAllAvatar.Find(avatar => avatar.shop_id.ToString() == LastBuyItemList[i]);
					BuyItemList.Add(TempItem);
				}

				// Sorted by id, highest first, so the single-item branch replays the item with the
				// highest id.
				BuyItemList.Sort((status1, status2) => status2.id.CompareTo(status1.id));

				if (int.Parse(LastBuyItemList[0]) == 1)
				{
					this.ItemBase.transform.FindChild("Btn_Buying").GetComponent<shop_btn_buying_avatar>().SetEspecially(BuyItemList[0]);
					this.ItemBase.transform.FindChild("Btn_Buying").GetComponent<shop_btn_buying_avatar>().OnClick();
					CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
				}
				else
				{
					//マルチ
					StartCoroutine(this.ShopAvatarTryonManager.SetEspecially(BuyItemList));
				}
				CHash.Del(HashKeyShopAvatar);
			}
			else
			{
				//お風呂から戻ってきた場合
				if (CHash.Get<int>(chash_key.CLOSET_START_MALE_AVATAR) == 1)
				{
					this.ChangeAvatarBtn.OnClick();
				}
				CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
			}

		}
		//ジャンル変更・絞込み変更
		if (NowGenre != this.TabManager.NewGenre || OldType != this.CheckType() || ChangeFlg || NowAvatar != ChangeAvatarBtn.NowAvatar)
		{

			if (!CoroutineFlg)
			{
				//更新
				ListMakeFlg = false;
				Page = 1;
				ChangeFlg = false;
				CoroutineFlg = true;
				StartCoroutine(SetButton());
				NowGenre = TabManager.NewGenre;
				NowType = CheckType();
				OldType = NowType;
				NowAvatar = ChangeAvatarBtn.NowAvatar;
			}
		}

		// A press held for longer than PushTimerLimit (0.5 s) opens the item popup once; this
		// class only clears ButtonDown, and releasing resets the timer.
		if (ButtonDown)
		{
			DownTimer += Time.deltaTime;
			if (DownTimer > PushTimerLimit)
			{
				ButtonDown = false;
				DownTimer = 0f;
				MakePopup();
			}
		}
		else
		{
			DownTimer = 0f;
		}




		if (!CoroutineFlg)
		{
			// Tapping an icon replaces TapStatus; a different shop_id refreshes the detail panel,
			// and EditSelectItem then stores the new shop_id.
			if (TapStatus.shop_id != OldTapIndex)
			{
				EditSelectItem();
			}
		}


		if ((!this.CoroutineFlg) && this.InfinitFlag)
		{
			this.Dial.IsInfinityScrool = true;
			this.InfnitScroll();
		}
	}

	/// <summary>
	/// 継続ドラッグで無限回転のために継続して呼び出し
	/// </summary>
	private void InfnitScroll()
	{
		Vector2 vecNowPosition = Dial.velocity;

		if (vecNowPosition.x < 0)
		{
			this.InfinitSRight();
		}
		if (this.Dial.velocity.x > 0)
		{
			this.InfinitSLeft();
		}
	}

	/// <summary>
	/// Moves the leftmost row to the right end each time the content has been dragged more than
	/// five rows past the current shift. Example with ItemScale 560: x = -2850, shift 0 gives -2850
	/// &lt; -2800, so the shift becomes -560, the first object goes to 560 * (10 + 0) = 5600 and
	/// shows row 10, and m_currentItemNo becomes 1; then -2850 + 560 = -2290 ends the loop.
	/// </summary>
	void InfinitSRight()
	{
		while (ItemButtonList.transform.GetComponent<RectTransform>().anchoredPosition.x - this.m_diffPreFramePosiiton < -ItemScale * 5)
		{
			this.m_diffPreFramePosiiton -= ItemScale;

			GameObject firstObj = m_itemList[0];
			this.m_itemList.RemoveAt(0);
			this.m_itemList.Add(firstObj);

			var pos = ItemScale * (this.m_instantateItemCount + this.m_currentItemNo);
			firstObj.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(pos, 0);
			this.OnUpdateItem(this.m_currentItemNo + this.m_instantateItemCount, firstObj);
			this.m_currentItemNo++;
		}
	}

	/// <summary>
	/// The mirror of InfinitSRight: while the content sits right of the current shift and rows
	/// exist to the left, the last pooled object moves to the front and shows row m_currentItemNo,
	/// placed at ItemScale times that index.
	/// </summary>
	void InfinitSLeft()
	{
		while (ItemButtonList.transform.GetComponent<RectTransform>().anchoredPosition.x - this.m_diffPreFramePosiiton > 0 && this.m_currentItemNo > 0)
		{
			this.m_diffPreFramePosiiton += ItemScale;

			int lastIndex = this.m_instantateItemCount - 1;
			var lastObj = this.m_itemList[lastIndex];
			this.m_itemList.RemoveAt(lastIndex);
			this.m_itemList.Insert(0, lastObj);
			this.m_currentItemNo--;

			var pos = ItemScale * m_currentItemNo;
			lastObj.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(pos, 0);
			this.OnUpdateItem(this.m_currentItemNo, lastObj.gameObject);
		}
	}

	/// <summary>
	/// Fills a recycled row object with items itemCount*4 onward; rows outside 0..Max-1 are hidden.
	/// </summary>
	void OnUpdateItem(int itemCount, GameObject obj)
	{
		if (itemCount < 0 || itemCount >= this.Max)
		{
			obj.SetActive(false);
			return;
		}

		int NowButtonCount = itemCount * 4;

		int ButtonCount = 4;
		// Shortens the last row. Example: 42 items, itemCount 10 gives NowButtonCount 40, 44 >=
		// 42, so ButtonCount = 4 - (40 - 42 + 4) = 2.
		if (NowButtonCount + 4 >= this.ShopItemManager.AvatarStatusList.Count)
		{
			ButtonCount = NowButtonCount - ShopItemManager.AvatarStatusList.Count + 4;
			ButtonCount = 4 - ButtonCount;
		}

		obj.SetActive(true);
		var ButtonList = obj.GetComponentsInChildren<shop_btn_itemicon_avatar>(true);

		for (int i = 0; i < ButtonList.Length; i++)
		{
			ButtonList[i].Init();
		}

		// The selection frame belongs to whatever item this object showed before, so it is removed
		// and made again below only if the selected item lands in this row.
		if (this.SelectFlame != null && this.SelectFlame.transform.IsChildOf(obj.transform))
		{
			GameObject.DestroyImmediate(this.SelectFlame);
		}

		for (int i = 0; i < ButtonCount; i++)
		{
			this.SetImage(this.ShopItemManager.AvatarStatusList[NowButtonCount], ButtonList[i], NowButtonCount);
			this.ShopItemManager.GetSetSpriteAvatar(this.ShopItemManager.AvatarStatusList[NowButtonCount].id, this.ShopItemManager.AvatarStatusList[NowButtonCount].group_id, ButtonList[i].transform);
			if (this.TapStatus.id == ButtonList[i].Status.id)
			{
				this.SelectFlame = (GameObject)GameObject.Instantiate(SelectFlamePrefab) as GameObject;
				this.SelectFlame.transform.SetParent(ButtonList[i].transform);
				this.SelectFlame.transform.localScale = Vector2.one;
				this.SelectFlame.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			}
			NowButtonCount++;
		}
	}

	void NowPage()
	{
		// Turns the content's x offset into a 1-based page of ButtonSize width. Example: x =
		// -1200, so -1200 / 560 rounds to -2 and Page = 3.
		int Index = Mathf.RoundToInt(ItemButtonList.transform.GetComponent<RectTransform>().anchoredPosition.x / ButtonSize);
		this.Page = -Index + 1;
	}

	void PageEdit()
	{
		// MaxPage is the row count rounded up: 10 items give 2 full rows plus 1, so 3. An empty
		// list gives 0, which clamps Page to 0 and hides both arrows.
		MaxPage = GenreCount / MaxIcon;
		if (GenreCount % MaxIcon != 0) MaxPage++;
		if (Page > MaxPage) Page = MaxPage;
		if (Page >= MaxPage)
		{
			ButtonRight.GetComponent<Image>().enabled = false;
		}
		else
		{
			ButtonRight.GetComponent<Image>().enabled = true;
		}
		if (Page == 1 || Page == 0)
		{
			ButtonLeft.GetComponent<Image>().enabled = false;
		}
		else
		{
			ButtonLeft.GetComponent<Image>().enabled = true;
		}
	}

	//所持品数表示
	public void ItemCounter()
	{
		// Wear sense adds ShopItemManager's worn sense and the sense of the try-on set.
		StatusBase.transform.FindChild("HaveAvatar/HaveAvatarNum").GetComponent<Text>().text = this.ShopItemManager.GetHaveCount() + "/" + ShopItemManager.GetTotalClothingBox();
		StatusBase.transform.FindChild("AllStatus/AllStatusNum").GetComponent<Text>().text = this.ShopItemManager.GetTotalSense().ToString();
		int WearSense = this.ShopItemManager.GetWearSense() + this.ShopAvatarTryonManager.GetSetSense();
		StatusBase.transform.FindChild("ItemStatus/ItemStatusNum").GetComponent<Text>().text = WearSense.ToString();
		BuyBase.transform.FindChild("NeedJewel/JewelNum").GetComponent<Text>().text = string.Format("{0}個", this.ShopAvatarTryonManager.GetJewel());
		BuyBase.transform.FindChild("NeedStar/StarNum").GetComponent<Text>().text = string.Format("{0}個", this.ShopAvatarTryonManager.GetStar());
		this.BuyButtonFlash.SetActive( this.ShopAvatarTryonManager.GetTryList().Count > 0 );
	}

	/// <summary>
	/// Rebuilds the whole list. It resets recycling and selection, waits for sprite loading,
	/// switches avatar genre when needed, filters by the current tab, then creates the rows. It
	/// ends by clearing CoroutineFlg and calling ActionOk.
	/// </summary>
	private IEnumerator SetButton()
	{
		this.m_diffPreFramePosiiton = 0f;
		this.m_currentItemNo = 0;
		// Read before m_instantateItemCount is reset: the number of sprites the previous layout
		// requested, which must finish loading before any rows are destroyed.
		int prevSpriteCount = Mathf.Min(this.m_instantateItemCount * 4, this.ShopItemManager.AvatarStatusList.Count);
		this.m_instantateItemCount = 0;
		this.Dial.IsInfinityScrool = false;
		this.InfinitFlag = false;
		this.OldTapIndex = 0;
		this.m_itemList.Clear();
		this.TapStatus = new CIMstShop();
		TapObject = null;
		this.SortBase.SortReset();
		Dial.SetHorizontalId(0, true);

		if (this.ShopItemManager.SetSpriteCount < prevSpriteCount)
		{
			CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting();
			while (this.ShopItemManager.SetSpriteCount < prevSpriteCount)
			{

				yield return null;
			}
			CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
		}

		// Update sets NowAvatar only after this coroutine has started, so a check reached before
		// any yield still sees the previous avatar. Switching needs the sprites for both male and
		// female lists, so it waits for all of them.
		if (this.NowAvatar != this.ChangeAvatarBtn.NowAvatar)
		{
			if (ShopItemManager.SetSpriteCount < MaleAllCount + FemaleAllCount)
			{
				CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting();
				while (this.ShopItemManager.SetSpriteCount < MaleAllCount + FemaleAllCount)
				{
					yield return null;
				}
				CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
			}
			ShopItemManager.ChangeAvatarGenre();

			this.TabManager.DestroyTab();
			this.TabManager.Init();

			this.InitSelectItem();
		}


		yield return StartCoroutine(ShopItemManager.CheckItem());

		ShopItemManager.SelectList(this.TabManager.NewGenre);

		GenreCount = ShopItemManager.AvatarStatusList.Count;
		// An empty result shows NoItemBase in place of the detail panel.
		if (GenreCount == 0)
		{
			this.NoItemBase.SetActive(true);
			this.ItemBase.SetActive(false);
		}
		else
		{
			this.NoItemBase.SetActive(false);
			this.ItemBase.SetActive(true);
		}

		yield return StartCoroutine("MakeButton", GenreCount);

		this.ItemCounter();
		this.CoroutineFlg = false;

		this.ListMakeFlg = true;

		this.ShopItemManager.ActionOk();

		yield return null;
	}

	/// <summary>
	/// Works out the row count for DisplayMax items, replaces every existing row object, sizes the
	/// content to all rows and turns on recycling for ten or more rows. Example: 42 items give 11
	/// rows, capped at 10 objects with InfinitFlag set, and width 6160.
	/// </summary>
	IEnumerator MakeButton(int DisplayMax)
	{
		var ButtonCount = DisplayMax / MaxIcon;

		if (DisplayMax % MaxIcon != 0) ButtonCount++;

		var ButtonMax = ButtonCount;
		Max = ButtonCount;

		if (ButtonMax >= ItemListMax)
		{
			ButtonMax = ItemListMax;
			this.InfinitFlag = true;
		}

		this.m_instantateItemCount = ButtonMax;

		var DeleteCount = ItemButtonList.transform.childCount;
		// Always destroys child 0: DestroyImmediate detaches it at once, so the next child moves
		// down to index 0.
		for (var i = 0; i < DeleteCount; i++)
		{
			GameObject.DestroyImmediate(ItemButtonList.transform.GetChild(0).gameObject);
		}

		yield return StartCoroutine("Instant", ButtonMax);

		var pos = ItemScale * ButtonCount;
		if (pos < 0f)
		{
			pos = 0f;
		}

		ItemButtonList.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(pos, 142f);
		ItemButtonList.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

		// When pooled, sprites for items past the created rows (from index 40 onward) are
		// requested with no target transform, ahead of recycling.
		if (this.InfinitFlag)
		{
			int CountMax = this.m_instantateItemCount * 4;
			for (int i = CountMax ; i < this.ShopItemManager.AvatarStatusList.Count ; i++)
			{
				this.ShopItemManager.GetSetSpriteAvatar(this.ShopItemManager.AvatarStatusList[i].id, this.ShopItemManager.AvatarStatusList[i].group_id, null);
			}
		}
	}

	/// <summary>
	/// Creates one row object per frame. Each is placed at its own width times its index and filled
	/// by SetStatus with a 1-based row number.
	/// </summary>
	IEnumerator Instant(int ButtonMax)
	{
		int ObjectCount = 0;

		for (int i = 0; i < ButtonMax; i++)
		{
			ObjectCount++;
			GameObject ButtonSet = (GameObject)GameObject.Instantiate(ButtonSetPrefab) as GameObject;
			this.m_itemList.Add(ButtonSet);

			ButtonSet.name = ButtonSet.name + i;
			ButtonSet.transform.SetParent(ItemButtonList.transform);
			ButtonSet.transform.localScale = Vector3.one;
			ButtonSet.transform.localPosition = Vector3.zero;

			var pos = ButtonSet.transform.GetComponent<RectTransform>().sizeDelta.x * i;
			ButtonSet.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(pos, 0);

			StartCoroutine(SetStatus(ButtonSet, ObjectCount));
			yield return null;
		}
	}

	/// <summary>
	/// Fills one row with up to four items, starting at (ObjectCount - 1) * 4. The last row is
	/// limited to the rest: 10 items and row 3 give LimitCount = 10 - 8 = 2. Unused buttons are
	/// still reset by Init.
	/// </summary>
	IEnumerator SetStatus(GameObject ButtonSet, int ObjectCount)
	{
		shop_btn_itemicon_avatar[] ButtonList = ButtonSet.GetComponentsInChildren<shop_btn_itemicon_avatar>(true);

		int LimitCount = 0;
		LimitCount = ButtonList.Length;


		if (ShopItemManager.AvatarStatusList.Count < MaxIcon * ObjectCount)
		{
			LimitCount = ShopItemManager.AvatarStatusList.Count - (MaxIcon * (ObjectCount - 1));
		}

		for (int i = 0; i < MaxIcon; i++)
		{
			int index = i + ((ObjectCount - 1) * MaxIcon);

			ButtonList[i].Init();

			if (i < LimitCount)
			{
				this.SetImage(this.ShopItemManager.AvatarStatusList[index], ButtonList[i], i);
				this.ShopItemManager.GetSetSpriteAvatar(this.ShopItemManager.AvatarStatusList[index].id, this.ShopItemManager.AvatarStatusList[index].group_id, ButtonList[i].transform);
			}
		}


		// The first row selects the list's first item and its first button, so a rebuilt list
		// always opens with that item shown.
		if (ObjectCount == 1)
		{
			TapStatus = ShopItemManager.AvatarStatusList[0];
			TapObject = m_itemList[0].transform.GetChild(0);
			Debug.Log("tap id : " + TapStatus.id);
			EditSelectItem();
		}

		yield return null;
	}

	//アイコンのイメージをセット
	void SetImage(CIMstShop status, shop_btn_itemicon_avatar ButtonList, int Number)
	{
		Image img = ButtonList.transform.GetComponent<Image>();
		img.color = new Color(255f, 255f, 255f, 255f);
		ButtonList.SetStatus(status);
		ButtonList.transform.GetComponent<Button>().enabled = true;
	}

	//人参・ジュエルチェック
	public int CheckType()
	{
		if (StarCheck.enabled)
		{
			if (StarJewel.enabled)
			{
				return 0;
			}
			else
			{
				return 1;
			}
		}
		else
		{
			if (StarJewel.enabled)
			{
				return 2;
			}
			else
			{
				if (NowType == 1)
				{
					StarCheck.enabled = true;
				}
				else
				{
					StarJewel.enabled = true;
				}
				ShopItemManager.ActionOk();
				return NowType;
			}
		}
	}

	//並び順一覧から選択
	public void SortTypeSet(sort_type Sort)
	{
		ShopItemManager.SortTypeSet(Sort);
		// Only flags the change; Update rebuilds the list on a later frame.
		ChangeFlg = true;
	}

	//商品確認
	public void EditSelectItem()
	{
		// Recording the shop_id first stops Update from calling this again for the same tap.
		OldTapIndex = TapStatus.shop_id;
		GameObject.DestroyImmediate(this.SelectFlame);

		//元にもどす
		if (ShopItemManager.AvatarStatusList.Count == 0)
		{
			InitSelectItem();
			ItemBase.SetActive(false);
		}
		else
		{
			ItemBase.SetActive(true);
			SelectItemIcon.transform.GetComponent<Image>().enabled = true;
			this.ShopItemManager.GetSetSpriteAvatar(TapStatus.id, TapStatus.group_id, SelectItemIcon.transform);

			SelectPrice.GetComponent<Text>().text = string.Format("{0}個", TapStatus.money);
			SelectSense.transform.GetComponent<Text>().text = TapStatus.sense.ToString();
			SelectName.transform.GetComponent<Text>().text = TapStatus.name;
			SelectHave.transform.GetComponent<Text>().text = this.ShopItemManager.GetItemCount(TapStatus.id).ToString();

			// Only money types 1 and 2 change the price icon; any other value keeps the previous
			// sprite.
			switch (TapStatus.money_type)
			{
			case 2:
				SelectPriceIcon.sprite = IconJewel;
				break;
			case 1:
				SelectPriceIcon.sprite = IconStar;
				break;
			}



			this.SelectFlame = (GameObject)GameObject.Instantiate(SelectFlamePrefab) as GameObject;
			this.SelectFlame.transform.SetParent(this.TapObject);
			this.SelectFlame.transform.localScale = Vector2.one;
			this.SelectFlame.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		}
		this.ShopItemManager.ActionOk();
	}

	private void InitSelectItem()
	{
		SelectItemIcon.transform.GetComponent<Image>().enabled = false;
		SelectItemIcon.transform.GetComponent<Image>().sprite = null;
		SelectPrice.GetComponent<Text>().text = string.Empty;
		SelectSense.transform.GetComponent<Text>().text = string.Empty;
		SelectName.transform.GetComponent<Text>().text = string.Empty;
		SelectHave.transform.GetComponent<Text>().text = string.Empty;
	}

	//ポップアップ呼出
	private void MakePopup()
	{
		// The popup is built inside ShopItemManager.MainAction as a callback instead of directly.
		this.ShopItemManager.MainAction( () =>
			{
				this.MakePopUp();
			});
	}

	private void MakePopUp()
	{
		// The pressed icon may have been destroyed by a rebuild or a recycle during the hold;
		// ActionOk is still called on this path.
		if (DownObject == null)
		{
			Debug.Log("Already Destroyed!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
			this.ShopItemManager.ActionOk();
			return;
		}

		var status = DownObject.GetComponent<shop_btn_itemicon_avatar>().Status;

		var popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, status.name, string.Empty, this.ItemDetailPrefab);

		var itemDetail = popup.GetContent().GetComponent<BuyShopItemUI>();
		itemDetail.SetItemDetail(status.sense, status.bonus_id);

		var iconTrans = itemDetail.cachedTransform.Find("ItemIcon");
		this.ShopItemManager.GetSetSpriteAvatar(status.id, status.group_id, iconTrans);
		UserItemManager.SetupRarityStar(iconTrans.Find("RarityStar"), status.rarity, true);

		// Each path through MakePopUp reaches ActionOk, either at once or when this popup closes.
		popup.OnCloseAction += (obj) =>
			{
				this.ShopItemManager.ActionOk();
			};
	}
}
