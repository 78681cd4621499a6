/*
 * Closes the open common popup and opens a single-item confirmation popup for an avatar. Name,
 * sense, owned count, price and icon are read straight from the text and image children of the
 * on-screen ItemBase.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;


public class shop_btn_decide_avatar : MonoBehaviour {

	public BuyShopItemUI BuyUIPrefab;

	public void OnClick(){


		GameObject ItemBase = GameObject.Find("ItemBase");
		string Name = ItemBase.transform.FindChild ("Txt_ItemName").GetComponent<Text> ().text;
		string Sense = ItemBase.transform.FindChild ("SenseBG/SenseNum").GetComponent<Text> ().text;
		string Have = ItemBase.transform.FindChild ("HaveBG/HaveNum").GetComponent<Text> ().text;
		string Price = ItemBase.transform.FindChild ("PriceBG/PriceNum").GetComponent<Text> ().text;
        Sprite Icon = ItemBase.transform.FindChild("ItemIcon").GetComponent<Image>().sprite;
		// The owned and price texts end in a one-character suffix that is cut off before parsing,
		// so "3個" gives 3. int.Parse throws if what remains is not a number.
		int HaveCount = int.Parse (Have.Substring(0,Have.Length - 1));
		int NowPrice = int.Parse (Price.Substring (0, Price.Length - 1));
		int SenseInt = int.Parse (Sense);

        // Both secondary costs are always passed to SetBuyOneAvatar as 0.
        int ViceJewelCost = 0;
        int ViceStarCost = 0;
            

        GameObject CommonWindow = GameObject.Find("CommonWindow(Clone)");
        UIPopupWindow CW = CommonWindow.GetComponent<UIPopupWindow>();
        CW.Close();

        BuyShopItemUI buy_item_ui = BuyUIPrefab.GetComponent<BuyShopItemUI>();
        buy_item_ui.SetBuyOneAvatar(Name, SenseInt, NowPrice, HaveCount, Icon, ViceJewelCost, ViceStarCost, null);
        BuyUIPrefab.GetComponent<BuyShopItemUI> ().Height = 400;
        BuyUIPrefab.transform.localPosition = new Vector3(0f,0f,0f);
        UIPopupWindow.Open ("購入確認",BuyUIPrefab);
	}
}
