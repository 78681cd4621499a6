/*
 * Drives the sort-order control: a toggle opens or closes a menu of three sort buttons, and the
 * label beside it shows the current order. Picking an option runs inside
 * UserItemManager.MainAction, which records the label, closes the menu through OnClick_Sort, and
 * passes the sort type to UserItemManager. SortReset closes an open menu without changing the
 * order.
 */
using UnityEngine;
using UnityEngine.UI;

public class SortManager : MonoBehaviour
{
	public GameObject SortButtonPrefab;
	private enum SortPatarn
	{
		New,
		Rare,
		Sense,
	}
	
	private GameObject BuyItemBase;
	private GameObject SortPatternBase;
	private GameObject SortButtonList;
	
	private UserItemManager UserItemManager;
	
	private CItemManager CItemManager;
	private RItemManager RItemManager;
	
	private string NowSortStr;
	
	void Start ()
	{
		UserItemManager = GameObject.Find ("ItemManager").GetComponent<UserItemManager> ();
		BuyItemBase = GameObject.Find ("ItemBase(Clone)");
		//生成されたオブジェクトのコンポーネントを取得。
		SceneManager nowScene = Core.Base.CachedMonoSingleton<SceneManager>.instance;
		// In the 15_closet scene the item base is read as a CItemManager; otherwise it is read as
		// an RItemManager.
		if (nowScene.getNowScene ().name == "15_closet") 
			CItemManager = BuyItemBase.GetComponent<CItemManager> ();
		 else 
			RItemManager = BuyItemBase.GetComponent<RItemManager> ();
		
		SortPatternBase = GameObject.Find ("SorPatternBase");
		
		NowSortStr = "新着";
		SetSortText (NowSortStr);
	}
	
	public void OnClick_Sort ()
	{
		// The menu exists only while open, so a null reference means closed. Opening blanks the
		// label; closing destroys the menu and restores the label from NowSortStr.
		if (SortButtonList == null) {
			SortButtonList = Instantiate (SortButtonPrefab) as GameObject;
			SortButtonList.transform.SetParent (SortPatternBase.transform);
			SortButtonList.transform.localPosition = new Vector3 (0, 0, 0);
			SortButtonList.transform.localScale = new Vector3 (1, 1, 1);
			
			SetSortText (string.Empty);
			SetAddListener ();
		} else {
			Destroy (SortButtonList);
			SortButtonList = null;
			SetSortText (NowSortStr);
		}
	}
	
	void SetAddListener ()
	{
		Button Btn_New = SortButtonList.transform.FindChild ("Btn_New").GetComponent<Button> ();
		Btn_New.onClick.AddListener (OnClick_New);
		// Each option button also gets a ClosetPointChecker wired to the shared UserItemManager.
		Btn_New.gameObject.AddComponent<ClosetPointChecker> ().UserItemManager = UserItemManager;
		
		Button Btn_Rare = SortButtonList.transform.FindChild ("Btn_Rare").GetComponent<Button> ();
		Btn_Rare.onClick.AddListener (OnClick_Rare);
		Btn_Rare.gameObject.AddComponent<ClosetPointChecker> ().UserItemManager = UserItemManager;
		
		Button Btn_Sense = SortButtonList.transform.FindChild ("Btn_Sense").GetComponent<Button> ();
		Btn_Sense.onClick.AddListener (OnClick_Sense);
		Btn_Sense.gameObject.AddComponent<ClosetPointChecker> ().UserItemManager = UserItemManager;
	}

	void SetSortText (string SortType)
	{
		// An empty string clears the label; any other value shows as ">name順".
		if (SortType == string.Empty){
			transform.FindChild ("Txt_Sort").GetComponent<Text> ().text = SortType;
		}
		else{
			transform.FindChild ("Txt_Sort").GetComponent<Text> ().text = string.Format(">{0}順",SortType);
		}
	}
	
	public void OnClick_New ()
	{
		UserItemManager.MainAction (() => {
			// NowSortStr is set before OnClick_Sort so the menu closes with the new order's name
			// on the label.
			NowSortStr = "新着";
			
			OnClick_Sort ();
			
			UserItemManager.SortTypeSet (sort_type.newly);
		});
	}
	
	public void OnClick_Rare ()
	{
		UserItemManager.MainAction (() => {
			NowSortStr = "レア度";
			
			OnClick_Sort ();
			
			UserItemManager.SortTypeSet (sort_type.rarity);
		});
	}
	
	public void OnClick_Sense ()
	{
		UserItemManager.MainAction (() => {
			NowSortStr = "センス";
			
			OnClick_Sort ();
			
			UserItemManager.SortTypeSet (sort_type.sense);
		});
	}
	
	/// <summary>
	/// Closes an open menu and restores the label; does nothing when the menu is closed.
	/// </summary>
	public void SortReset ()
	{
		if (SortButtonList != null) {
			Destroy (SortButtonList);
			SortButtonList = null;
			SetSortText (NowSortStr);
		}
	}
}
