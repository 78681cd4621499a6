// Popup content of the shops and item lists: what is bought or shown, its price, the count held and the money left.
using UnityEngine;
using UnityEngine.UI;

public class BuyShopItemUI : PopupContentBase
{
    public float Height = 400;
    // money_type of the item shown (ShopItemManager.Price).
    public int Type;
    // shop_id of the item shown.
    public int Id;

    [SerializeField] private Text _name;
    [SerializeField] private Text _sense;
    [SerializeField] private Text _price;
    [SerializeField] private Text _have;
    [SerializeField] private Text _after;
    [SerializeField] private Text _message;
    public Image ItemIcon;
    public Image PriceIcon;

    public override float ContentHeight
    {
        get { return Height; }
    }

    private static void Set(Text text, string value)
    {
        if (text != null)
        {
            text.text = value;
        }
    }

    private static void Set(Image image, Sprite sprite)
    {
        if (image != null && sprite != null)
        {
            image.sprite = sprite;
        }
    }

    private static string Count(int count)
    {
        return string.Format(CommonText.SHOP_TEXT_ITEM_COUNT, count);
    }

    public void SetBuyItem(string itemName, Sprite icon, int money, int haveJewel, string name, int value, int effectValue, int effectType)
    {
        Set(_name, name);
        Set(_price, Count(money));
        Set(_have, Count(haveJewel));
        Set(_after, Count(haveJewel - money));
        Set(ItemIcon, icon);
        string effect = AssetBundleManager.instance.GetItemEffectName(effectType);
        string message = string.Format(CommonText.SHOP_TEXT_ITEM_BUYMESS1, name, value) + CommonText.SHOP_TEXT_ITEM_BUYMESS2;
        if (!string.IsNullOrEmpty(effect))
        {
            message += string.Format(CommonText.SHOP_TEXT_ITEM_BUYMESS3, effect, effectValue * value) + CommonText.SHOP_TEXT_ITEM_BUYMESS4;
        }
        Set(_message, message + string.Format(CommonText.SHOP_TEXT_ITEM_BUYMESS5, name, itemName));
    }

    public void BuyItemResult(string name, int before, int after, int jewel, string message, int pointToClear)
    {
        Set(_name, name);
        Set(_have, before + "→" + after);
        Set(_after, Count(jewel));
        if (pointToClear > 0)
        {
            message += "\n" + string.Format(CommonText.SHOP_TEXT_TALKMISSON_CLEAR, pointToClear);
        }
        Set(_message, message);
    }

    public void SetBuyAvatar(string name, int sense, int price, int haveCount, int moneyType)
    {
        Type = moneyType;
        Set(_name, name);
        Set(_sense, sense.ToString());
        Set(_price, Count(price));
        Set(_have, Count(haveCount));
    }

    public void SetBuyAvatarList(string name, int sense, int price, int haveCount, Sprite moneyIcon)
    {
        SetBuyAvatar(name, sense, price, haveCount, Type);
        Set(PriceIcon, moneyIcon);
    }

    public void SetBuyOneAvatar(string name, int sense, int price, int haveCount, Sprite icon, int jewel, int star, Sprite priceIcon)
    {
        SetBuyAvatar(name, sense, price, haveCount, Type);
        Set(ItemIcon, icon);
        Set(PriceIcon, priceIcon);
        Set(_after, CommonText.SHOP_TEXT_JEWEL + Count(jewel) + " " + CommonText.SHOP_TEXT_STAR + Count(star));
    }

    public void SetItemDetail(int sense, int bonusId)
    {
        Set(_sense, sense.ToString());
        Set(_message, bonusId != 0 ? AssetBundleManager.instance.GetCharacterName(bonusId) : string.Empty);
    }

    public void SetItemList(int value, int money, int have, int bonus)
    {
        Set(_name, string.Format(CommonText.SHOP_TEXT_ITEM_SETITEM, value));
        Set(_price, Count(money));
        Set(_have, Count(have));
        Set(_message, bonus > 0 ? "+" + Count(bonus) : string.Empty);
    }

    // Totals of a bulk purchase; noBox tells that the closet has no room for all of it.
    public void SetResult(int tryStar, int starRemain, int tryJewel, int jewelRemain, bool noBox)
    {
        Set(_price, CommonText.SHOP_TEXT_STAR + Count(tryStar) + " " + CommonText.SHOP_TEXT_JEWEL + Count(tryJewel));
        Set(_after, CommonText.SHOP_TEXT_STAR + Count(starRemain) + " " + CommonText.SHOP_TEXT_JEWEL + Count(jewelRemain));
        Set(_message, noBox ? CommonText.SHOP_TEXT_EXTEND_CLOTHING : string.Empty);
    }
}
