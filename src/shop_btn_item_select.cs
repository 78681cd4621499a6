/*
 * Category button in the item shop. It labels itself with the first entry's name and description;
 * on click it hands ButtonBase's MainAction a callback that records this object's name and opens
 * the popup for the stored entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class shop_btn_item_select : MonoBehaviour   , IPointerUpHandler , IPointerDownHandler{

	private ShopButtonManager ButtonBase;
	public string ItemName;						// カテゴリー名称
	public List<CIMstShop> Status = new List<CIMstShop>();					// BuyItemの情報

	void Start(){
		ButtonBase = GameObject.Find ("ButtonBase").transform.GetComponent<ShopButtonManager> ();
	}

	public void SetStatus(List<CIMstShop> Status){
		this.Status = Status;
		SetText ();
	}

	public void OnClick()
	{
		ButtonBase.MainAction (() => {
			ButtonBase.SelectItemStr = this.transform.name;
			ButtonBase.MakePopUp(Status);
		});
	}

	private void SetText(){
		// An empty list leaves the labels unchanged.
		if (Status.Count == 0) {
			return;
		}
		transform.FindChild ("Txt_Name").GetComponent<Text> ().text = Status [0].name;
		transform.FindChild ("Description").GetComponent<Text> ().text = Status [0].description;

	}

	public void OnPointerDown ( PointerEventData eventData )
	{
	}

	public void OnPointerUp ( PointerEventData eventData )
	{
	}
}
