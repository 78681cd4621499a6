/*
 * Fills the purchase popup body used by the bonus-story buttons: title, story sprite, price and
 * current balance. Labels switch between jewels and stars by the shop row's money_type. The height
 * is fixed for the popup layout.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;
using Core.Atlas;

public class BuyStory : PopupContentBase
{
    public override float ContentHeight
    {
        get
        {
            // Fixed height for the popup window to reserve for this content.
            return 570.0f;
        }
    }
    /// <summary>
    /// Child objects are found by path, so the prefab must contain every named child, or the
    /// chained GetComponent call fails.
    /// </summary>
    public void Set(string title, Sprite abSprite, CIMstShop mstShop, CIUserProfile profile, string note)
    {
        transform.FindChild("title").GetComponent<Text>().text = title;
        transform.FindChild("logo").GetComponent<Image>().sprite = abSprite;
        if(mstShop.money_type == (int)CShop.MONEY_TYPE.STONE)
        {
            transform.FindChild("NeedJewelBase/Txt_HaveJewel").GetComponent<Text>().text = "必要ジュエル";
            transform.FindChild("HaveJewelBase/Txt_HaveJewel").GetComponent<Text>().text = "所持ジュエル";
            // The owned jewel total is paid plus free, e.g. 150 paid and 100 free shows 250.
            transform.FindChild("HaveJewelBase/HaveJewelNum").GetComponent<Text>().text = string.Format("{0}個", (profile.paid_stone + profile.free_stone));
        }
        else
        {
            transform.FindChild("NeedJewelBase/Txt_HaveJewel").GetComponent<Text>().text = "必要スター";
            transform.FindChild("HaveJewelBase/Txt_HaveJewel").GetComponent<Text>().text = "所持スター";
            transform.FindChild("HaveJewelBase/HaveJewelNum").GetComponent<Text>().text = string.Format("{0}個" , profile.money);
        }
        // The price line always shows mstShop.money, whichever currency the labels show.
        transform.FindChild("NeedJewelBase/HaveJewelNum").GetComponent<Text>().text = string.Format("{0}個", mstShop.money);
        transform.FindChild("note").GetComponent<Text>().text = note;
    }
}
