/*
 * Drives the sort-order picker for the avatar shop list. A header button opens or closes a small
 * popup of four sort buttons. Each choice closes the popup, updates the header label and tells
 * ShopItemListManagerAvatar which order to apply. The chosen label is kept in NowSortStr so it can
 * be put back whenever the popup closes. The button handlers run through
 * ShopItemManager.MainAction.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;


public class ShopSortManegaerAvatar : MonoBehaviour {

	private GameObject BuyItemBase;
	private GameObject SortPatternBase;

	public GameObject SortButtonPrefab;

	private GameObject SortButtonList;

	private ShopItemListManagerAvatar m_List;

	public ShopItemManager ShopItemManager;

	/// <summary>
	/// Holds the last chosen sort label separately, because the header text is blanked while the
	/// popup is open and must be restored afterwards.
	/// </summary>
	private string NowSortStr;

	// Use this for initialization
	void Awake () {

		ShopItemManager = GameObject.Find ("ItemManager").GetComponent<ShopItemManager>();
		BuyItemBase = GameObject.Find ("BuyItemBase");
		m_List = BuyItemBase.GetComponent<ShopItemListManagerAvatar> ();
		SortPatternBase = GameObject.Find ("SorPatternBase");

		NowSortStr = "新着";

		SetSortText (NowSortStr);

	}
	
	/// <summary>
	/// Opens or closes the popup. Creating it blanks the header label and wires up its buttons, and
	/// destroying it restores the label from NowSortStr. The sort handlers call this to close the
	/// popup, so they expect it to be open at that point.
	/// </summary>
	public void OnClick_Sort () {

		if (SortButtonList == null) {
			SortButtonList = Instantiate (SortButtonPrefab) as GameObject;
			SortButtonList.transform.SetParent (SortPatternBase.transform, false);
			SortButtonList.transform.localPosition = new Vector3 (0, 0, 0);
			SortButtonList.transform.localScale = new Vector3 (1, 1, 1);

			SetSortText (string.Empty);

			SetAddListener ();
		} else {
			Destroy (SortButtonList);
			SortButtonList = null;

			SetSortText(NowSortStr);
		}
	}

	private void SetAddListener(){
		Button newbtn = SortButtonList.transform.FindChild ("Btn_New").GetComponent<Button> ();
		newbtn.onClick.AddListener (OnClick_New);
		Button rarebtn = SortButtonList.transform.FindChild ("Btn_Rare").GetComponent<Button> ();
		rarebtn.onClick.AddListener (OnClick_Rare);
		Button sensebtn = SortButtonList.transform.FindChild ("Btn_Sense").GetComponent<Button> ();
		sensebtn.onClick.AddListener (OnClick_Sense);
		Button pricebtn = SortButtonList.transform.FindChild ("Btn_Price").GetComponent<Button> ();
		pricebtn.onClick.AddListener (OnClick_Price);
	}

	/// <summary>
	/// An empty string clears the label; any other value is wrapped by the format, so "価格" is shown
	/// as "&gt;価格順".
	/// </summary>
	private void SetSortText(string SortType){
		if (SortType == string.Empty) {
			GameObject.Find ("Txt_Sort").GetComponent<Text> ().text = SortType;
		} else {
			GameObject.Find ("Txt_Sort").GetComponent<Text> ().text = string.Format (">{0}順", SortType);
		}
	}

	public void OnClick_New(){

		ShopItemManager.MainAction (() => {
			NowSortStr = "新着";
			// NowSortStr is set before this call so that the closing branch of OnClick_Sort
			// restores the newly chosen label.
			OnClick_Sort ();
			m_List.SortTypeSet (sort_type.newly);
		});
	}

	public void OnClick_Rare(){

		ShopItemManager.MainAction (() => {
			NowSortStr = "レア度";
			OnClick_Sort ();
			m_List.SortTypeSet (sort_type.rarity);
		});
	}

	public void OnClick_Sense(){

		ShopItemManager.MainAction (() => {
			NowSortStr = "センス";
			OnClick_Sort ();
			m_List.SortTypeSet (sort_type.sense);
		});
	}

	public void OnClick_Price(){

		ShopItemManager.MainAction (() => {
			NowSortStr = "価格";
			OnClick_Sort ();
			m_List.SortTypeSet (sort_type.price);
		});
	}

	/// <summary>
	/// Closes the popup without changing the sort order, leaving the header on the last chosen
	/// label; it does nothing if the popup is already closed.
	/// </summary>
	public void SortReset(){
		if (SortButtonList != null) {
			Destroy (SortButtonList);
			SortButtonList = null;
			SetSortText(NowSortStr);
		}
	}

}
