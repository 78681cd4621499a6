/*
 * Completes the purchase confirmed in shop_btn_buying_interior and shows the result popup. OnClick
 * reads name, sense, owned count and price back from the texts of the on-screen
 * BuyAvatarInteriorBase, and reads the price type from ShopOneItemBuy(Clone). It rechecks the
 * balance with Check, updates the manager balance, fills BuyUIPrefab and calls ResultBuying, whose
 * callback runs ResultPopMake. SetStatus must be called before OnClick because Status is read
 * throughout. One test, BoxCount >= HaveCount + Status.value, chooses the popup height, the owned
 * count shown, the message and, for clothing, the closet flag.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;
using Core.Scene;
public class shop_btn_decide_interior : MonoBehaviour {
	
	/// <summary>
	/// Removed from CHash when the result popup's OK leads to the closet.
	/// </summary>
	private const string HashKeyShopAvatar = "SHOP_BUY_AVATAR";
	private const string HashKeyShopInterior = "SHOP_BUY_INTERIOR";
	//Refer
	ShopItemManager ShopItemManager;
	public BuyShopItemUI BuyUIPrefab;
	CIMstShop Status;


	/// <summary>
	/// Returns false when the balance in the Type currency is below Price, and true when it is
	/// equal or higher. Any non-Jewel type is compared against stars.
	/// </summary>
	private bool Check(int Type,int Price)
	{
		bool Flg = true;

		if(Type == (int)global::ShopItemManager.Price.Jewel)
		{
			if(ShopItemManager.GetTotalJewel() < Price)
			{
				Flg = false;
			}
		}else
		{
			if(ShopItemManager.GetTotalStar() < Price)
			{
				Flg = false;
			}
		}

		return Flg;
	}

	public void OnClick()
	{
		// All inputs come from UI text, so the confirmation popup must still exist and its texts
		// must keep their formats.
		GameObject BuyPrefab = GameObject.Find("BuyAvatarInteriorBase");
		string Name = BuyPrefab.transform.FindChild("Txt_ItemName").GetComponent<Text>().text;
		string Sense = BuyPrefab.transform.FindChild("SenseBG/SenseNum").GetComponent<Text>().text;
		string HaveCount = BuyPrefab.transform.FindChild("HaveBG/HaveNum").GetComponent<Text>().text; 
		string Price = BuyPrefab.transform.FindChild("PriceBG/PriceNum").GetComponent<Text>().text;
		Sprite ItemSprite = BuyPrefab.transform.FindChild("ItemIcon").GetComponent<Image>().sprite;
		Sprite PriceIconSprite = BuyPrefab.transform.FindChild("PriceIcon").GetComponent<Image>().sprite;

		GameObject Content = GameObject.Find("ShopOneItemBuy(Clone)");
		int PriceType = Content.transform.GetComponent<BuyShopItemUI>().Type;
		// Substring drops the final character, the counter suffix written by
		// string.Format("{0}個"). For example "3個" becomes "3" and parses to 3. An empty text makes
		// Substring throw.
		int HaveCountInt = int.Parse(HaveCount.Substring(0,HaveCount.Length - 1));
		int PriceInt = int.Parse(Price.Substring(0,Price.Length-1));
		int SenseInt = int.Parse(Sense);

		GameObject ItemManager = GameObject.Find("ItemManager");
		ShopItemManager = ItemManager.GetComponent<ShopItemManager>();

		// When the balance falls short, nothing changes and no popup opens.
		if(!Check(PriceType,PriceInt))
		{
			return;
		}

		Transform After = BuyUIPrefab.transform.FindChild("BottomMessage/StatusBase");
		Text TxtAfter = After.FindChild("Txt_After").GetComponent<Text>();
		Text AfterNum = After.FindChild("AfterNum").GetComponent<Text>();

		Image AfterIcon = After.FindChild("Txt_After/PriceIcon").GetComponent<Image>();
		AfterIcon.sprite = PriceIconSprite;

		if((int)PriceType == (int)global::ShopItemManager.Price.Jewel)
		{
			ShopItemManager.PlusJewel(PriceInt);
			TxtAfter.text = "購入後ジュエル";
			AfterNum.text = ShopItemManager.GetTotalJewel().ToString();
		}else
		{
			ShopItemManager.PlusStar(PriceInt);
			TxtAfter.text = "購入後スター";
			AfterNum.text = ShopItemManager.GetTotalStar().ToString();
		}
		
		// Totals are read after the balance update so the result screen shows the new amounts.
		int JewelNum = ShopItemManager.GetTotalJewel();
		int StarNum = ShopItemManager.GetTotalStar();

		// Capacity depends on the manager's current category: the clothing box total for Clothing,
		// otherwise the furniture total.
		int BoxCount = 0;
		if(ShopItemManager.GetNowType() == global::ShopItemManager.ItemType.Clothing)
		{
			BoxCount = ShopItemManager.GetTotalClothingBox();
		}else
		{
			BoxCount = ShopItemManager.GetTotalFurniture();
		}

		BuyShopItemUI BuyUI = BuyUIPrefab.GetComponent<BuyShopItemUI>();

		int HaveCount2 = ShopItemManager.GetHaveCount();
		float Height = 0f;
		// Example: BoxCount 100, HaveCount2 98 and value 1 gives 100 >= 99, so the height is 280
		// and the owned count is shown as HaveCountInt + 1. With HaveCount2 100 the height is 300
		// and the count is unchanged.
		if(BoxCount >= HaveCount2 + Status.value)
		{
			Height = 280f;
			BuyUI.SetBuyOneAvatar(Name,SenseInt,PriceInt,HaveCountInt + Status.value,ItemSprite,JewelNum,StarNum,PriceIconSprite);
		}else
		{
			Height = 300f;
			BuyUI.SetBuyOneAvatar(Name,SenseInt,PriceInt,HaveCountInt,ItemSprite,JewelNum,StarNum,PriceIconSprite);
		}

		BuyUIPrefab.transform.localPosition = new Vector3(0,0,0);
		// The result popup opens only when ResultBuying invokes this callback, which uses the
		// values computed above.
		ShopItemManager.ResultBuying(Status,()=>{
			ResultPopMake(BoxCount,HaveCount2,Height);
		});
	}

	/// <summary>
	/// BoxCount and HaveCount must be the values used in OnClick so that the message matches the
	/// layout chosen there.
	/// </summary>
	public void ResultPopMake(int BoxCount,int HaveCount, float Height)
	{

		BuyUIPrefab.Height = Height;

		UIPopupWindow PopContent = 
			UIPopupWindow.OpenTemplate(
								UIPopupWindow.Type.CANCEL_OK,
								"購入確認",
								string.Empty,
								BuyUIPrefab,
								new UICommonButton.ButtonAction(() => {
										// OK for clothing leads to the closet and removes the
										// avatar key. Other items store Status.id and go to the
										// room scene.
										if(ShopItemManager.GetNowType() == global::ShopItemManager.ItemType.Clothing)
										{
											CHash.Del(HashKeyShopAvatar);
											if(BoxCount >= HaveCount + Status.value)
											{
												// The CLOSET_START_MALE_AVATAR flag is set only when
												// capacity allows and group_id is 51 or above.
												if(Status.group_id >= 51)
												{
													CHash.Add(chash_key.CLOSET_START_MALE_AVATAR, 1);
												}
												SceneManager.instance.ChangeScene(SceneList.eScene._closet, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.CurrentNoStack, true, 0);
											}else
											{
												SceneManager.instance.ChangeScene(SceneList.eScene._closet, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.CurrentNoStack, true, 0);
											}
										}else
										{
											CHash.Add(HashKeyShopInterior, Status.id);
											SceneManager.instance.ChangeScene(SceneList.eScene._Room, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.CurrentNoStack,true,0);
										}
									return true;
								}),
								null);
		
		Transform ButtonRight = PopContent.transform.FindChild("Button/Button").GetChild((int)UICommonButton.ButtonType.POSITIVE); 
		// The NATIVE-index child is the left button; it is relabelled for buying again.
		Transform ButtonLeft = PopContent.transform.FindChild("Button/Button").GetChild((int)UICommonButton.ButtonType.NATIVE);
		
		GameObject Message1 = PopContent.transform.FindChild("ContentRoot/BuyOneResultAvatar(Clone)/BottomMessage/Txt_Message").gameObject;
		GameObject Message2 = PopContent.transform.FindChild("ContentRoot/BuyOneResultAvatar(Clone)/BottomMessage/Txt_Message2").gameObject;

		ButtonLeft.FindChild("Text").GetComponent<Text>().text = "続けて\n購入する";

		if(ShopItemManager.GetNowType() == global::ShopItemManager.ItemType.Clothing)
		{
			Message1.GetComponent<Text>().text = "アバターの購入が完了いたしました。";
			ButtonRight.FindChild("Text").GetComponent<Text>().text = "さっそく\n着る";
		}else
		{
			Message1.GetComponent<Text>().text = "インテリアの購入が完了いたしました。";
			ButtonRight.FindChild("Text").GetComponent<Text>().text = "さっそく\n置く";
		}

		// Same capacity test as in OnClick: it shows Txt_Message when within capacity and
		// Txt_Message2 otherwise.
		if(BoxCount >= HaveCount + Status.value)
		{
			Message1.SetActive(true);
		    Message2.SetActive(false);
		}else
		{
			Message1.SetActive(false);
		    Message2.SetActive(true);
		}
	}

	public void SetStatus(CIMstShop Status)
	{
		this.Status = Status;
	}
}
