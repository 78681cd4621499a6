/*
 * Shows the player's sale-eligible interior items as horizontally scrolled pages of sixteen
 * buttons, lets up to eight be picked for sale, and keeps the selection and star totals on screen.
 * Update does nothing until SkipFlg is cleared. After that it rebuilds the pages through the
 * SetButton coroutine whenever the tab genre changes or ChangeSceneFlg is raised. SetButton
 * refreshes the item list, MakeButton and Instant create the page objects, and the buttons are
 * then filled. With five or more pages only five page objects exist, and InfinitSRight and
 * InfinitSLeft recycle them during scrolling, refilling each one through OnUpdateItem. The
 * selection itself lives in UserItemManager; this class mirrors it with masks and counters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// 横スクロールマネージャ
/// </summary>
public class RoomSaleItemManager : MonoBehaviour
{
	/// <summary>
	/// Width of one page in content units; recycling and PageEdit both step the content position by
	/// this amount.
	/// </summary>
	private float ItemScale = 560f;
	/// <summary>
	/// Items per page; page p maps to list indices p*16 through p*16+15.
	/// </summary>
	private readonly int MaxIcon = 16;
	/// <summary>
	/// Most items selectable at once; at this count every unselected visible button is masked.
	/// </summary>
	private readonly int SelectMax = 8;
	private const float PushTimerLimit = 0.5f;
	public GameObject ItemsPrefab;
	private GameObject ItemListBase;
	private GameObject ItemList;

	private GameObject StatusBase;

	private GameObject ButtonRight;
	private GameObject ButtonLeft;

	private GameObject SelectCount;
	private GameObject GetStarCount;
	
	private GameObject NoItemBase;

	private UserItemManager UserItemManager;
	private UserTabManager UserTabManager;

	private DialRect Dial;
	private ClosetSortManagerSale SortBase;

	/// <summary>
	/// Total page count, ceil(items/16), set at the end of SetButton and read by PageEdit.
	/// </summary>
	private int MaxPage;

	/// <summary>
	/// True while SetButton runs; it blocks another rebuild and pauses infinite scrolling until the
	/// new pages are filled.
	/// </summary>
	public bool CoroutineFlg;
	public bool ChangeSceneFlg;
	/// <summary>
	/// Starts true in Start, so Update does nothing until something else clears it.
	/// </summary>
	public bool SkipFlg;

	private int NowGenre;

	/// <summary>
	/// Set by MakeButton when there are five or more pages; the arrow buttons and InfnitScroll act
	/// only while it is true.
	/// </summary>
	private bool InfinitFlag;

	/// <summary>
	/// Raised from outside, together with DownObject, while a button is held; Update turns a hold
	/// of over half a second into a detail popup.
	/// </summary>
	public bool ButtonDown;
	public Transform DownObject;
	public GameObject ParentObject;

	public List<CIUserFurniture> SelectList = new List<CIUserFurniture>();
	List<GameObject> m_itemList = new List<GameObject> ();

	/// <summary>
	/// Accumulated shift, in steps of ItemScale, for pages recycled so far; it is compared with the
	/// content position to decide when to move another page.
	/// </summary>
	float m_diffPreFramePosiiton;
	/// <summary>
	/// Number of page objects created, at most five.
	/// </summary>
	int m_instantateItemCount;
	/// <summary>
	/// Page index shown by the first pooled object; the pool covers pages m_currentItemNo through
	/// m_currentItemNo + m_instantateItemCount - 1.
	/// </summary>
	int m_currentItemNo = 0;
	/// <summary>
	/// Total page count from MakeButton; OnUpdateItem hides pooled objects outside 0 to Max-1.
	/// </summary>
	int Max = 0;

	void SetText ()
	{
		transform.FindChild ("BottomBase/SelectBase/Txt_SelectCount").GetComponent<Text> ().text = "選択個数";
		transform.FindChild ("BottomBase/GetBase/Txt_Get").GetComponent<Text> ().text = "受け取りスター";
		transform.FindChild ("BottomBase/Btn_Cancel/Txt_Cancel").GetComponent<Text> ().text = "キャンセル";
		transform.FindChild ("BottomBase/Btn_Sale/Txt_Sale").GetComponent<Text> ().text = "売却する";
	}

	/// <summary>
	/// One-shot callback, run and cleared at the end of the next completed SetButton.
	/// </summary>
	public Action MainChange;

	void Start ()
	{
		SetText ();
		MainChange = null;
		var MainObj = transform.parent.parent.gameObject;

		//UI修正のためにcanvasのSizeを取得後に修正
		Vector2 vCanvas = GameObject.Find ("Canvas").transform.GetComponent<RectTransform> ().sizeDelta;
		// Both backgrounds are widened to the canvas width plus ten so they span the screen.
		Transform BgRect1 = MainObj.transform.FindChild ("ItemBG1"); 
		Vector2 ItemBeg1Size = BgRect1.GetComponent<RectTransform>().sizeDelta;
		ItemBeg1Size.x = vCanvas.x + 10.0f;
		BgRect1.GetComponent<RectTransform>().sizeDelta = ItemBeg1Size;
		Transform BgRect2 = MainObj.transform.FindChild ("ItemBG2"); 
		Vector2 ItemBeg2Size = BgRect2.GetComponent<RectTransform>().sizeDelta;
		ItemBeg2Size.x = vCanvas.x + 10.0f;
		BgRect2.GetComponent<RectTransform>().sizeDelta = ItemBeg2Size;
		//--
		UserItemManager = GameObject.Find ("ItemManager").GetComponent<UserItemManager> ();
		ItemsPrefab = UserItemManager.ItemsSalePrefab;
		UserTabManager = MainObj.transform.FindChild ("TabBase/TabBaseSale(Clone)").transform.GetComponent<UserTabManager> ();
		
		ItemListBase = transform.FindChild ("ItemListBase").gameObject;
		ItemList = ItemListBase.transform.FindChild ("ItemList").gameObject;
		Dial = ItemListBase.transform.GetComponent<DialRect> ();
		
		ButtonRight = transform.FindChild ("Btn_Right").gameObject;
		ButtonLeft = transform.FindChild ("Btn_Left").gameObject;
		// Arrow clicks only bring the recycled pages in line with the current position; in finite
		// mode these handlers do nothing.
		ButtonRight.GetComponent<Button> ().onClick.AddListener (() => {
			if (InfinitFlag)InfinitSRight ();
		});
		ButtonLeft.GetComponent<Button> ().onClick.AddListener (() => {
			if (InfinitFlag)InfinitSLeft ();
		});
		
		StatusBase = MainObj.transform.FindChild ("StatusBase").gameObject;
		SelectCount = GameObject.Find ("SelectCountNum");
		GetStarCount = GameObject.Find ("GetStarCountNum");
		
		NowGenre = UserTabManager.NewGenre;

		NoItemBase = MainObj.transform.FindChild ("NoItemBase").gameObject;

		NoItemBase.SetActive (false);		
		SortBase = transform.FindChild ("BottomBase/SortBase").GetComponent<ClosetSortManagerSale> ();
		CoroutineFlg = false;
		ChangeSceneFlg = false;
		SkipFlg = true;

	}
	
	void Update ()
	{
		if (SkipFlg)
			return;

		PageEdit ();

		// A genre change or an explicit request triggers a rebuild only when none is running; the
		// genre is recorded at once, so one change starts one rebuild.
		if (NowGenre != UserTabManager.NewGenre || ChangeSceneFlg) {
			if (!CoroutineFlg) {
				
				ChangeSceneFlg = false;
				CoroutineFlg = true;
				StartCoroutine ("SetButton");
				PageEdit ();
				ItemCounter ();
				NowGenre = UserTabManager.NewGenre;
			}
		}

		// The timer lives on UserItemManager and is zeroed whenever nothing is held, so only an
		// unbroken half-second hold opens the popup, once per press.
		if (ButtonDown) {
			UserItemManager.DownTimer += Time.deltaTime;
			if (UserItemManager.DownTimer > 0.5f) {
				ButtonDown = false;
				UserItemManager.DownTimer = 0.0f;
				MakePopup ();
			}
		} else {
			UserItemManager.DownTimer = 0.0f;
		}

		//無限ループ時に機能するメソッド
		if (!SkipFlg && !CoroutineFlg && InfinitFlag) {
			Dial.IsInfinityScrool = true;
			InfnitScroll ();
		}
	}


	//移動速度から移動方向を取得・・・
	void InfnitScroll ()
	{
		Vector2 nowVelocity = Dial.velocity;

		// Negative velocity means the content moves left and reveals later pages, so pages are
		// carried from front to back; positive velocity does the reverse.
		if (nowVelocity.x < 0) {
			InfinitSRight ();
		}
		if (Dial.velocity.x > 0) {
			InfinitSLeft ();
		}
	}

	//移動させる
	void InfinitSRight ()
	{
		// Keeps at most two pages of slack off the left edge. Example with ItemScale 560, five
		// objects and m_currentItemNo 0: at x -1200, -1200 - 0 < -1120, so the first object moves
		// to 560*5 = 2800 and shows page 5, the offset becomes -560 and m_currentItemNo becomes 1;
		// then -1200 + 560 = -640 is not below -1120, and the loop stops.
		while (ItemList.transform.GetComponent<RectTransform>().anchoredPosition.x - m_diffPreFramePosiiton < -ItemScale * 2.0f) {
			m_diffPreFramePosiiton -= ItemScale;
			GameObject obj = m_itemList [0];
			m_itemList.RemoveAt(0);
			m_itemList.Add(obj);
			
			int itemCount = m_instantateItemCount + m_currentItemNo;

			float posX = ItemScale * itemCount;
			obj.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(posX, 0.0f);

			OnUpdateItem(m_currentItemNo + m_instantateItemCount, obj);

			m_currentItemNo++;
		}
	}

	//注意左側から追加する時は順序を逆にする
	void InfinitSLeft ()
	{
		// Undoes the right shift one page at a time while the content sits right of the recorded
		// offset, never going below page 0. Example: offset -560, m_currentItemNo 1, x -500 gives
		// -500 + 560 = 60 > 0, so the last object moves to x 0, shows page 0, and the offset
		// returns to 0.
		while (ItemList.transform.GetComponent<RectTransform>().anchoredPosition.x - m_diffPreFramePosiiton > 0 && m_currentItemNo > 0) {
			m_diffPreFramePosiiton += ItemScale;
			
			int index = m_instantateItemCount - 1;
			GameObject obj = m_itemList [index];
			m_itemList.RemoveAt (index);
			m_itemList.Insert(0, obj);
			
			m_currentItemNo--;
			float posX = ItemScale * m_currentItemNo;
			obj.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(posX, 0.0f);

			OnUpdateItem(m_currentItemNo, obj.gameObject);
		}
	}
	
	/// <summary>
	/// アップデート
	/// </summary>
	/// <param name="itemCount"></param>
	/// <param name="obj"></param>
	void OnUpdateItem (int itemCount, GameObject obj)
	{
		//はみ出した時のカウント
		if (itemCount < 0 || itemCount >= Max) {
			// Pages before 0 or past the last page leave the pooled object hidden.
			obj.SetActive (false);
		} else {
			// ChangeCount is the list index of the page's first item. On the last page CopyItem
			// becomes items minus ChangeCount: with 70 items, page 4 gives ChangeCount 64 and
			// CopyItem 16 - (64 - 70 + 16) = 6, while a full last page keeps 16.
			int ChangeCount = itemCount * MaxIcon;
			int CopyItem = MaxIcon;
			if (ChangeCount + MaxIcon >= UserItemManager.InteriorStatusSaleList.Count) {
				CopyItem = ChangeCount - UserItemManager.InteriorStatusSaleList.Count + MaxIcon;
				CopyItem = MaxIcon - CopyItem;	
			}
			obj.SetActive (true);

			// Every button is reset with Init first, so buttons past CopyItem on a short last page
			// stay empty.
			room_btn_item_saleinterior[] ButtonList = obj.GetComponentsInChildren<room_btn_item_saleinterior> (true);

			for (int i = 0; i < ButtonList.Length; i++) {
				ButtonList [i].Init ();
			}
			
			for (int i = 0; i < CopyItem; i++) {
				ButtonList [i].SetStatus (UserItemManager.InteriorStatusSaleList [ChangeCount]);
				UserItemManager.GetSetSpriteInterior(UserItemManager.InteriorStatusSaleList [ChangeCount].furniture_id,ButtonList [i].transform);
				
				//以下現在選択中のアイテムのUIDがボタンが持つUIDを比較し、
				//選択中のアイテムと現在進行中のボタンのUIDが一致していた場合、選択済みの場合のUI（現在売却中）になるスクリプト

				var SetCount = UserItemManager.SelectInteriorGet ();
				// A button shows as selected when its uid is in UserItemManager's selection;
				// unselected buttons get a Mask once eight are selected.
				int uId = ButtonList[i].GetComponent<room_btn_item_saleinterior>().GetStatus().uid;
				int SaleBool = SetCount.FindIndex (item => item.uid == uId);
				if (SaleBool != -1) 
					ButtonList [i].SetActive ();
				else 
					ButtonList [i].SetNonActive ();
				
				//選択中のアイテム一覧に現在進行中のアイテムのUIDが一致せず、かつ選択中のアイテム一覧のカウントの値が最大の場合、Maskを表示するスクリプト
				if (SaleBool == -1 && SetCount.Count == SelectMax)
					ButtonList[i].transform.FindChild("Mask").gameObject.SetActive(true);
				else 
					ButtonList[i].transform.FindChild("Mask").gameObject.SetActive(false);
				
				ChangeCount++;
			}
		}
	}
	
	void PageEdit ()
	{
		// X is the page nearest the content position, counted negatively to the right. With
		// MaxPage 5 and x -2240, X is -4 and |X|+1 = 5, which hides the right arrow; the left
		// arrow hides only on page 0.
		int X = Mathf.RoundToInt (ItemList.transform.GetComponent<RectTransform>().anchoredPosition.x / ItemScale);
		
		if (Math.Abs (X) + 1 >= MaxPage) {
			ButtonRight.GetComponent<Image> ().enabled = false;
		} else {
			ButtonRight.GetComponent<Image> ().enabled = true;
		}
		
		if (Math.Abs (X) + 1 == 1 || Math.Abs (X) + 1 == 0) {
			ButtonLeft.GetComponent<Image> ().enabled = false;
		} else {
			ButtonLeft.GetComponent<Image> ().enabled = true;
		}
	}

	/// <summary>
	/// かごの数
	/// </summary>
	public void ItemCounter ()
	{
		// Shows the selected count, the star total with the 個 suffix, held items against capacity,
		// and total sense, all read from UserItemManager.
		SelectCount.transform.GetComponent<Text> ().text = UserItemManager.SelectTotalValue ().ToString ();
		GetStarCount.transform.GetComponent<Text> ().text = string.Format ("{0}個", UserItemManager.SelectTotalPrice ());
		StatusBase.transform.FindChild ("HaveAvatar/HaveAvatarNum").GetComponent<Text> ().text = string.Format ("{0}/{1}", UserItemManager.GetTotalItemCount (), UserItemManager.GetFurnitureBox ());
		StatusBase.transform.FindChild ("AllStatus/AllStatusNum").GetComponent<Text> ().text = UserItemManager.GetTotalSense ().ToString ();
	}

	/// <summary>
	/// ボタンの設置
	/// </summary>
	/// <returns>The button.</returns>
	IEnumerator SetButton ()
	{
		int ButtonCount = 0;
		// InfinitFlag and the recycling counters are reset before the old page objects go, so
		// arrow clicks stop recycling while the pool is rebuilt.
		ItemListBase.transform.GetComponent<DialRect> ().SetHorizontalId (0, true);
		InfinitFlag = false;
		m_diffPreFramePosiiton = 0.0f;
		m_currentItemNo = 0;
		m_instantateItemCount = 0;
		Dial.IsInfinityScrool = false;
		
		SelectList.Clear ();
		UserItemManager.SelectInteriorClear ();
		m_itemList.Clear();
		
		ResetSelect ();
		
		SortBase.SortReset ();
		
		// Waits for UserItemManager to refresh InteriorStatusSaleList before it is counted.
		yield return StartCoroutine (UserItemManager.CheckItemAll ());
		
		if (UserItemManager.InteriorStatusSaleList.Count == 0)
			NoItemBase.SetActive (true);	
		else
			NoItemBase.SetActive (false);
		
		// MakeButton is started by name with the item count as its single argument; it sets
		// InfinitFlag and Max.
		yield return StartCoroutine ("MakeButton", UserItemManager.InteriorStatusSaleList.Count);
		
		room_btn_item_saleinterior[] ButtonList = GetComponentsInChildren<room_btn_item_saleinterior> (true);
		
		// With fewer than five pages every item gets a button in order. In infinite mode only the
		// five pooled pages exist, so at most 5 * 16 = 80 items are filled here, and later pages
		// are filled by OnUpdateItem during scrolling.
		if (!InfinitFlag) {
			UserItemManager.InteriorStatusSaleList.ForEach (status => {
				ButtonList [ButtonCount].SetStatus (status);
				UserItemManager.GetSetSpriteInterior(status.furniture_id,ButtonList [ButtonCount].transform);
				ButtonCount++;
			});
			
		} else {
			int setbutton = UserItemManager.InteriorStatusSaleList.Count;
			if (setbutton > 80) {
				setbutton = 80;
			}
			for (int i = 0; i < setbutton; i++) {
				ButtonList [i].SetStatus (UserItemManager.InteriorStatusSaleList [i]);
				UserItemManager.GetSetSpriteInterior(UserItemManager.InteriorStatusSaleList [i].furniture_id,ButtonList [i].transform);
			}
			
		}
		// Ceiling division: 70 items give 4 pages plus one for the remainder, so 5.
		MaxPage = UserItemManager.InteriorStatusSaleList.Count / MaxIcon;
		
		if (UserItemManager.InteriorStatusSaleList.Count % MaxIcon != 0)
			MaxPage++;

		// Clearing the flag lets Update start recycling and accept the next rebuild.
		CoroutineFlg = false;
		UserItemManager.ActionOk ();
		Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.HideConnecting ();

		if (MainChange != null) {
			MainChange.Invoke ();
			MainChange = null;
		}
		

	}



	/// <summary>
	/// ボタンの設置
	/// </summary>
	IEnumerator MakeButton (int DisplayMax)
	{
		// Page count by ceiling division, also stored in Max.
		int ButtonCount = DisplayMax / MaxIcon;
		if (DisplayMax % MaxIcon != 0)
			ButtonCount++;
		
		/** 以下、アイテム一覧に現在表示されてるアイテムの最大行数。*/
		int ButtonMax = ButtonCount;
		Max = ButtonCount;

		//５行以上になると、無限スクロールを行う
		if (ButtonMax >= 5) {
			ButtonMax = 5;
			InfinitFlag = true;
		}

		m_instantateItemCount = ButtonMax;

		//とりあえず削除
		int DeleteCount = ItemList.transform.childCount;
		// DestroyImmediate removes each child at once, so GetChild(0) reaches the next child on
		// every pass.
		for (int i = 0; i < DeleteCount; i++) {
			DestroyImmediate (ItemList.transform.GetChild (0).gameObject);
		}
		
		//とりあえず、呼び出し
		yield return StartCoroutine ("Instant", ButtonMax);
		
		//配置した行数分、ScrollRectのサイズを変更する
		float pos = ItemScale * ButtonCount;
		if (pos < 0)
			pos = 0;
		
		// The content is as wide as all pages, not just the pooled ones, so the scroll range
		// reaches the last page; the height is fixed at 527.
		ItemList.transform.GetComponent<RectTransform> ().sizeDelta = new Vector2 (pos, 527);
	}



	IEnumerator Instant (int ButtonMax)
	{
		//生成して、ContentにSetParentする。
		for (int i = 0; i < ButtonMax; i++) {
			// One page object is created per frame; this first layout uses the prefab's own width,
			// while recycling places pages at multiples of ItemScale.
			GameObject Items = Instantiate (ItemsPrefab)as GameObject;
			m_itemList.Add (Items);
			Items.transform.SetParent (ItemList.transform);
			Items.transform.localScale = Vector3.one;
			Items.transform.localPosition = Vector3.zero;
			
			//アイテムの幅に合わせて横に並べる
			Items.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(Items.transform.GetComponent<RectTransform>().sizeDelta.x * i, 0);
			yield return null;
		}
	}

	/// <summary>
	/// 選択したアイテムをリストに入れる。
	/// </summary>
	/// <param name="Status">Status.</param>
	public bool SelectItem (CIUserFurniture Status)
	{
		// Returns false without change when eight are already selected. When this pick fills the
		// selection, every active button whose uid is not selected is masked.
		if (UserItemManager.SelectCount () < SelectMax) {
			UserItemManager.SelectItemSet (Status);
			
			if (UserItemManager.SelectCount () == SelectMax) {
				var SetCount = UserItemManager.SelectInteriorGet ();
				Button[] ButtonList = ItemList.transform.GetComponentsInChildren<Button> (false);
			
				for (int i = 0; i < ButtonList.Length; i++) {
					int uId = ButtonList[i].GetComponent<room_btn_item_saleinterior>().GetStatus().uid;
					int SaleBool = SetCount.FindIndex (item => item.uid == uId);
					if (SaleBool == -1) {
						ButtonList[i].transform.FindChild("Mask").gameObject.SetActive(true);
					}
				}
			}
			ItemCounter ();
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// リストに入ってるアイテムを取り出す。
	/// </summary>
	/// <param name="Status">Status.</param>
	public void CancelItem (CIUserFurniture Status)
	{
		// If the selection was full, all masks come off before the removal, since one slot is
		// about to free up.
		if (UserItemManager.SelectCount () == SelectMax) {
			Button[] ButtonList = ItemList.transform.GetComponentsInChildren<Button> ();
			for (int i = 0; i < ButtonList.Length; i++) {
				ButtonList [i].transform.FindChild ("Mask").gameObject.SetActive (false);
			}
			
		}
		UserItemManager.CanselItem (Status);
		ItemCounter ();
	}

	public void ResetSelect ()
	{
		// Only active buttons are searched, because GetComponentsInChildren skips inactive objects
		// by default.
		Button[] ButtonList = ItemList.transform.GetComponentsInChildren<Button> ();
		for (int i = 0; i < ButtonList.Length; i++) {
			ButtonList [i].transform.FindChild ("Mask").gameObject.SetActive (false);
		}
		
	}

	/// <summary>
	/// 長押し状態での処理シーン
	/// </summary>
	void MakePopup ()
	{
		// Builds a close-only popup titled with the held item's name and fills its detail, icon
		// and rarity stars from that item's status.
		CIUserFurniture status = DownObject.GetComponent<room_btn_item_saleinterior>().GetStatus();

		UIPopupWindow window = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, 
		                                              	status.name, string.Empty,
		                                                UserItemManager.ItemDetailPrefab, null, null);

		BuyShopItemUI content = window.GetContent().GetComponent<BuyShopItemUI>();
		content.SetItemDetail(status.sense, status.bonus_id);
		
		Transform item = content.cachedTransform.Find("ItemIcon");
		UserItemManager.GetSetSpriteInterior(status.furniture_id, item);
		// レアリティ表示
		UserItemManager.SetupRarityStar (item.Find ("RarityStar"), status.rarity, true);
	}
}
