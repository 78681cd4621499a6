/*
 * Builds and runs a horizontally scrolling, paged list of the user's interior items, with up to 8
 * item buttons per page, and drives selling and placing those items. Start sizes the UI, finds its
 * references under the grandparent object and starts the SetButton coroutine. SetButton waits for
 * UserItemManager to refresh InteriorStatusList, then builds page objects and fills their buttons.
 * When there are 5 or more pages, only 5 page objects exist, and they are recycled as the list
 * scrolls. Each frame, Update refreshes the arrow buttons, rebuilds the list when the genre tab
 * changes or ChangeSceneFlg is set, and turns a held button into the sale popup chain (MakePopup,
 * MakePopUp, SaleItem). SetInterior and the SetOk/Back methods handle placing items in the room
 * and flag a rebuild afterwards.
 */
using UnityEngine; 
using System.Collections; 
using System.Collections.Generic; 
using UnityEngine.UI; 
using Core.Scene;
using Core.Base;
using Core.Atlas;

public class RItemManager : MonoBehaviour 
{ 
	/// <summary>
	/// Whatever the inspector assigns here is overwritten in Start by the prefab held on the shared
	/// UserItemManager.
	/// </summary>
	public GameObject ItemsPrefab; 
	/// <summary>
	/// Also replaced in Start; it is filled in MakePopUp and then used as the content of the sale
	/// popup in SaleItem.
	/// </summary>
	public ClosetItemUI SaleOnAvatarPrefab; 

	private GameObject ItemListBase; 
	private GameObject ItemList; 
	private GameObject StatusBase; 
	private GameObject ButtonRight; 
	private GameObject ButtonLeft; 
	private GameObject FemaleAavatar; 
	private GameObject MaleAavatar; 
	private GameObject NoItemBase;
	
	private SortManager SortBase; 
	private UserItemManager UserItemManager; 
	private UserTabManager UserTabManager; 
	
	/// <summary>
	/// DialRect on ItemListBase; its velocity picks the recycling direction, and IsInfinityScrool
	/// is switched off at each rebuild and back on by Update.
	/// </summary>
	private DialRect Dial; 
	
	private AvatarInfo info; 
	
	/// <summary>
	/// Page objects in left-to-right display order; recycling rotates this list so that index 0
	/// always holds the leftmost page.
	/// </summary>
	private List<GameObject> m_itemList = new List<GameObject>(); 
	
	/// <summary>
	/// Page count, ceil(items / 8), set at the end of SetButton; it stays 0 until then, so PageEdit
	/// hides the right arrow.
	/// </summary>
	private int MaxPage; 
	
	/// <summary>
	/// True while SetButton runs; it blocks a second rebuild and the recycling in Update.
	/// </summary>
	private bool CoroutineFlg; 
	
	private int NowGenre; 
	/// <summary>
	/// Width of one page in UI units; page k sits at x = 560 * k.
	/// </summary>
	readonly float ItemScale = 560; 
	
	private const int MaxIcon = 8; 

	/// <summary>
	/// Number of page objects kept once recycling is on; for example, 12 pages use only 5
	/// instantiated objects.
	/// </summary>
	private const int InfinitMax = 5; 
	private bool InfinitFlag; 

	/// <summary>
	/// List position already handled by recycling; it moves by one ItemScale for each page object
	/// moved.
	/// </summary>
	private float m_diffPreFramePosiiton; 
	
	/// <summary>
	/// Number of page objects actually instantiated (at most InfinitMax).
	/// </summary>
	private int m_instantateItemCount; 
	
	/// <summary>
	/// Data page index shown by the leftmost page object, m_itemList[0].
	/// </summary>
	private int m_currentItemNo; 
	
	/// <summary>
	/// Total data pages; OnUpdateItem hides page objects whose index falls outside 0..Max-1.
	/// </summary>
	private int Max; 
	
	public bool SkipFlg; 
	
	/// <summary>
	/// Set by SetOk and the Back methods to request a rebuild on the next frame; SetButton clears
	/// it.
	/// </summary>
	public bool ChangeSceneFlg; 
	
	/// <summary>
	/// Set from outside while a button is pressed, with DownObject naming that button; Update times
	/// how long it is held.
	/// </summary>
	public bool ButtonDown; 
	
	public Transform DownObject; 
	
	public GameObject ParentObject; 
	/// <summary>
	/// Seconds a press must last before the sale popup opens.
	/// </summary>
	private const float PushTimerLimit = 0.5f;

	/// <summary>
	/// Added to this GameObject on the first confirmed sale and reused for later ones.
	/// </summary>
	private room_btn_sale_interior mSaleInterior; 

	public void Initialize(GameObject InitParentObject) 
	{ 
		ParentObject = InitParentObject; 
	} 
	
	private void Start() 
	{ 
		// The grandparent holds TabBase, StatusBase and NoItemBase, so this hierarchy must match
		// the paths used below.
		GameObject TapObj = gameObject.transform.parent.parent.gameObject;

		RectTransform CanvasRect = GameObject.Find("Canvas").transform.GetComponent<RectTransform>();
		
		//ItemBase２枚横幅をバグらないようにいじる
		Transform ItemBG1 = transform.FindChild("ItemBG1");
		Vector2 sizeDelta = ItemBG1.GetComponent<RectTransform>().sizeDelta;
		// Widens each background to the canvas width plus 10; for example, a canvas 1080 wide
		// gives 1090.
		sizeDelta.x = CanvasRect.sizeDelta.x + 10;
		ItemBG1.GetComponent<RectTransform>().sizeDelta = sizeDelta;

		Transform ItemBG2 = transform.FindChild("ItemBG2");
		sizeDelta = ItemBG2.GetComponent<RectTransform>().sizeDelta;
		sizeDelta.x = CanvasRect.sizeDelta.x + 10;
		ItemBG2.GetComponent<RectTransform>().sizeDelta = sizeDelta;

		sizeDelta = transform.GetComponent<RectTransform>().sizeDelta;
		sizeDelta.x = CanvasRect.sizeDelta.x + 10;
		transform.GetComponent<RectTransform>().sizeDelta = sizeDelta;

		// Requires an object named "ItemManager" in the scene; the item prefabs are taken from it.
		UserItemManager = GameObject.Find("ItemManager").GetComponent<UserItemManager>(); 
		ItemsPrefab = UserItemManager.ItemsPrefab; 
		SaleOnAvatarPrefab = UserItemManager.SaleOnAvatarPrefab; 

		SortBase = transform.FindChild("BottomBase/SortBase").GetComponent<SortManager>(); 
		
		// Resets scale and position so the panel lines up with its parent however it was spawned.
		transform.localScale = Vector3.one; 
		transform.localPosition = Vector3.zero; 
		//タブと参照しておく 
		UserTabManager = TapObj.transform.FindChild("TabBase/TabBase(Clone)").transform.GetComponent<UserTabManager>(); 
		ItemListBase = transform.FindChild("ItemListBase").gameObject; 

		Dial = ItemListBase.transform.GetComponent<DialRect>(); 
		ItemList = ItemListBase.transform.FindChild("ItemList").gameObject; 
		ButtonRight = transform.FindChild("Btn_Right").gameObject; 
		// In non-recycling mode these listeners do nothing; in recycling mode they only recycle
		// page objects to match the list's current position.
		ButtonRight.GetComponent<Button>().onClick.AddListener(() => 
		{ 
			if (InfinitFlag) 
			{ 
				InfinitSRight(); 
			} 
		} 
		); 

		ButtonLeft = transform.FindChild("Btn_Left").gameObject; 
		ButtonLeft.GetComponent<Button>().onClick.AddListener(() => 
		{ 
			if (InfinitFlag) 
			{ 
				InfinitSLeft(); 
			} 
		} 
		); 

		StatusBase = TapObj.transform.FindChild("StatusBase").gameObject; 
		
		NoItemBase = TapObj.transform.FindChild("NoItemBase").gameObject; 

		NoItemBase.SetActive(false); 
		NowGenre = UserTabManager.NewGenre; 
		ChangeSceneFlg = false; 
		ButtonDown = false; 
		// Set before the coroutine starts, so Update cannot start a second rebuild in the
		// meantime.
		CoroutineFlg = true; 
		SkipFlg = false; 
		
		StartCoroutine("SetButton"); 
		
		PageEdit(); 
		
		ItemCounter(); 
	} 
	
private void Update() {
	if (SkipFlg) {
		return;
	}

	// ページめくりボタンの有効/無効切り替えなどのUI更新処理
	PageEdit();

	// NowGenre is updated as soon as a rebuild starts. If the tab changes again during that
	// rebuild, this check stays true and a new rebuild follows once CoroutineFlg clears.
	if (NowGenre != UserTabManager.NewGenre || ChangeSceneFlg) {
		if (!CoroutineFlg) {
			CoroutineFlg = true;
			StartCoroutine("SetButton");
			PageEdit();
			ItemCounter();
			NowGenre = UserTabManager.NewGenre;
		}
	}
	

	if (ButtonDown) {
		// The hold timer lives on UserItemManager. When it passes 0.5 s, ButtonDown is cleared, so
		// one press opens at most one popup.
		UserItemManager.DownTimer += Time.deltaTime;
		if (UserItemManager.DownTimer > PushTimerLimit) {
			ButtonDown = false;
			UserItemManager.DownTimer = 0;
			MakePopup();
		}
	}
	else {
		// Releasing before the limit resets the timer, so short taps never open the popup.
		UserItemManager.DownTimer = 0;
	}

	// Recycling runs only after a finished rebuild, and only when MakeButton chose recycling mode.
	if (!SkipFlg && !CoroutineFlg && InfinitFlag) {
		Dial.IsInfinityScrool = true;

		InfnitScroll();
	}
}

	
	private void InfnitScroll() 
	{ 
		Vector2 vel = this.Dial.velocity; 
		
		// Negative x velocity means the content moves left toward later pages; positive means it
		// moves toward earlier pages.
		if (vel.x < 0)//右にスクロールした時 
		{ 
			InfinitSRight(); 
		} 
		if (this.Dial.velocity.x > 0)//左にスクロールした時 
		{ 
			InfinitSLeft(); 
		} 
	} 

	/// <summary>右に行ったTabを呼ぶ</summary> 

	private void InfinitSRight() 
	{ 
		// Recycles while the list is more than two pages left of the last recycle point. For
		// example, with diff 0 and x -1130 (below -1120), the first object moves to x = 560 * (5 +
		// 0) = 2800 and shows data page 5, the current item becomes 1 and diff becomes -560. The
		// next check is -570, so the loop stops.
		while (ItemList.transform.GetComponent<RectTransform>().anchoredPosition.x - m_diffPreFramePosiiton < -ItemScale * 2) 
		{ 
			m_diffPreFramePosiiton -= ItemScale; 
			
			/////////////////////////////////////////////////////////////////////////////////////// 
			
			// アイテムの後ろにアイテムを１つ追加 
			GameObject go = m_itemList[0]; 
			m_itemList.RemoveAt(0); 
			m_itemList.Add(go); 
			
			int n = m_instantateItemCount + m_currentItemNo; 
			float x = ItemScale * n; 
			
			go.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, 0); 
			OnUpdateItem(m_currentItemNo + m_instantateItemCount, go); 

			/////////////////////////////////////////////////////////////////////////////////////// 
			
			// 現在一番左にいるアイテム番号 
			++m_currentItemNo; 
		} 
		
	} 
	private void InfinitSLeft() 
	{ 
		// 表示位置を移動 
		while (ItemList.transform.GetComponent<RectTransform>().anchoredPosition.x - m_diffPreFramePosiiton > 0 && m_currentItemNo > 0) 
		{ 
			m_diffPreFramePosiiton += ItemScale; 
			
			/////////////////////////////////////////////////////////////////////////////////////// 
			
			// 最後尾のアイテムを先頭に持ってくる 
			
			
			int last = m_instantateItemCount - 1; 
			GameObject up = m_itemList[last]; 
			
			m_itemList.RemoveAt(last); 
			m_itemList.Insert(0, up); 
			
			--m_currentItemNo; 
			
			float x = ItemScale * m_currentItemNo; 
			
			up.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, 0); 
			OnUpdateItem(m_currentItemNo, up.gameObject ); 


			/////////////////////////////////////////////////////////////////////////////////////// 

		} 
	} 
	
	
	/// <summary> 
	/// インスタンスを集めたリスト更新 
	/// </summary> 
	/// <param name="itemCount"></param> 
	/// <param name="obj"></param> 
	void OnUpdateItem(int itemCount, GameObject obj) 
	{ 
		// itemCount is a data page index; page objects pushed past either end are hidden rather
		// than filled.
		if (itemCount < 0 || itemCount >= Max) 
		{ 
			obj.SetActive (false); 
		} 
		else { 
			// The first item of the page is page * 8, clipped on the last page. For example, with
			// 21 items and page 2, index 16 gives 16 - 21 + 8 = 3, then 8 - 3 = 5, which fills
			// items 16 to 20.
			int itemIndex = itemCount * 8; 
			int count = 8; 
			
			if ((itemIndex + 8) >= UserItemManager.InteriorStatusList.Count) 
			{ 
				count = itemIndex - UserItemManager.InteriorStatusList.Count + 8; 
				count = 8 - count; 
			} 
			
			obj.SetActive (true); 
			
			room_btn_item_interior[] ButtonList = obj.GetComponentsInChildren<room_btn_item_interior >(true); 
			
			for (int n = 0; n < ButtonList.Length; n++) 
			{ 
				// Every button is reset first, so the unused slots on a short last page do not
				// keep data from the page this object showed before.
				ButtonList[n].Init (); 
			} 
			
			for (int i = 0; i < count; i++) 
			{ 
				ButtonList[i].SetStatus (UserItemManager.InteriorStatusList [itemIndex], true); 
				UserItemManager.GetSetSpriteInterior (UserItemManager.InteriorStatusList [itemIndex].furniture_id, ButtonList [i].transform); 
				
				++itemIndex; 
			} 
		} 
	} 
	
	/// <summary> 
	/// ページの矢印のEditor 
	/// </summary> 
	private void PageEdit() 
	{ 
		// Converts the list position to a 1-based page. For example, x = -1120 gives -2, so page
		// 3. A value of 0 covers positions that round right of the start, such as x 300.
		int Nowpage = Mathf.RoundToInt(ItemList.transform.GetComponent<RectTransform>().anchoredPosition.x / ItemScale); 
		int NowPageCount = -(Nowpage) + 1; 

		if (NowPageCount >= MaxPage) { 
			ButtonRight.GetComponent<Image>().enabled = false; 
		} else { 
			ButtonRight.GetComponent<Image>().enabled = true; 
		} 
		if (NowPageCount == 1 || NowPageCount == 0) { 
			ButtonLeft.GetComponent<Image>().enabled = false; 
		} else { 
			ButtonLeft.GetComponent<Image>().enabled = true; 
		} 
	} 
	
	public void ItemCounter() 
	{ 
		// Shows owned count / box capacity, total sense and set sense; the paths under StatusBase
		// must exist.
		StatusBase.transform.FindChild("HaveAvatar/HaveAvatarNum").GetComponent<Text>().text = UserItemManager.GetTotalItemCount() + "/" + UserItemManager.GetFurnitureBox(); 
		StatusBase.transform.FindChild("AllStatus/AllStatusNum").GetComponent<Text>().text = UserItemManager.GetTotalSense().ToString (); 
		StatusBase.transform.FindChild("ItemStatus/ItemStatusNum").GetComponent<Text>().text = UserItemManager.GetSettingSense().ToString (); 
	} 
	
	private IEnumerator SetButton() { 
		int ButtonCount = 0; 
		// Resets all recycling state before rebuilding, so a rebuild can start from any scroll
		// position.
		m_diffPreFramePosiiton = 0; 
		m_currentItemNo = 0; 
		m_instantateItemCount = 0; 
		Dial.IsInfinityScrool = false; 
		
		InfinitFlag = false; 
		
		UserItemManager.SelectClear(); 
		
		// Only the references are dropped here; the old page objects are destroyed in MakeButton.
		m_itemList.Clear(); 
		
		ItemListBase.transform.GetComponent<DialRect>().SetHorizontalId(0, true); 
		
		SortBase.SortReset(); 
		
		// Waits until UserItemManager has refreshed InteriorStatusList; everything after this
		// reads the new list.
		yield return StartCoroutine (UserItemManager.CheckItem ()); 
		
		if (UserItemManager.InteriorStatusList.Count == 0) { 
			NoItemBase.SetActive (true); 
		} else { 
			NoItemBase.SetActive (false); 
		} 
		
		// MakeButton sets Max, m_instantateItemCount and InfinitFlag, which the fill step below
		// depends on.
		yield return StartCoroutine ("MakeButton", UserItemManager.InteriorStatusList.Count); 
		
		// Collects buttons in hierarchy order, which runs page by page. In non-recycling mode
		// there are at most 4 pages, so at most 32 items, one button each.
		room_btn_item_interior [] ButtonList = GetComponentsInChildren<room_btn_item_interior > (true); 
		if (!InfinitFlag) { 
			UserItemManager.InteriorStatusList.ForEach (delegate(CIUserFurniture status) { 
				ButtonList [ButtonCount].SetStatus (status, true); 
				UserItemManager.GetSetSpriteInterior (status.furniture_id, ButtonList [ButtonCount].transform); 
				ButtonCount++; 
			} 
			); 
		} else { 
			// Recycling mode fills only the first 5 pages (40 items); OnUpdateItem fills the rest
			// as pages are recycled.
			int setbutton = UserItemManager.InteriorStatusList.Count; 

			if (setbutton > (8 * InfinitMax)) { 
				setbutton = (8 * InfinitMax); 
			} 
			
			for (int i=0; i < setbutton; i++) { 
				ButtonList [i].SetStatus (UserItemManager.InteriorStatusList [i], true); 
				UserItemManager.GetSetSpriteInterior (UserItemManager.InteriorStatusList [i].furniture_id, ButtonList [i].transform); 
			} 
		} 
		
		// Ceiling division; for example, 21 items give 2 pages plus 1 for the remainder, so 3.
		MaxPage = UserItemManager.InteriorStatusList.Count / MaxIcon; 

		if (UserItemManager.InteriorStatusList.Count % MaxIcon != 0) { 
			MaxPage++; 
		} 
		
		// Clearing both flags lets Update resume recycling and accept the next rebuild request.
		CoroutineFlg = false; 
		ChangeSceneFlg = false; 
		
		UserItemManager.ActionOk (); 
		
	} 
	
	
	
	private IEnumerator MakeButton(int DisplayMax) { 
		
		/* 必要ボタン数 (8で割る 端数は繰り上げ)*/ 
		int ButtonCount = DisplayMax / MaxIcon; 
		// Ceiling division: 17 items need 3 pages.
		if (DisplayMax % MaxIcon != 0) 
		{ 
			ButtonCount++; 
		} 
		
		
		/* このページに存在するアイテム数 (必要ボタン数とインフィニット個数のどっちか小さい方)*/ 
		Max = ButtonCount; 
		int ButtonMax = ButtonCount; 
		// Exactly 5 pages already enables recycling mode, although 5 objects then cover every
		// page.
		if (ButtonMax >= InfinitMax) 
		{ 
			ButtonMax = InfinitMax; 
			InfinitFlag = true; 
		} 
		m_instantateItemCount = ButtonMax; 
		
		int DeleteCount = ItemList.transform.childCount; 
		
		room_btn_item_interior[] ButtonList = GetComponentsInChildren <room_btn_item_interior>(true); 
		
		for (int i = 0; i < DeleteCount; i++) 
		{ 
			// Always removes child 0, because indices shift after each removal. DestroyImmediate
			// is used so the GetComponentsInChildren call in SetButton no longer sees the old
			// buttons.
			DestroyImmediate(ItemList.transform.GetChild (0).gameObject); 
		} 
		
		// 指定数だけ生成 
		yield return StartCoroutine ("Instant", ButtonMax); 
		
		// ページが余っている場合は生成したページも画像の位置を変えてあげないと真ん中に出てしまう 
		float pos = ItemScale * ButtonCount; 
		if (pos < 0f) 
		{ 
			pos = 0f; 
		} 
		ItemList.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(pos, 257); 
		
	} 
	
	//指定した数だけUIのItemを生成する処理 
	private IEnumerator Instant(int ButtonMax) 
	{ 
		//必要なボタン数のためのループ 
		for (int i = 0; i < ButtonMax; i++) { 
			//asで生成したインスタンスを格納 
			GameObject Items = Instantiate(ItemsPrefab) as GameObject; 
			
			m_itemList.Add(Items); 
			
			//格納したインスタンスを設定してきたThisに生成〜一連の動き 
			Items.transform.SetParent(ItemList.transform); 
			Items.transform.localScale = Vector3.one; 
			Items.transform.localPosition = Vector3.zero; 
			// Places objects using the prefab's own width, while recycling uses ItemScale, so the
			// prefab width must be 560 for the two to agree.
			Items.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(Items.transform.GetComponent<RectTransform>().sizeDelta.x * i, 0); 
			// Creates one page per frame and resets the loading timer each time.
			ChangeSceneManager.instance.ResetLoadingTimer(); 
			
			yield return null; 
		} 
	} 
	
	private void MakePopup() 
	{	
		// Uses Unity's null check, which is also true for a button destroyed since the press
		// began.
		if (DownObject == null) 
		{ 
			Debug.Log("Already Destroyed!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!"); 
			return; 
		} 
		
		UserItemManager.MainAction(() => MakePopUp()); 
	} 
	
	private void MakePopUp() 
	{ 
		// Takes the first status entry with that furniture id as the tapped item.
		int Index = DownObject.GetComponent<room_btn_item_interior >().FurnitureId; 
		
		UserItemManager.SelectInteriorClear(); 

		var TapItem = UserItemManager.InteriorStatusList.Find (obj => obj.furniture_id == Index); 
		
		UserItemManager.SelectItemSet(TapItem); 

		// 売却可能数を算出( セットポイント使用分を除く) 
		int itemCount = TapItem.value; 
		int setCount = TapItem.status; 
		int numSellMax = itemCount - setCount; 

		string userInteriorName = TapItem.name + "×" + itemCount;
		// Adds a line with the placed count when any copies are placed.
		if (setCount > 0) {
			userInteriorName += "\n" + string.Format("（{0}個設置中）", setCount);
		}

		SaleOnAvatarPrefab.SetOne (userInteriorName, TapItem.sense, TapItem.price, 0); 
		
		// Items with a bonus first open a confirmation whose OK leads into SaleItem; other items
		// go straight to SaleItem.
		if (TapItem.bonus_id != 0) { 
			var Check = UserItemManager.SaleItemCheckPrefab; 
			string BonusName = UserItemManager.GetBonusName (TapItem.bonus_type, TapItem.bonus_id, null); 
			Check.SetCheck (BonusName, TapItem.sense); 
			Check.Height = 500; 
			
			UIPopupWindow popup = UIPopupWindow.OpenTemplate (UIPopupWindow.Type.CANCEL_OK, TapItem.name, string.Empty, (PopupContentBase)Check, delegate { 
				SaleItem(TapItem, numSellMax); 
				return true; 
			} 
			
			); 
			popup.OnOpenAction += () => UserItemManager.ActionOk (); 
				
			//ボーナスタイプと紐づいたスプライトを画像を引っ張ってくる処理 
			UserItemManager.GetSetSpriteInterior (TapItem.furniture_id, popup.transform.Find("ContentRoot/SaleItemCheck(Clone)/ItemIcon")); 
			int CharacterId = UserItemManager.GetBonusCharacterId (TapItem.bonus_type, TapItem.bonus_id); 
			
			UserItemManager.GetBonusSprite(popup.transform.FindChild ("ContentRoot/SaleItemCheck(Clone)/BonusIcon"), CharacterId, TapItem.bonus_type, TapItem.bonus_id); 

		} else { 
			SaleItem(TapItem, numSellMax); 
		} 
	} 

	private void SaleItem( CIUserFurniture TapItem, int sellMax) {
		var save = UIPopupWindow.OpenTemplate (UIPopupWindow.Type.CANCEL, "インテリア売却", string.Empty, SaleOnAvatarPrefab); 
		var SaleOneObj = save.GetContent().GetComponent<ClosetItemUI >(); 

		var Dial = SaleOneObj.transform.Find ("Dial/Dial").GetComponent<DialRect >(); 
		var itemIcon = SaleOneObj.transform.Find("ItemIcon"); 
		UserItemManager.GetSetSpriteInterior (TapItem.furniture_id, itemIcon); 
		UserItemManager.SetupRarityStar(itemIcon.Find("RarityStar"), TapItem.rarity, true);

		
		save.OnOpenAction += () => UserItemManager.ActionOk (); 

		// セット済みの場合
		if (sellMax <= 0) {
			// 販売個数の変更移譲左右のパーツを削除
			SaleOneObj.Height = 430;
			SaleOneObj.SetText( "TxtBase/Message", "設置中のインテリアを売却することはできません。\n収納してから売却してください。" );

			Dial.transform.parent.gameObject.SetActive(false);
		} else {
			SaleOneObj.Height = 530; 

			var OriginalText = Dial.transform.Find ("Content/Txt_Dial").gameObject; 
			// The template entry stands for 1, so sellMax - 1 copies labeled 2..sellMax are added;
			// for example, sellMax 4 adds 2, 3 and 4.
			int DialNum = 2;

			for (int i = 0; i < sellMax - 1; i ++) { 
				GameObject DialText = Instantiate(OriginalText) as GameObject; 
				DialText.transform.SetParent (OriginalText.transform.parent); 
				DialText.transform.GetComponent<Text >().text = DialNum.ToString (); 
				DialText.transform.localScale = Vector2.one; 

				DialText.transform.localPosition = Vector2.zero; 
				DialNum ++; 
			} 

			SaleOneObj.SetText("TxtBase/Message", "いくつ売却しますか？\n※設置中のインテリアは除外されています。"); 

			save.addOKButton ("売却する", 0, 0, delegate { 
				var DialContent = Dial.transform.Find ("Content").gameObject; 
				 
				float XPosition = DialContent.transform.GetComponent<RectTransform >().anchoredPosition.x; 
				// Maps the dial offset to a count using 60-unit steps. For example, x -150 gives
				// -180 / 60 = -3, so 4, and x 0 gives 0, so 1. The result is clamped to
				// 1..sellMax.
				int DialStep = (int)(XPosition - 30) / 60; 
				int SelectCount = DialStep * (-1) + 1; 
				
				if (SelectCount <= 0) { 
					SelectCount = 1; 
				} else if (SelectCount > sellMax) { 
					SelectCount = sellMax; 
				} 
				
				int sense = TapItem.sense * SelectCount; 
				
				int gold = TapItem.price * SelectCount; 
				
				bool userHasSameItem = UserItemManager.CheckInterior(TapItem);
				bool isMaxDrop = false;
				// Set only when every sellable copy is being sold and CheckInterior returns false.
				if (SelectCount == sellMax && userHasSameItem == false) {
					isMaxDrop = true;
				}

				var Result = UIPopupWindow.OpenTemplate (UIPopupWindow.Type.NOBUTTON, "インテリア売却確認", string.Empty, UserItemManager.SaleCheckAvatarPrefab); 
				var ResultObj = Result.GetContent().GetComponent<ClosetItemUI >(); 
				ResultObj.SaleCheck( TapItem.name, SelectCount, sense, gold, UserItemManager.GetTotalSense(), UserItemManager.GetTotalStar(), isMaxDrop ); 
			
				AddPopupButtonExtendInteriorBox(Result, 1); 
				
				Result.addOKButton ("売却する", 0, 1, delegate 
				{
					// The sale component is added once; its prefab and Init are reapplied on each
					// sale.
					if (mSaleInterior == null) {
						mSaleInterior = gameObject.AddComponent< room_btn_sale_interior >();
					}
					mSaleInterior.SaleResualtPrefab = UserItemManager.SaleResualtPrefab;
					mSaleInterior.Init ();
					mSaleInterior.OnClickInterior( SelectCount, true);
					return true; 
				} 
				); 
				Result.addCancelButton ("キャンセル", 0, 2, null); 
				
				var itemIcon1 = ResultObj.transform.Find("ItemIcon");
				UserItemManager.GetSetSpriteInterior (TapItem.furniture_id, itemIcon1); 
				UserItemManager.SetupRarityStar(itemIcon1.Find("RarityStar"), TapItem.rarity, true);
				
				return true; }
				); 
		}
	}

	public void AddPopupButtonExtendInteriorBox(UIPopupWindow popup, int buttonIndex = 0)
	{
		// Buys the furniture-box upgrade. Of the two callbacks passed to BuyItem, the second
		// refreshes the box count and the first does nothing.
		popup.addButton("インテリアBOX\nを拡張する", AtlasTable._Common.ecommon.common_btn_m_red, 0.0f, buttonIndex, delegate {
			UserItemManager.GetBuyItem().BuyItem(PlayerItem.PLAYER_ITEM_TYPE.PLAYER_ITEM_FURNITURE_UP, delegate {}, delegate {
				UserItemManager.UpdateBoxCount();
			});
			return true;
		});
		
	}
	

	
	public void SetInterior(CIUserFurniture UserFurniture) { // 配置の切り替え 
		
		// Type and status are read from the stored record found by uid, while value and status
		// also come from the argument.
		var origFurniture = UserItemManager.GetInteriorByUid(UserFurniture.uid);
		int value = UserFurniture.value; 
		int status = UserFurniture.status; 
		
		System.Action finAction = delegate { 
			UserItemManager.ActionOk (); 
		}; 
		
		RoomManager roomManager = RoomManager.instance; 
		
		switch ((FURNITURE_TYPE)origFurniture.type) {
		case FURNITURE_TYPE.FLOOR:
			roomManager.LookRoom (0, -200); 
			// If this floor is already laid, it is edited in place; otherwise it is swapped in,
			// with finAction called through the callback.
			if (roomManager.FloorManager.CurrentFloor.furniture_id == origFurniture.furniture_id) {
				roomManager.EditFloor();
				finAction();
			} else { 
				roomManager.ChangeFloor (origFurniture, finAction);
			} 
			break;
			
		case FURNITURE_TYPE.WALL:
			roomManager.LookRoom (0, -100); 

			int wallLeft = roomManager.WallManager.CurrentWallLeft.furniture_id;
			int wallRight = roomManager.WallManager.CurrentWallRight.furniture_id;

			if (origFurniture.furniture_id == wallLeft) {
				// Edits the left wall when it matches and the user owns only one copy or both
				// walls use it. The right wall is edited only with a single copy. Any other case,
				// such as owning 2 copies used on the left only, falls through to ChangeWall.
				if ((1 == value) || (origFurniture.furniture_id == wallRight)) {
					roomManager.EditWall( WallManager.Walltype.left );
					finAction ();
					break;
				}
			} else if ( (origFurniture.furniture_id == wallRight) && (1 == value) ) {
				roomManager.EditWall( WallManager.Walltype.right );
				finAction();
				break;
			}

			roomManager.ChangeWall (origFurniture, finAction); 
			break;
			
		default: // インテリア 
			if (0 != origFurniture.status) {
				// Repeated taps on a placed item cycle the camera through its placed copies; with
				// status 3, the index goes 0, 1, 2, 0.
				if (mLookFurniture == origFurniture.furniture_id) {
					++mLookIndex;
					if (mLookIndex >= status) {
						mLookIndex = 0;
					}
				} else {
					mLookFurniture = origFurniture.furniture_id;
					mLookIndex = 0;
				}

				roomManager.LookInterior( mLookFurniture, mLookIndex );
				finAction();
			} else {
				roomManager.InteriorAdd (origFurniture.furniture_id.ToString (), origFurniture, true, finAction); 
			}
			break;
		} 
		
		// Remembered for GetSetId until SetOk clears it.
		SetId = origFurniture.uid; 
		
	} 
	
	private int SetId; 
	public int GetSetId() { 
		return SetId; 
	} 
	private int mLookFurniture;
	private int mLookIndex;
	
	/// <summary> 
	/// 使った 
	/// </summary> 
	/// <param name="Funiture"></param> 
	public void SetOk(CIUserFurniture Funiture) { 
		// Consumes the item, clears the pending id and requests a list rebuild on the next frame.
		UserItemManager.DecItem(Funiture); 
		SetId = 0; 
		ChangeSceneFlg = true; 
	} 
	
	/// <summary> 
	/// 使ってない 
	/// </summary> 
	/// <param name="Funiture"></param> 
	public void BackItem(CIUserFurniture Funiture) { 
		UserItemManager.BackItem(Funiture); 
		ChangeSceneFlg = true; 
	} 
	
	
	/// <summary>
	/// Returns the replaced floor to stock and consumes the new one; BackWall below does the same
	/// for walls. Either argument may be null.
	/// </summary>
	public void BackFloor(CIUserFurniture newFurniture = null, CIUserFurniture backFuniture = null) { 
		if (backFuniture != null) 
			UserItemManager.BackItem(backFuniture); 
		if (newFurniture != null) 
			SetOk(newFurniture); 
		
		ChangeSceneFlg = true; 
	} 
	
	public void BackWall(CIUserFurniture newFurniture = null, CIUserFurniture backFuniture = null) { 
		if (backFuniture != null) 
			UserItemManager.BackItem(backFuniture); 
		if (newFurniture != null) 
			SetOk(newFurniture); 
		
		ChangeSceneFlg = true; 
	} 
} 
