/*
 * Fills a fixed-height (400) purchase popup body with the item's name and icon, the required price
 * and the user's balance. It then chooses the prompt text by comparing the price with the balance.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyAvatarUI : PopupContentBase
{
    public override float ContentHeight
    {

        get { return 400f; }

    }
    public void Set(string name, Sprite icon, CIMstShop Detail, int have)
    {

        cachedTransform.FindChild("Name").GetComponent<Text>().text = name;

        cachedTransform.FindChild("icon").GetComponent<Image>().sprite = icon;

        // A money_type of 1 selects the star labels, and any other value selects the jewel labels.
        cachedTransform.FindChild("Need/name").GetComponent<Text>().text = (Detail.money_type != 1) ? "必要ジュエル" : "必要スター";
        cachedTransform.FindChild("Need/money").GetComponent<Text>().text = Detail.money.ToString();


        cachedTransform.FindChild("Have/name").GetComponent<Text>().text = (Detail.money_type != 1) ? "所持ジュエル" : "所持スター";
        cachedTransform.FindChild("Have/money").GetComponent<Text>().text = have.ToString();


        // An equal balance counts as enough: a price of 300 with 300 held shows the purchase
        // question.
        if (Detail.money <= have)
        {
            cachedTransform.FindChild("BuyMessage").GetComponent<Text>().text = "購入しますか？";
        }
        else
        {
            cachedTransform.FindChild("BuyMessage").GetComponent<Text>().text = (Detail.money_type != 1) ? "ジュエルが足りません。" : "スターが足りません。";
        }


    }
}
