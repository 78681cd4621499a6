/*
 * Builds and runs the interior shop's item list: it reads the filtered, sorted entries from
 * ShopItemManager, lays them out as horizontal sets of four icon buttons, and rebuilds the list
 * whenever the genre tab, the star/jewel toggles or the sort order change. Start caches scene
 * objects by name and launches the SetButton coroutine, which waits for pending sprite loads,
 * refreshes the data, then calls MakeButton and Instant to create the sets. While a rebuild runs,
 * CoroutineFlg blocks another rebuild and infinite scrolling. With five or more sets, only five
 * are instantiated and InfinitSRight/InfinitSLeft recycle them as the Dial scrolls. A half-second
 * press on an item opens a detail popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopItemListManagerInterior : MonoBehaviour
{
	private const string HashKeyShopInterior = "SHOP_BUY_INTERIOR";
	
	//表示するポップアップ
	public GameObject ItemSetBasePrefab;
	public BuyShopItemUI ItemDetailPrefab;	//詳細ポップアップ
	public BuyShopItemUI BuyUIPrefab;		//購入ポップアップ
	public BuyShopItemUI BuyOneResultUIPrefab;	//購入完了
	public Transform TapObject;				//タップオブジェクト
	
	//各要素キャッシュ
	private GameObject ItemManager;				//データベース
	private ShopItemManager ShopItemManager;	//データベースの情報スクリプト
	private GameObject TabBase;					//タブベース
	private GameObject ItemIcon;				//アイテムアイコン
	private GameObject StatusBase;				//ステータスベース
	private ShopTabManager TabManager;			//タブ管理
	private GameObject JewelToggle;				//Jewelトグル
	private GameObject StarToggle;				//星トグル
	private UnityEngine.UI.Image StarCheck;		//星トグルの画像
	private UnityEngine.UI.Image StarJewel;		//Jewelトグルの画像
	private GameObject ItemList;				//アイテムリスト
	private GameObject ScrollBase;				//スクロールベース
	private GameObject ButtonRight;				//右ボタン
	private GameObject ButtonLeft;				//左ボタン
	private int MaxPage = 5;					//最大ページ
	private DialRect Dial;						//スクロールスクリプト
	private GameObject NoItemBase;				//アイテムがない時
	private int NowGenre;						//現在のタブ
	private Sprite DisplayIcon;					//表示アイコン
	private ShopSortManegaerInterior SortBase;	//ソート型管理スクリプト
	private bool CoroutineFlg;					//コルーチンが２重に走らないようにするフラグ
	private shop_btn_itemicon_interior[] ButtonList;
	private int Page;							//現在何ページ目を表示しているか
	private int GenreCount;						//ジャンルごとの最大ページ数
	private float ItemScale = 657f;				//アイテムの基本サイズ
	private bool InfinitFlag;					//インフィニットスクロールモード
	private float DownTimer;					//アイテムを押しているタイマー
	public bool ButtonDown;						//アイテムを押しているかフラグ
	public Transform DownObject;				//押されている物体格納庫
	public Sprite IconStar;						//星アイコン
	public Sprite IconJewel;					//宝石アイコン
	private int NowType;						//表示タイプ
	private int OldType;						//古いタイプ
	private float m_diffPreFramePosiiton;
	private int m_instantateItemCount;
	private int m_currentItemNo;
	private int Max;
	private bool ChangeFlg;						//更新フラグ
	public bool SceneMakeFlg;					//画面作成フラグ
	private bool ListMakeFlg;					//リスト作成フラグ
	
	/// <summary>
	/// Set in Start when a stored shop id is present and the previous scene was "_ShopJewel";
	/// Update then reopens the purchase flow for that item once the scene is ready.
	/// </summary>
	private bool LastBuyFlg; //追加分
	public CIMstShop TapStatus = new CIMstShop ();
	private List<GameObject> m_itemList = new List<GameObject> ();
	// Use this for initialization
	void Start ()
	{
		Page = 1;
		ItemManager = GameObject.Find ("ItemManager");
		ShopItemManager = ItemManager.GetComponent<ShopItemManager> ();
		TabBase = GameObject.Find ("TabBase");
		TabManager = TabBase.GetComponent<ShopTabManager> ();
		StatusBase = GameObject.Find ("StatusBase");
		ScrollBase = GameObject.Find ("ScrollBase");
		Dial = ScrollBase.transform.GetComponent<DialRect> ();
		StarToggle = GameObject.Find ("Check_Star");
		JewelToggle = GameObject.Find ("Check_Jewel");
		StarCheck = StarToggle.transform.FindChild ("Btn_Toggle/Check").GetComponent<UnityEngine.UI.Image> ();
		StarJewel = JewelToggle.transform.FindChild ("Btn_Toggle/Check").GetComponent<UnityEngine.UI.Image> ();
		ItemList = GameObject.Find ("ItemList");
		SortBase = GameObject.Find ("SortBase").GetComponent<ShopSortManegaerInterior> ();
		ButtonRight = transform.FindChild ("Btn_Right").gameObject;
		ButtonLeft = transform.FindChild ("Btn_Left").gameObject;
		// Both arrows step the recycling only in infinite mode; with fewer sets all buttons
		// already exist and the arrows only change scroll position elsewhere.
		ButtonRight.GetComponent<UnityEngine.UI.Button> ().onClick.AddListener (
			delegate() {
			if (InfinitFlag)
			{
				InfinitSRight ();		
			}
		});
		ButtonLeft.GetComponent<UnityEngine.UI.Button> ().onClick.AddListener (
			delegate() {
			if (InfinitFlag)
			{
				InfinitSLeft ();		
			}
		});
		NoItemBase = GameObject.Find ("NoItemBase");
		NoItemBase.SetActive (false);
		NowType = CheckType ();
		Page = 1;
		// Raised before the first SetButton, so Update does not start a second rebuild or infinite
		// scrolling until the list exists.
		CoroutineFlg = true;
		Debug.Log ("st");
		StartCoroutine (SetButton ());
		PageEdit ();
		NowGenre = TabManager.NewGenre;
		OldType = NowType;
		
//		追加分
		if(CHash.isExistKey(HashKeyShopInterior) && (CHash.Get<string>(chash_key.PREV_SCENE) == "_ShopJewel"))
		{
			LastBuyFlg = true;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		PageEdit ();
		// Runs at most once, since SceneMakeFlg is only set to true here; it waits for the list
		// and for ShopItemManager's sprite and init passes.
		if ((!SceneMakeFlg) && ListMakeFlg && ShopItemManager.SetSpriteEndFlg && ShopItemManager.InitEndFlg) {
			SceneMakeFlg = true;
			Debug.Log ("scene ok");
			Core.Base.CachedMonoSingleton<SceneManager>.instance.EndScreenEffect ();
			
//			追加分
			if(LastBuyFlg == true)
			{
				// Matches shop_id as a string against the stored value; the key is deleted after
				// the click so the purchase flow is not reopened on a later visit.
				var EspStatus = ShopItemManager.AvatarStatusList.Find(item=>item.shop_id.ToString() == CHash.Get<string>(HashKeyShopInterior));
		
				var btn = gameObject.AddComponent<shop_btn_buying_interior>();
				btn.ShopItemManager = ShopItemManager;
                if(EspStatus.money_type == 2)
				{
                	btn.EspPriceIcon = IconJewel;
                }else
                {
               		btn.EspPriceIcon = IconStar;
            	}
			
				btn.EspStatus = EspStatus;
               	btn.BuyUIPrefab = BuyUIPrefab;
               	btn.BuyOneResultUIPrefab = BuyOneResultUIPrefab;
               	btn.OnClick();
				CHash.Del(HashKeyShopInterior);
				
			}
		}
		// A rebuild is needed when the genre tab, the toggle state from CheckType, or a sort
		// request (ChangeFlg) differs from the last build. If a rebuild is still running the
		// condition stays true and is retried next frame.
		if (!((NowGenre == TabManager.NewGenre) && (OldType == CheckType ()) && (ChangeFlg == false))) {
			if (CoroutineFlg == false) {
				Debug.Log (NowGenre + " : " + TabManager.NewGenre + " : " + OldType + " : " + CheckType () + " : " + ChangeFlg);
				Page = 1;
				ChangeFlg = false;
				CoroutineFlg = true;
				StartCoroutine (SetButton ());
				PageEdit ();
				NowGenre = TabManager.NewGenre;
				NowType = CheckType ();
				OldType = NowType;

			}
		}
		// ButtonDown and DownObject are set from outside; a press longer than PushTimerLimit (0.5
		// s) clears the flag and opens the popup once, and releasing earlier resets the timer.
		if (ButtonDown == true) {
			DownTimer += Time.deltaTime;
			if (DownTimer > PushTimerLimit) {
				ButtonDown = false;
				DownTimer = 0f;
				MakePopup ();
			}
		} else {
			DownTimer = 0f;
		}
		if ((CoroutineFlg == false) && InfinitFlag) {
			Dial.IsInfinityScrool = true;
			InfnitScroll ();
		} 
	}
	private const int MaxGenre = 6;
	
	private const int ItemBaseCount = 4;
	
	private const int MaxIcon = 4; //表示するボタン数
	
	private const float PushTimerLimit = 0.5f;
	
	private const int ALL = 0;
	
	//各ボタンの横幅
	private const float ButtonSize = 657f;
	
	private void InfnitScroll ()
	{
		//スクロールしている時
		if (Dial.velocity.x < 0) {
			InfinitSRight ();
		}
		if (Dial.velocity.x > 0) {
			InfinitSLeft ();
		}
	}
	
	/// <summary>
	/// m_diffPreFramePosiiton holds the offset already absorbed by recycling. Example with 5 sets
	/// and ItemScale 657: list x at -1400 and offset 0 gives -1400 &lt; -1314, so the offset
	/// becomes -657, set 0 moves to x 3285 and shows set index 5 (items 20 to 23), and
	/// m_currentItemNo becomes 1; the next check gives -743, so the loop stops.
	/// </summary>
	private void InfinitSRight ()
	{
		var baseAnchoredPos = ((UnityEngine.RectTransform)ItemList.transform).anchoredPosition;
		while (baseAnchoredPos.x - m_diffPreFramePosiiton < -ItemScale * 2) {
			m_diffPreFramePosiiton -= ItemScale;
			
			//要素の移動
			var item = m_itemList [0];
			m_itemList.RemoveAt (0);
			m_itemList.Add (item);
			
			//座標の再度計算
			int itemCount = m_instantateItemCount + m_currentItemNo;
			float pos = (ItemScale * (itemCount));
			((UnityEngine.RectTransform)item.transform).anchoredPosition = new Vector2 (pos, 0f);
			
			//リスト更新
			OnUpdateItem (m_currentItemNo + m_instantateItemCount, item);
			m_currentItemNo++;
		}
	}
	
	/// <summary>
	/// Mirror of InfinitSRight: while the list has moved right of the absorbed offset, the last set
	/// moves to the front and shows set m_currentItemNo, which never goes below 0.
	/// </summary>
	private void InfinitSLeft ()
	{
		while (((UnityEngine.RectTransform)ItemList.transform).anchoredPosition.x - m_diffPreFramePosiiton > 0 && m_currentItemNo > 0) {
			m_diffPreFramePosiiton += ItemScale;
			
			int itemCount = m_instantateItemCount - 1;
			//要素の移動
			var item = m_itemList [itemCount];
			m_itemList.RemoveAt (itemCount);
			m_itemList.Insert (0, item);
			m_currentItemNo--;
			
			float pos = ItemScale * (m_currentItemNo);
			((UnityEngine.RectTransform)item.transform).anchoredPosition = new Vector2 (pos, 0f);
			
			//リスト更新
			OnUpdateItem (m_currentItemNo, (GameObject)item);
		}
	}
	
	/// <summary>
	/// itemCount is a set index, not an item index; sets outside 0 to Max-1 are hidden. For the
	/// last set LimitNum becomes count - Num, e.g. 22 items and set 5 gives Num 20 and LimitNum 2.
	/// All buttons are reset with Init first, so unused slots are left empty.
	/// </summary>
	private void OnUpdateItem (int itemCount, GameObject itemObject)
	{
		if (itemCount < 0 || itemCount >= Max) {
			itemObject.SetActive (false);
		} else {
			int Num = itemCount * 4;
			int LimitNum = 4;
			if (Num + 4 >= ShopItemManager.AvatarStatusList.Count) {
				LimitNum = Num - ShopItemManager.AvatarStatusList.Count + 4;
				LimitNum = 4 - LimitNum;
			}
			itemObject.SetActive (true);
			var buttons = itemObject.GetComponentsInChildren<shop_btn_itemicon_interior> (true);
			for (int i = 0; i < buttons.Length; i++) {
				buttons [i].Init ();
							
			}
			for (int s = 0; s < LimitNum; s++) {
				SetImage (ShopItemManager.AvatarStatusList [Num], buttons [s]);
				ShopItemManager.GetSetSpriteInterior (ShopItemManager.AvatarStatusList [Num].id, buttons [s].transform.FindChild ("ItemIcon"));
				Num++;
			}
		}
	}
	
	/// <summary>
	/// Page is 1-based from the list position: x -1300 / 657 rounds to -2, giving page 3. MaxPage
	/// is the ceiling of GenreCount / 4, so with no items both are 0 and both arrow images are
	/// hidden.
	/// </summary>
	private void PageEdit ()
	{
		int Pos = Mathf.RoundToInt (((UnityEngine.RectTransform)ItemList.transform).anchoredPosition.x / ButtonSize);
		Page = -Pos + 1;
		MaxPage = GenreCount / 4;
		if ((GenreCount % 4) != 0) {
			MaxPage++;
		}
		if (Page > MaxPage) {
			Page = MaxPage;
		}
		if (Page == MaxPage) {
			ButtonRight.GetComponent<UnityEngine.UI.Image> ().enabled = false;
		} else {
			ButtonRight.GetComponent<UnityEngine.UI.Image> ().enabled = true;
		}	
		if ((Page == 1) || (Page == 0)) {
			ButtonLeft.GetComponent<UnityEngine.UI.Image> ().enabled = false;
		} else {
			ButtonLeft.GetComponent<UnityEngine.UI.Image> ().enabled = true;
		}
	}
	
	//ステータスウィンドウの更新
	public void ItemCounter ()
	{
		// Rebuilt after every list build; the three texts come straight from ShopItemManager's
		// counts.
		StatusBase.transform.FindChild ("HaveAvatar/HaveAvatarNum").GetComponent<UnityEngine.UI.Text> ().text = ShopItemManager.GetHaveCount () + "/" + ShopItemManager.GetTotalFurniture ();			
		StatusBase.transform.FindChild ("AllStatus/AllStatusNum").GetComponent<UnityEngine.UI.Text> ().text = ShopItemManager.GetTotalSense ().ToString ();			
		StatusBase.transform.FindChild ("ItemStatus/ItemStatusNum").GetComponent<UnityEngine.UI.Text> ().text = ShopItemManager.GetWearSense ().ToString ();						
	}
	
	//ビューの更新
	private IEnumerator SetButton ()
	{
		m_diffPreFramePosiiton = 0.0f;
		m_currentItemNo = 0;
		// Must be read before m_instantateItemCount is reset: it is the number of sprites the
		// previous list requested, and the loop below waits until ShopItemManager has set that
		// many, showing the connecting indicator meanwhile.
		int prevSpriteCount = Mathf.Min(m_instantateItemCount * MaxIcon, ShopItemManager.AvatarStatusList.Count);
		m_instantateItemCount = 0;
		Dial.IsInfinityScrool = false;
		InfinitFlag = false;
		Dial.SetHorizontalId (0, true);
		m_itemList.Clear ();
		SortBase.SortReset ();
		if (ShopItemManager.SetSpriteCount < prevSpriteCount) {
			Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.ShowConnecting(-1);
			while (ShopItemManager.SetSpriteCount < prevSpriteCount) {
				yield return null;
			}
			Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.HideConnecting();
		}
		// CheckItem has to finish before SelectList filters by the current tab, and GenreCount is
		// taken from the filtered list.
		yield return StartCoroutine (ShopItemManager.CheckItem ());
		ShopItemManager.SelectList (TabManager.NewGenre);
		GenreCount = ShopItemManager.AvatarStatusList.Count;
		if (GenreCount == 0) {
			NoItemBase.SetActive (true);
		} else {
			NoItemBase.SetActive (false);
		}
		yield return StartCoroutine("MakeButton",GenreCount);
		// Clearing CoroutineFlg here lets Update start infinite scrolling and accept the next
		// rebuild request.
		CoroutineFlg = false;
		ListMakeFlg = true;
		ShopItemManager.ActionOk ();
		ItemCounter ();
	}

	/// <summary>
	/// ButtonCount is the ceiling of DisplayMax / 4 and becomes Max. Five or more sets switch on
	/// infinite mode and cap instantiated sets at five: 22 items give 6 sets and 5 objects, 20
	/// items give 5 sets and also infinite mode.
	/// </summary>
	private IEnumerator MakeButton (int DisplayMax)
	{
		int ButtonCount = DisplayMax / 4;
		if ((DisplayMax % 4) != 0) {
			ButtonCount++;
		}
		int ButtonMax = ButtonCount;
		Max = ButtonCount;
		if (ButtonMax >= 5) {
			ButtonMax = 5;
			InfinitFlag = true;
		}
		m_instantateItemCount = ButtonMax;
        int DeleteCount = ItemList.transform.childCount;
		for (int i = 0; i < DeleteCount; i++) {
			// DestroyImmediate removes the child at once, so GetChild(0) reaches the next child on
			// each pass.
			DestroyImmediate (ItemList.transform.GetChild (0).gameObject);
		}
		yield return StartCoroutine("Instant",ButtonMax);
		// Content width covers every set, not only the instantiated ones, so the Dial can scroll
		// the whole list; it is floored at 0 for an empty list.
		float pos2 = ItemScale * ButtonCount - 100f;
		if (pos2 < 0f) {
			pos2 = 0f;
		}
		((UnityEngine.RectTransform)ItemList.transform).sizeDelta = new Vector2 (pos2, 510f);
		((UnityEngine.RectTransform)ItemList.transform).anchoredPosition = Vector3.zero;
		if (InfinitFlag) {
			// Sprites for items beyond the five instantiated sets are requested with no target
			// transform, so later recycled sets can show them.
			int CountMax = (m_instantateItemCount) * MaxIcon;
			for (int i = CountMax; i < ShopItemManager.AvatarStatusList.Count; i++) {
				ShopItemManager.GetSetSpriteInterior (ShopItemManager.AvatarStatusList [i].id, null);
			}
		}

	}
	
	/// <summary>
	/// Creates one set per frame. Each is placed at its own width times i plus i * 100 and given a
	/// 1-based ObjectCount, which SetStatus uses to choose its four entries.
	/// </summary>
	private IEnumerator Instant (int ButtonMax)
	{
		int ObjectCount = 0;
		for (int i=0; i<ButtonMax; i++) {
			ObjectCount++;
			var ButtonSet = Instantiate (ItemSetBasePrefab) as GameObject;
			m_itemList.Add (ButtonSet);
			ButtonSet.name += i;
			ButtonSet.transform.SetParent (ItemList.transform);
			ButtonSet.transform.localScale = Vector3.one;
			ButtonSet.transform.localPosition = Vector3.zero; 
			((UnityEngine.RectTransform)ButtonSet.transform).anchoredPosition = new Vector2 (((UnityEngine.RectTransform)ButtonSet.transform).sizeDelta.x * i + (i * ItemBaseCount * 25), 0);
			//ボタンの移動
			StartCoroutine (SetStatus (ButtonSet,ObjectCount));
			yield return null;
		}
	}
	
	/// <summary>
	/// LimitCount trims the last set: 6 items and ObjectCount 2 give 6 &lt; 8, so 2 buttons are
	/// filled. The loop always indexes four buttons, so the set prefab needs at least MaxIcon of
	/// them. ButtonList is a shared field and is overwritten by each set.
	/// </summary>
	private IEnumerator SetStatus (GameObject ButtonSet, int ObjectCount)
	{
		ButtonList = ButtonSet.GetComponentsInChildren<shop_btn_itemicon_interior> (true);
		int LimitCount = 0;
		LimitCount = ButtonList.Length;
		if (ShopItemManager.AvatarStatusList.Count < (MaxIcon * ObjectCount)) {
			LimitCount = ShopItemManager.AvatarStatusList.Count - (4 * (ObjectCount - 1));
		}
		Debug.Log (ButtonList.Length + " : " + LimitCount);
		for (int i = 0; i < MaxIcon; i++) {
			int statusIndex = i + (ObjectCount - 1) * MaxIcon;
			ButtonList [i].Init ();
			if (i < LimitCount) {
				SetImage (ShopItemManager.AvatarStatusList [statusIndex], ButtonList [i]);
				ShopItemManager.GetSetSpriteInterior (ShopItemManager.AvatarStatusList [statusIndex].id, ButtonList [i].transform.FindChild ("ItemIcon"));				
			}
		}
		yield return null;
	}
	
	// タブ分けフラグの決定
	public int CheckType ()
	{
		if (StarCheck.enabled) {
			if (StarJewel.enabled) {
				return 0;
			}
			return 1;
		}
		if (StarJewel.enabled) {
			return 2;
		}
		if (NowType == 1) {
			StarCheck.enabled = true;
		} else {
			StarJewel.enabled = true;
		}
		ShopItemManager.ActionOk ();
		return NowType;
	}
	
	// 画像のセット
	private void SetImage (CIMstShop status, shop_btn_itemicon_interior ButtonList)
	{
		// Money types other than 1 and 2 leave the button as Init left it.
		switch (status.money_type) {
		case 2:
			ButtonList.SetStatus (status, IconJewel);
			break;
			
		case 1:
			ButtonList.SetStatus (status, IconStar);
			break;
			
		default:
			break;
		}
	}

	//リストを作るソートを最優先で作る
	public void SortTypeSet (sort_type Sort)
	{
		ShopItemManager.SortTypeSet (Sort);
		// Only flags the change; Update sees ChangeFlg and rebuilds the list with the new order.
		ChangeFlg = true;
	}
	
	//ポップアップ作成
	private void MakePopup ()
	{
		// The popup is built inside ShopItemManager.MainAction; each path of MakePopUp calls
		// ActionOk, right away when DownObject is gone or when the popup opens.
		ShopItemManager.MainAction (() => {
			MakePopUp ();
		});
	}

	private void MakePopUp ()
	{
		// The pressed object can be destroyed by a rebuild during the half-second hold.
		if (DownObject == null) {
			Debug.Log ("Already Destroyed!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
			ShopItemManager.ActionOk ();
			return;
		}
		var Status = DownObject.GetComponent<shop_btn_itemicon_interior> ().Status;
		var uiPopup = UIPopupWindow.OpenTemplate (UIPopupWindow.Type.CLOSE, Status.name, string.Empty, ItemDetailPrefab);
		var popupContent = uiPopup.GetContent ().GetComponent<BuyShopItemUI> ();
		popupContent.SetItemDetail (Status.sense, Status.bonus_id);
		var icon = popupContent.cachedTransform.Find ("ItemIcon");
		ShopItemManager.GetSetSpriteInterior (Status.id, icon);
		UserItemManager.SetupRarityStar (icon.Find ("RarityStar"), Status.rarity, true);
		uiPopup.OnOpenAction += () => {
			ShopItemManager.ActionOk ();
		};
	}
	
	public void ResetStatus ()
	{
		// Reapplies the currency icon to every button under this object from its own stored
		// Status, without reloading the list.
		ButtonList = GetComponentsInChildren<shop_btn_itemicon_interior> (true);
		for (int i = 0; i < ButtonList.Length; i++) {
			SetImage (ButtonList [i].Status, ButtonList [i]);
		}
	}
}
