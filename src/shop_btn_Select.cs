/*
 * Handles one shop item button. SetStatus copies an item's master fields along with the owned
 * count and jewel balance from ShopButtonManager. OnClick waits for the manager to close any open
 * popup, then opens one of three popups: a refusal for extension items that would pass the cap, an
 * offer to visit the jewel shop when the price is above the balance, or a purchase popup whose buy
 * button hands a new CIMstShop to a shop_btn_Buy component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class shop_btn_Select : MonoBehaviour {

	/// <summary>
	/// MakePop refuses closet and interior extensions when owned plus set size is over this cap;
	/// e.g. 480 owned plus a set of 30 gives 510 and is refused, while exactly 500 passes.
	/// </summary>
	private const int ExtendItemLimit = 500;

	public BuyShopItemUI BuyUIPrefab;
	public BuyShopItemUI ResultUIPrefab;

	public CIMstShop BuyItemStatus;

	public int ShopId = 0;
	public int Id = 0;
	public string Name;
	public int Value = 0;
	public Sprite Icon;
	public int Money = 0;
	public int Have;
	public int HaveJewel;
	public int Type;
	public int EffectValue;

	public ShopButtonManager ShopManager; 

	public void SetStatus(CIMstShop BuyItemStatus,ShopButtonManager ShopButtonManager){
		this.ShopId = BuyItemStatus.shop_id;
		this.Id = BuyItemStatus.id; 
		this.Value = BuyItemStatus.value;
		this.Money = BuyItemStatus.money;
		// Have and HaveJewel are the values at the time SetStatus runs; MakePop compares against
		// these copies.
		this.Have = ShopButtonManager.GetCount(BuyItemStatus.effect_type);
		this.HaveJewel = ShopButtonManager.HaveJewel;
		this.Name = BuyItemStatus.name;
		this.Type = BuyItemStatus.effect_type;
		this.EffectValue = BuyItemStatus.effect_value;
		this.ShopManager = ShopButtonManager;
	}

	public void OnClick()
	{
        StartCoroutine(MakePop());
    }

	private IEnumerator MakePop(){
        // Waits for the manager's PopClose coroutine to finish before any new popup opens.
        yield return StartCoroutine(ShopManager.PopClose());

        string ItemName = string.Format("{0}個セット", Value);//商品名

        BuyItemStatus = new CIMstShop();

        if (Type == (int)EffectType.ClothSpaceAdd || Type == (int)EffectType.JingroStorageAdd)
        {//クローゼット、インテリア拡張
            if ((Value + Have) > ExtendItemLimit)
            {//所持数が500を超える
                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "アイテム購入不可", "クローゼット及びインテリア拡張アイテムは500個までしか持つことが出来ません。", null, () => {
					// EndAction may be null; each closing path calls it only when it is set.
					if (ShopManager.EndAction != null) {
						ShopManager.EndAction ();
					}
					return true;
				}, null);
                yield break;
            }
        }
        
        if (Money > HaveJewel)
        {//ジュエルが足りない

            //セレクト商品のポップ表示
            UIPopupWindow content = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_DECIDE, "ジュエル不足", "ジュエルが不足しています。\nショップでジュエルを購入しますか？", null, () => {
                // Decide leaves for the jewel shop scene; cancel only runs EndAction.
                Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._ShopJewel, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
                return true;
            }, () =>
            {
				if ( ShopManager.EndAction != null )
				{
					ShopManager.EndAction();
				}
				return true;
            });

			Transform Button = content.transform.FindChild ("Button/Button");
			Button.transform.GetChild (1).FindChild ("Text").GetComponent<Text> ().text = "ジュエル購入";
        }
        else
        {
            //セレクト商品のポップ表示
            BuyShopItemUI set = BuyUIPrefab.GetComponent<BuyShopItemUI>();
            set.SetBuyItem(ItemName, Icon, Money, HaveJewel, Name, Value, EffectValue, Type);
            BuyUIPrefab.transform.localPosition = new Vector3(0, 0, 0);
            BuyUIPrefab.GetComponent<BuyShopItemUI>().Height = 460;
            UIPopupWindow cont = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL, Name, string.Empty, BuyUIPrefab, null, () =>
            {
				if ( ShopManager.EndAction != null )
				{
					ShopManager.EndAction();
				}
				return true;
            });
            // The buy button receives a new CIMstShop filled from the copied fields, not the
            // master object.
            BuyItemStatus.shop_id = ShopId;
            BuyItemStatus.id = Id;
            BuyItemStatus.value = Value;
            BuyItemStatus.money = Money;
            BuyItemStatus.name = Name;
            BuyItemStatus.effect_type = Type;
            var Button = cont.addButton("購入する", Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_red, 0f, (int)(UICommonButton.COLOR.RED), () =>
            {
				// The buy component is added to the popup's own object and clicked at once.
				shop_btn_Buy buyButton = cont.gameObject.AddComponent<shop_btn_Buy> ();
				buyButton.ResultUIPrefab = ResultUIPrefab;
                buyButton.SetStatus(BuyItemStatus, ShopManager);
                buyButton.OnClick();
                return true;
            });
            ShopManager.GetSprite(cont.transform.FindChild("ContentRoot/BuyItemBase(Clone)/ItemIcon").GetComponent<Image>(), Id,Value);
        }
    }
}
