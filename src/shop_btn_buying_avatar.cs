/*
 * Opens the purchase confirmation popup for an avatar item. The item is either one set through
 * SetEspecially, which takes priority and is used only once, or the item currently tapped in the
 * ShopItemListManagerAvatar list. BuyAvatar fills BuyUIPrefab with name, sense, price, owned count
 * and currency labels. It then opens a cancel/OK popup whose OK handler adds a
 * shop_btn_decide_interior to this object and runs it with BuyOneResultUIPrefab. Finally it
 * compares the price with the player's balance: when funds are short, the popup's button is
 * rewired to store the shop id under HashKeyShopAvatar and change scene so the player can get more
 * currency.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;


public class shop_btn_buying_avatar : MonoBehaviour {
	/// <summary>
	/// Key under which the shop id is stored in CHash before leaving to get more currency; it is
	/// deleted when a SetEspecially item is bought.
	/// </summary>
	private const string HashKeyShopAvatar = "SHOP_BUY_AVATAR";

	private GameObject ItemManager;
	private GameObject ItemBase;
	private ShopItemManager ShopItemManager;
	private ShopItemListManagerAvatar BuyItemBase;
	public BuyShopItemUI BuyUIPrefab;
    public BuyShopItemUI BuyOneResultUIPrefab;

	private CIMstShop EspeciallyItem;

	// Use this for initialization
	void Start () {
		Init ();
	}

	public void Init(){
		ItemManager = GameObject.Find ("ItemManager");
		ItemBase = GameObject.Find ("ItemBase");
		ShopItemManager = ItemManager.GetComponent<ShopItemManager> ();
		BuyItemBase = GameObject.Find ("BuyItemBase").transform.GetComponent<ShopItemListManagerAvatar> ();

	}

	/// <summary>
	/// Sets an item to buy on the next click instead of the tapped one; passing null clears it.
	/// </summary>
	public void SetEspecially(CIMstShop PopItem = null){
		EspeciallyItem = PopItem;
	}

	public void OnClick(){
		ShopItemManager.MainAction (() => {
			BuyAvatar ();
		});
	}

	private void BuyAvatar(){
		CIMstShop BuyItem;

		// An id of 0 with no special item means nothing is selected, so the pending action is
		// released with ActionOk and no popup opens.
		if (BuyItemBase.TapStatus.id == 0 && EspeciallyItem == null) {
			ShopItemManager.ActionOk ();
			return;
		}

		// The special item is used once: it is cleared and its CHash key removed, so a later click
		// falls back to the tapped item.
		if (EspeciallyItem != null) {
			BuyItem = EspeciallyItem;
			EspeciallyItem = null;
			CHash.Del (HashKeyShopAvatar);
		} else {
			BuyItem = BuyItemBase.TapStatus;
		}


        Debug.Log(BuyItem.id);

        int HaveMoney;
        // Owned count for this item; further down, a value of 0 hides the already-owned notice.
        int total_plus_count = ShopItemManager.GetItemCount(BuyItem.id);

		// The icon is copied from the on-screen ItemBase, so the popup shows the same currency
		// icon as the item view.
		Sprite PriceIcon = ItemBase.transform.FindChild ("PriceIcon").GetComponent<Image> ().sprite;
		string name = BuyItem.name;
		int sense = BuyItem.sense;
		int price = BuyItem.money;
        int money_type = BuyItem.money_type;

		BuyShopItemUI buy_item_ui = BuyUIPrefab.GetComponent<BuyShopItemUI> ();
		buy_item_ui.SetBuyAvatar (name,sense,price,total_plus_count,money_type);
		buy_item_ui.transform.FindChild("ItemList/BuyAvatarInteriorBase/PriceIcon").GetComponent<Image>().sprite = ItemBase.transform.FindChild("PriceIcon").GetComponent<Image>().sprite;

        GameObject bottom_message =  buy_item_ui.transform.FindChild("BottomMessage").gameObject;
        string poor_msg;
        // money_type 2 selects the jewel balance and labels; any other value is treated as stars.
        if (money_type == 2)
        {
            poor_msg = string.Format("{0}が不足しています", "ジュエル");
            HaveMoney = ShopItemManager.GetTotalJewel();
            bottom_message.transform.FindChild("HavePriceNum").GetComponent<Text>().text = string.Format("{0}個", HaveMoney);
            bottom_message.transform.FindChild("Txt_NeedPrice").GetComponent<Text>().text = "必要ジュエル";
            bottom_message.transform.FindChild("Txt_HavePrice").GetComponent<Text>().text = "所持ジュエル";
        }
        else
        {
            poor_msg = string.Format("{0}が不足しています", "スター");
            HaveMoney = ShopItemManager.GetTotalStar();
            bottom_message.transform.FindChild("HavePriceNum").GetComponent<Text>().text = string.Format("{0}個", HaveMoney);
            bottom_message.transform.FindChild("Txt_NeedPrice").GetComponent<Text>().text = "必要スター";
            bottom_message.transform.FindChild("Txt_HavePrice").GetComponent<Text>().text = "所持スター";
        }

        bottom_message.transform.FindChild("NeedPriceNum").GetComponent<Text>().text = string.Format("{0}個",price);
        bottom_message.transform.FindChild("Txt_NeedPrice/NeedPriceIcon").GetComponent<Image>().sprite = PriceIcon;
        bottom_message.transform.FindChild("Txt_HavePrice/HavePriceIcon").GetComponent<Image>().sprite = PriceIcon;
		BuyUIPrefab.GetComponent<BuyShopItemUI> ().Height = 350;
        BuyUIPrefab.transform.localPosition = new Vector3(0f,0f,0f);


		// The OK callback returns true, and each OK adds a new shop_btn_decide_interior component
		// to this GameObject.
		var PopContent = UIPopupWindow.OpenTemplate (UIPopupWindow.Type.CANCEL_OK, "購入確認", string.Empty, BuyUIPrefab, () => {

            shop_btn_decide_interior shop_btn_decide_interior = this.gameObject.AddComponent<shop_btn_decide_interior>();
            shop_btn_decide_interior.SetStatus(BuyItem);
            shop_btn_decide_interior.BuyUIPrefab = BuyOneResultUIPrefab;
            shop_btn_decide_interior.OnClick();

            return true;
        } );


		// ActionOk runs once the popup has opened, which releases the action that MainAction
		// started in OnClick.
		PopContent.OnOpenAction += () => {
			ShopItemManager.ActionOk();
		};

		//アイコン
		ShopItemManager.GetSetSpriteAvatar (BuyItem.id, BuyItem.group_id, PopContent.transform.FindChild ("ContentRoot/ShopOneItemBuy(Clone)/ItemList/BuyAvatarInteriorBase/ItemIcon"));
		GameObject buylist = PopContent.transform.FindChild ("ContentRoot/ShopOneItemBuy(Clone)/BottomMessage").gameObject;
		// Child 1 of the button row is the button whose text, and in the shortage case whose
		// listener, is replaced below.
		Transform btn = PopContent.transform.FindChild ("Button/Button").GetChild (1);

        Debug.Log(price + " : " + HaveMoney);
		// The check is strictly greater: a price of 300 against a balance of 250 takes the
		// shortage branch, while 250 against 250 allows the purchase.
		if (price > HaveMoney) {
            if (money_type == 2)
            {
                buylist.transform.FindChild("Txt_Message2").gameObject.SetActive(false);
                buylist.transform.FindChild("Txt_Message1").GetComponent<Text>().text = poor_msg;
                btn.FindChild("Text").GetComponent<Text>().text = "ジュエルを\n購入する";
                // Removing all listeners drops the popup's own OK handling, so this button only
                // closes the popup, records the item and switches scene.
                btn.GetComponent<Button>().onClick.RemoveAllListeners();
                btn.GetComponent<Button>().onClick.AddListener(() =>
                {
                    PopContent.Close();
                    //ショップのIDも一緒に送って済んだ時に消させる
                    CHash.Add(HashKeyShopAvatar, "1," + BuyItem.shop_id.ToString());
                    SceneManager.instance.ChangeScene(SceneList.eScene._ShopJewel, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
                }
                 );
            }
            else
            {
                buylist.transform.FindChild("Txt_Message2").gameObject.SetActive(false);
                buylist.transform.FindChild("Txt_Message1").GetComponent<Text>().text = poor_msg;
                btn.FindChild("Text").GetComponent<Text>().text = "スターを\nあつめる";
                btn.GetComponent<Button>().onClick.RemoveAllListeners();
                btn.GetComponent<Button>().onClick.AddListener(() =>
                {
                    PopContent.Close();
                    CHash.Add(HashKeyShopAvatar, "1," + BuyItem.shop_id.ToString());
                    SceneManager.instance.ChangeScene(SceneList.eScene._MiniGame_Top, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
                }
                );
            }
		} else {
			btn.FindChild("Text").GetComponent<Text>().text = "購入する";
			buylist.transform.FindChild ("Txt_Message2").gameObject.SetActive (true);

            buylist.transform.FindChild("Txt_Message2").GetComponent<Text>().text = string.Format("上記{0}を購入しますか？", "アバター");

            // A count of zero hides the already-owned notice; any other value shows it.
            if (total_plus_count == 0)
            {
				buylist.transform.FindChild ("Txt_Message1").gameObject.SetActive (false);
			} else {

                buylist.transform.FindChild("Txt_Message1").GetComponent<Text>().text = string.Format("すでに所持している{0}が含まれています。", "アバター");
				buylist.transform.FindChild ("Txt_Message1").gameObject.SetActive (true);
			}
		}
	}
}
