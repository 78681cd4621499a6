// What the shops' prefab files hold: the children their code finds by name.
using System;
using UnityEngine;
using UnityEngine.UI;
using G = Player.Scenes.Gacha;

namespace Player.Prefabs
{
    public static class Shop
    {
        /// <summary>Registers the shop prefabs under "<type's FullName>.<field>" of the field that points at them.</summary>
        public static void Register()
        {
            // a jewel or ticket of the store: its label, the ribbon with the product's comment; a tap buys it
            Prefab("ShopJewelMenu.button_obj", "button_obj", go => StoreButton(go).onClick.AddListener(go.AddComponent<shop_btn_buyjewel>().Button_Click));
            Prefab("ShopTicketMenu.button_obj", "button_obj", go => StoreButton(go).onClick.AddListener(go.AddComponent<shop_btn_buyticket>().Button_Click));
            // the birth month dial asked before a first purchase (its clone is found as "UIDial(Clone)")
            Prefab("ShopJewelMenu.UiDialPrefab", "UIDial", go =>
            {
                go.AddComponent<Dial>();
                G.Add<Text>(go, "Text");
                foreach (var dial in new[] { "Dial_Year", "Dial_Month" })
                {
                    G.Ui(go, dial + "/Dial/Content");
                    G.Ui(go, dial + "/Dial", typeof(DialRect));
                    G.Ui(go, dial + "/Add");
                    G.Ui(go, dial + "/Dec");
                }
            });
            foreach (var field in new[] { "DialYearText", "DialMonthText" }) Prefab("Dial+prefab." + field, field, go => G.Add<Text>(go, "Text"));
            Prefab("ShopJewelMenu.BuyResultJewel", "BuyResultJewel", go =>
            {
                go.AddComponent<ShopJewelTicketUI>();
                foreach (var t in new[] { "TxtItem", "TxtCount", "TxtMessage" }) G.Add<Text>(go, t);
            });

            // an item kind of the item shop, and its list popup with one row per set of the kind
            Prefab("ShopButtonManager.BtnItemPrefab", "BtnItem", go =>
            {
                go.AddComponent<Image>();
                go.AddComponent<Button>().onClick.AddListener(go.AddComponent<shop_btn_item_select>().OnClick);
                G.Add<Image>(go, "Image");
                G.Add<Text>(go, "Txt_Name");
                G.Add<Text>(go, "Description");
            });
            Prefab("ShopButtonManager.ItemListBase", "ItemListBase", go =>
            {
                go.AddComponent<BuyShopItemUI>();
                G.Ui(go, "ItemList", typeof(ScrollRect));
                G.Ui(go, "ItemList/List", typeof(VerticalLayoutGroup));
                G.Add<Scrollbar>(go, "ItemList/Scrollbar");
                foreach (var t in new[] { "HaveItemBase/Txt_HaveItem", "HaveItemBase/HaveItemNum", "HaveJewelBase/Txt_HaveJewel", "HaveJewelBase/HaveJewelNum", "TopText" }) G.Add<Text>(go, t);
            });
            Prefab("ShopButtonManager.BuyUIPrefab", "BuyItem", go =>
            {
                go.AddComponent<BuyShopItemUI>();
                var buy = G.Ui(go, "Btn_Buying", typeof(Image), typeof(Button), typeof(shop_btn_Select));
                buy.GetComponent<Button>().onClick.AddListener(buy.GetComponent<shop_btn_Select>().OnClick);
                G.Add<Image>(go, "ItemIcon");
            });
            // the buy popup's content (found in the popup as "BuyItemBase(Clone)")
            Prefab("shop_btn_Select.BuyUIPrefab", "BuyItemBase", go =>
            {
                go.AddComponent<BuyShopItemUI>();
                G.Add<Image>(go, "ItemIcon");
            });

            // the avatar shop: a set of four item icons on the dial, the frame round the chosen one, a genre tab
            Prefab("ShopItemListManagerAvatar.ButtonSetPrefab", "ButtonSet", go =>
            {
                go.GetComponent<RectTransform>().sizeDelta = new Vector2(560f, 142f);
                for (int i = 0; i < 4; i++)
                {
                    var icon = G.Ui(go, "Icon" + i, typeof(Image), typeof(Button), typeof(shop_btn_itemicon_avatar));
                    icon.GetComponent<Button>().onClick.AddListener(icon.GetComponent<shop_btn_itemicon_avatar>().OnClick);
                }
            });
            Prefab("ShopItemListManagerAvatar.SelectFlamePrefab", "SelectFlame", go => go.AddComponent<Image>());
            Prefab("ShopTabManager.TabPrefab", "Tab", go =>
            {
                go.AddComponent<Image>();
                go.AddComponent<LayoutElement>();
                go.AddComponent<Button>().onClick.AddListener(go.AddComponent<shop_btn_itemtab>().OnClick);
                G.Add<Text>(go, "Txt_ItemTab");
            });
            // the interior shop: a set of four items on the dial, each with its name, sense, count held, price, buy and try-on buttons
            Prefab("ShopItemListManagerInterior.ItemSetBasePrefab", "ItemSetBase", go =>
            {
                for (int i = 0; i < 4; i++)
                {
                    var item = G.Ui(go, "Item" + i, typeof(shop_btn_itemicon_interior));
                    Scenes.Shop.Texts(item, "Txt_Sense", "Txt_Have", "Txt_Price", "Txt_ItemName", "SenseBG/SenseNum", "HaveBG/HaveNum", "PriceBG/PriceNum", "Btn_Buying/Txt_Buying", "Btn_Tryon/Txt_Tryon");
                    G.Add<Image>(item, "PriceIcon");
                    G.Add<Image>(item, "ItemIcon");
                    var buy = G.Add<shop_btn_buying_interior>(item, "Btn_Buying", typeof(Image));
                    G.Add<Button>(item, "Btn_Buying").onClick.AddListener(buy.OnClick);
                    var tryon = G.Add<shop_btn_tryon>(item, "Btn_Tryon", typeof(Image));
                    G.Add<Button>(item, "Btn_Tryon").onClick.AddListener(tryon.OnClick);
                }
            });

            // buying one avatar or interior: the question (item, price, money held) and the result (money after)
            foreach (var owner in new[] { "shop_btn_buying_avatar", "shop_btn_buying_interior" })
            {
                Prefab(owner + ".BuyUIPrefab", "ShopOneItemBuy", go =>
                {
                    var ui = go.AddComponent<BuyShopItemUI>();
                    foreach (var f in new[] { "_name:Txt_ItemName", "_sense:SenseBG/SenseNum", "_price:PriceBG/PriceNum", "_have:HaveBG/HaveNum" })
                        G.Field(ui, f.Split(':')[0], G.Add<Text>(go, "ItemList/BuyAvatarInteriorBase/" + f.Split(':')[1]));
                    G.Add<Image>(go, "ItemList/BuyAvatarInteriorBase/ItemIcon");
                    G.Add<Image>(go, "ItemList/BuyAvatarInteriorBase/PriceIcon");
                    Scenes.Shop.Texts(go, "BottomMessage/HavePriceNum", "BottomMessage/NeedPriceNum", "BottomMessage/Txt_Message1", "BottomMessage/Txt_Message2", "BottomMessage/Txt_NeedPrice", "BottomMessage/Txt_HavePrice");
                    G.Add<Image>(go, "BottomMessage/Txt_NeedPrice/NeedPriceIcon");
                    G.Add<Image>(go, "BottomMessage/Txt_HavePrice/HavePriceIcon");
                });
                Prefab(owner + ".BuyOneResultUIPrefab", "BuyOneResultAvatar", go =>
                {
                    go.AddComponent<BuyShopItemUI>();
                    Scenes.Shop.Texts(go, "BottomMessage/StatusBase/Txt_After", "BottomMessage/StatusBase/AfterNum", "BottomMessage/Txt_Message", "BottomMessage/Txt_Message2");
                    G.Add<Image>(go, "BottomMessage/StatusBase/Txt_After/PriceIcon");
                });
            }

            // buying all that is tried on: the list (one row a tried item, each with its checkbox), the money needed and held
            foreach (var field in new[] { "ItemListAvatarPrefab", "ItemListAvatarResultPrefab" })
                Prefab("ShopAvatarTryonManager." + field, "ItemListAvatar", go =>
                {
                    go.AddComponent<BuyShopItemUI>();
                    G.Ui(go, "ScrollBase", typeof(ScrollRect));
                    G.Ui(go, "ScrollBase/ScrollListBase", typeof(VerticalLayoutGroup));
                    G.Add<Scrollbar>(go, "ScrollBase/Scrollbar");
                    Scenes.Shop.Texts(go, "BottomMessage/MessageBase/Txt_Message1", "BottomMessage/MessageBase/Txt_Message2", "BottomMessage/PriseBaseList/PriseNeedJewelBase/NeedJewelNum",
                        "BottomMessage/PriseBaseList/PriseHaveJewelBase/HaveJewelNum", "BottomMessage/PriseBaseList/PriseNeedStarBase/NeedStarNum", "BottomMessage/PriseBaseList/PriseHaveStarBase/HaveStarNum");
                    foreach (var part in new[] { "MessageBase", "PriseBaseList" }) G.Ui(go, "BottomMessage/" + part, typeof(LayoutElement));
                });
            Prefab("ShopAvatarTryonManager.BuyAvatarBasePrefab", "BuyAvatarBase", go =>
            {
                var ui = go.AddComponent<BuyShopItemUI>();
                go.AddComponent<LayoutElement>();
                foreach (var f in new[] { "_name:Txt_ItemName", "_sense:SenseBG/SenseNum", "_price:PriceBG/PriceNum", "_have:HaveBG/HaveNum" })
                    G.Field(ui, f.Split(':')[0], G.Add<Text>(go, f.Split(':')[1]));
                ui.ItemIcon = G.Add<Image>(go, "ItemIcon");
                ui.PriceIcon = G.Add<Image>(go, "PriceIcon");
                G.Add<Toggle>(go, "Toggle").isOn = true;
            });

            // the full-voice story's buy and read popup
            Prefab("ShopFullVoiceStoryManager.FullVoicePopup", "FullVoicePopup", go =>
            {
                var p = go.AddComponent<FullVoicePopupUI>();
                p.PopupOkButton = G.Add<Image>(go, "Btn_Ok", typeof(Button));
                p._close_button.Add(p.PopupOkButton.GetComponent<Button>());
                p.TopText1 = G.Ui(go, "TopText1");
                p.TopText2 = G.Ui(go, "TopText2");
                foreach (var top in new[] { p.TopText1, p.TopText2 }) { G.Add<Text>(top, "MessageLeft"); G.Add<Text>(top, "MessageRight"); }
            });
        }

        static Button StoreButton(GameObject go)
        {
            go.AddComponent<Image>();
            G.Add<Text>(go, "Button_Text");
            G.Add<Image>(go, "Ribbon");
            G.Add<Text>(go, "Ribbon_Text");
            return go.AddComponent<Button>();
        }

        static void Prefab(string key, string name, Action<GameObject> build)
        {
            Resources.RegisterPrefab(key, () =>
            {
                var go = new GameObject(name, typeof(RectTransform));
                build(go);
                return go;
            });
        }
    }
}
