/*
 * Fills one shop row for an interior item. Init writes the fixed labels, hides the row and caches
 * ShopItemManager. SetStatus then stores the record, shows the row and writes its name, sense,
 * owned count, price and price icon. The buying and try-on buttons read Status from this component
 * on their parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class shop_btn_itemicon_interior : MonoBehaviour {
	
	ShopItemManager ItemManager;

	public CIMstShop Status = new CIMstShop();

	private void SetText()
	{
		transform.FindChild("Txt_Sense").GetComponent<Text>().text = "センス";
		transform.FindChild("Txt_Have").GetComponent<Text>().text = "所持数";
		transform.FindChild("Txt_Price").GetComponent<Text>().text = "価格";
		transform.FindChild("Btn_Buying/Txt_Buying").GetComponent<Text>().text = "購入する";
		transform.FindChild("Btn_Tryon/Txt_Tryon").GetComponent<Text>().text = "設置する";
	}
	public void Init()
	{
		SetText();
		gameObject.SetActive(false);
		
		if(ItemManager == null)
		{
			ItemManager = GameObject.Find("ItemManager").GetComponent<ShopItemManager>();
		}
	}
	
	public void SetStatus(CIMstShop Status,Sprite PriceIcon)
	{
		this.Status = Status;
		gameObject.SetActive(true);

		// ItemManager is cached only by Init, so Init must run before this call.
		SetText(PriceIcon);
	}
	
	void SetText(Sprite PriceIcon)
	{
		transform.FindChild("Txt_ItemName").GetComponent<Text>().text = Status.name;
		transform.FindChild("SenseBG/SenseNum").GetComponent<Text>().text = Status.sense.ToString();
		// Count and price get a one-character suffix, which shop_btn_decide_interior strips before
		// parsing.
		transform.FindChild("HaveBG/HaveNum").GetComponent<Text>().text = string.Format("{0}個",ItemManager.GetItemCount(Status.id));
		transform.FindChild("PriceBG/PriceNum").GetComponent<Text>().text = string.Format("{0}個",Status.money);
		transform.FindChild("PriceIcon").GetComponent<Image>().sprite = PriceIcon;
		
	}
}
