/*
 * Purchase button for one shop entry. SetStatus copies the entry and takes a snapshot of the owned
 * count and jewel balance from the manager. OnClick closes the open common popup, buys one unit
 * through the manager and, once the purchase succeeds, shows a result popup.
 */
using UnityEngine;

public class shop_btn_Buy : MonoBehaviour {

    public BuyShopItemUI ResultUIPrefab;
    public CIMstShop BuyItemStatus;
    public int ShopId, Id, Value;
    public string Name;
    public Sprite Icon;
    public int Price;
    public int Have;
    public int HaveJewel;
    public int Type;
    public ShopButtonManager ShopManager;

    public void SetStatus(CIMstShop BuyItemStatus, ShopButtonManager ShopManager)
    {
        this.ShopId = BuyItemStatus.shop_id;
        this.Id = BuyItemStatus.id;
        this.Value = BuyItemStatus.value;
        this.Icon = null;
        this.Price = BuyItemStatus.money;
        // The owned count is looked up by effect type and fixed at this moment; later purchases do
        // not update it.
        this.Have = ShopManager.GetCount(BuyItemStatus.effect_type);
        this.HaveJewel = ShopManager.HaveJewel;
        this.Name = BuyItemStatus.name;
        this.Type = BuyItemStatus.effect_type;
        this.ShopManager = ShopManager;
    }

    public void OnClick()
    {
        BuyItemStatus = new CIMstShop();
        // The popup is found by its instantiated object name, so one must be open when clicking.
        GameObject ObjToDestroy = GameObject.Find("CommonWindow(Clone)");
        UIPopupWindow cWindow = ObjToDestroy.GetComponent<UIPopupWindow>();
        cWindow.Close();

        ShopManager.ResultBuyItem(ShopId, 1, delegate()
        {
            int PointToClear = 0;
            string MessageResult;

            // Type 4 also fetches the points still needed to clear; other types leave it at 0.
            if(Type == 4)
            {               
                PointToClear = ShopManager.GetToClearPoint();
                MessageResult = Name + "の購入が完了いたしました。";
            }
            else if(Type == 6)
            {
                Name = "クローゼットの上限";
                MessageResult = "クローゼットの上限の拡張が完了いたしました。";
            }else if(Type == 7)
            {
                Name = "インテリアBOXの上限";
                MessageResult = "インテリアBOXの上限の拡張が完了いたしました。";
            }
            else
            {
                MessageResult = Name + "の購入が完了いたしました。";
            }
            ResultUIPrefab.transform.localPosition = new Vector3(0, 0, 0);
            // Result figures use the snapshot: owning 3 with a value of 10 shows 3 to 13, and 500
            // jewels with a price of 100 shows 400.
            ResultUIPrefab.GetComponent<BuyShopItemUI>().BuyItemResult(Name, Have, Have + Value, HaveJewel - Price, MessageResult, PointToClear);
            UIPopupWindow Result = UIPopupWindow.OpenTemplate(
                 UIPopupWindow.Type.NOBUTTON,
                 "購入完了", string.Empty,
                 ResultUIPrefab,
                 null, null
             );
            // When the shop was opened from another scene, the close button calls UpdateAction and
            // then EndAction, both only when EndAction is set. Otherwise a button to keep buying
            // is added.
            if (ShopManager.ActionOtherSceneFlg)
            {
                Result.addCloseButton(null, 0, 0, delegate ()
                {
                    if (ShopManager.EndAction != null)
                    {
                        ShopManager.UpdateAction();
                        ShopManager.EndAction();
                    }
                    return true;
                });
            }
            else
            {
                Result.addButton("続けて\n購入する", Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_blue, 0, 0);
            }
            // Types 6 and 7 are capacity extensions, so only other types get a button that uses
            // the item right away.
            if (Type != 6 && Type != 7)
            {
                Result.addButton("さっそく\n使用する", Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_red, 0, 0, delegate ()
                {
                    ShopManager.ItemUse(Id);
                    return true;
                });
            }
        });
    }
}
