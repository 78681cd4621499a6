/*
 * Builds and opens the purchase-confirmation popup for one interior shop item. OnClick goes
 * through ShopItemManager.MainAction, and BuyInterior takes the item record from EspStatus and
 * EspPriceIcon when they are set, or else from the shop_btn_itemicon_interior on the parent row.
 * It fills BuyUIPrefab's item fields and bottom message, then opens it with
 * UIPopupWindow.OpenTemplate. When the balance in the item's currency is below the price, the
 * positive button is rewired to store the shop id in CHash and leave for the jewel shop or the
 * mini-game top. Otherwise OK adds a shop_btn_decide_interior to this object and runs its OnClick.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Core.Base;
using Core.Scene;

public class shop_btn_buying_interior : MonoBehaviour,IPointerUpHandler,IPointerDownHandler
{
	public  BuyShopItemUI BuyUIPrefab;

	public BuyShopItemUI BuyOneResultUIPrefab;
	/// <summary>
	/// Key under which the item's shop_id is stored in CHash before changing scene because the
	/// player cannot afford the item.
	/// </summary>
	private const string HashKeyShopInterior = "SHOP_BUY_INTERIOR";
	
	//Reather
	public CIMstShop EspStatus;
	public Sprite EspPriceIcon;
	public ShopItemManager ShopItemManager;
	GameObject ItemManager;

	void Start()
	{
		// Looks up the scene object named ItemManager, replacing any manager assigned in the
		// inspector; OnClick needs this to have run first.
		ShopItemManager = GameObject.Find("ItemManager").GetComponent<ShopItemManager>();
	}

	public void OnClick()
	{
		// The purchase flow runs only inside the callback that MainAction invokes; the popup's
		// OnOpenAction later calls ActionOk.
		ShopItemManager.MainAction(()=>{
			BuyInterior();
		});
	}
	
	void BuyInterior()
	{
		CIMstShop Status;
		
		Sprite PriceIcon = null;

		// A non-null EspStatus must come with EspPriceIcon. Without it the parent object must
		// carry shop_btn_itemicon_interior and a child named PriceIcon.
		if(EspStatus == null)
		{
			GameObject ParentItem = transform.parent.gameObject;

			Status = ParentItem.transform.GetComponent<shop_btn_itemicon_interior>().Status;
			PriceIcon = ParentItem.transform.FindChild("PriceIcon").GetComponent<Image>().sprite;
			
		}else
		{
			Status = EspStatus;
			PriceIcon = EspPriceIcon;
		}

		string ItemName = Status.name;
		int Sense = Status.sense;
		int HaveCount = ShopItemManager.GetItemCount(Status.id);
		int Price = Status.money;
		int PriceType = Status.money_type;

		// Hands the chosen record to the manager before any popup is built.
		ShopItemManager.SetBuyInterior(Status);
		// These writes go to BuyUIPrefab before it is opened. Later lookups go through the popup's
		// ContentRoot/ShopOneItemBuy(Clone) path, so changes made after opening must use that
		// path.
		BuyShopItemUI BuyUI = BuyUIPrefab.GetComponent<BuyShopItemUI>();
		BuyUI.SetBuyAvatar(ItemName,Sense,Price,HaveCount,PriceType);
		
		
		BuyUI.transform.FindChild("ItemList/BuyAvatarInteriorBase/PriceIcon").GetComponent<Image>().sprite = PriceIcon;

		string Message = string.Empty;
		
		GameObject MessageBase = BuyUI.transform.FindChild("BottomMessage").gameObject;
		
		// Balance in the item's currency; every money_type other than Jewel is treated as stars.
		int HasCount;
		// Example: a jewel item priced 300 with GetTotalJewel returning 120 gives HasCount 120, so
		// the later 300 > 120 test takes the shortage branch.
		if(PriceType == (int)global::ShopItemManager.Price.Jewel)
		{
			Message = string.Format("{0}が不足しています","ジュエル");
			HasCount = ShopItemManager.GetTotalJewel();
			
			MessageBase.transform.FindChild("Txt_NeedPrice").GetComponent<Text>().text = "必要ジュエル";
			MessageBase.transform.FindChild("Txt_HavePrice").GetComponent<Text>().text = "所持ジュエル";
			MessageBase.transform.FindChild("HavePriceNum").GetComponent<Text>().text = string.Format("{0}個",ShopItemManager.GetTotalJewel());
		}else
		{
			Message = string.Format("{0}が不足しています","スター");
			HasCount = ShopItemManager.GetTotalStar();
			
			MessageBase.transform.FindChild("Txt_NeedPrice").GetComponent<Text>().text = "必要スター";
			MessageBase.transform.FindChild("Txt_HavePrice").GetComponent<Text>().text = "所持スター";
			MessageBase.transform.FindChild("HavePriceNum").GetComponent<Text>().text = string.Format("{0}個",ShopItemManager.GetTotalStar());
		}

		MessageBase.transform.FindChild("NeedPriceNum").GetComponent<Text>().text = string.Format("{0}個",Price);
		MessageBase.transform.FindChild("Txt_NeedPrice/NeedPriceIcon").GetComponent<Image>().sprite = PriceIcon;
		MessageBase.transform.FindChild("Txt_HavePrice/HavePriceIcon").GetComponent<Image>().sprite = PriceIcon;


		// Same component as BuyUI; the height must be set before OpenTemplate builds the popup.
		BuyShopItemUI Buy = BuyUIPrefab.GetComponent<BuyShopItemUI>();
		Buy.Height = 350f;
		BuyUIPrefab.transform.localPosition = new Vector3(0,0,0);
		UIPopupWindow PopContent = UIPopupWindow.OpenTemplate(
										 UIPopupWindow.Type.CANCEL_OK,
										 "購入確認",
										 string.Empty,
										 BuyUIPrefab,
										 new UICommonButton.ButtonAction(() =>
		                                                                             {
															// A new decide component is added to this button
															// every time the OK callback runs, and it receives
															// the single-result prefab and the record.
															shop_btn_decide_interior Decide = gameObject.AddComponent<shop_btn_decide_interior>();
															Decide.BuyUIPrefab = BuyOneResultUIPrefab;
															Decide.SetStatus(Status);
															Decide.OnClick();
															return true;
								                        }),
								                        null);
		// Pairs with the MainAction call in OnClick once the popup has opened.
		PopContent.OnOpenAction += () =>
		{
			ShopItemManager.ActionOk();
		};	

		// The item icon is set on the opened copy, not on the prefab.
		ShopItemManager.GetSetSpriteInterior(Status.id,PopContent.transform.FindChild("ContentRoot/ShopOneItemBuy(Clone)/ItemList/BuyAvatarInteriorBase/ItemIcon"));
		
		GameObject BottomMessageContentObj = PopContent.transform.FindChild("ContentRoot/ShopOneItemBuy(Clone)/BottomMessage").gameObject;
		
		// The child at the POSITIVE index of Button/Button is the right-hand button that gets
		// relabelled below.
		Transform ButtonObj = PopContent.transform.FindChild("Button/Button").GetChild((int)UICommonButton.ButtonType.POSITIVE); 
		
		// Strict comparison: a price equal to the balance counts as affordable.
		if(Price > HasCount)
		{
			if(PriceType == (int)global::ShopItemManager.Price.Jewel)
			{
				BottomMessageContentObj.transform.FindChild("Txt_Message2").gameObject.SetActive(false);
				BottomMessageContentObj.transform.FindChild("Txt_Message1").GetComponent<Text>().text = Message;
				ButtonObj.FindChild("Text").GetComponent<Text>().text = "ジュエルを\n購入する";
				
				// Clears runtime listeners, then adds one that closes the popup, records the shop
				// id and fades to the jewel shop scene.
				ButtonObj.GetComponent<Button>().onClick.RemoveAllListeners();
				ButtonObj.GetComponent<Button>().onClick.AddListener(() =>
                                                                      {
					PopContent.Close();
					// shop_id is stored as a string; the decide step stores Status.id under the
					// same key instead.
					CHash.Add(HashKeyShopInterior, Status.shop_id.ToString());
					SceneManager.instance.ChangeScene(SceneList.eScene._ShopJewel, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
				});
			}else
			{
				BottomMessageContentObj.transform.FindChild("Txt_Message2").gameObject.SetActive(false);
				BottomMessageContentObj.transform.FindChild("Txt_Message1").GetComponent<Text>().text = Message;
				ButtonObj.FindChild("Text").GetComponent<Text>().text = "スターを\nあつめる";
				
				ButtonObj.GetComponent<Button>().onClick.RemoveAllListeners();
				ButtonObj.GetComponent<Button>().onClick.AddListener(() =>
                                                                      {
					PopContent.Close();
					CHash.Add(HashKeyShopInterior, Status.shop_id.ToString());
					SceneManager.instance.ChangeScene(SceneList.eScene._MiniGame_Top, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
				});
			}
		}else
		{
			ButtonObj.FindChild("Text").GetComponent<Text>().text = "購入する";
			string Message2 = string.Format("上記{0}を購入しますか？","インテリア");
			BottomMessageContentObj.transform.FindChild("Txt_Message2").GetComponent<Text>().text = Message2;
			BottomMessageContentObj.transform.FindChild("Txt_Message2").gameObject.SetActive(true);
			// HaveCount is how many of this item are already owned. Zero hides Txt_Message1;
			// otherwise it shows the already-owned notice.
			if(HaveCount == 0)
			{
				BottomMessageContentObj.transform.FindChild("Txt_Message1").gameObject.SetActive(false);
			}else
			{
				string Mes = string.Empty;
				Mes = string.Format("すでに所持している{0}が含まれています。","インテリア");
				BottomMessageContentObj.transform.FindChild("Txt_Message1").GetComponent<Text>().text = Mes;
				BottomMessageContentObj.transform.FindChild("Txt_Message1").gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// The pointer handlers are empty; clicks arrive through OnClick.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData)
	{

	}

	
	public void OnPointerUp(PointerEventData eventData)
	{

	}
}
