// What the closet's and the room's prefab files hold: tab bars, item lists and pages, sort menus, sale popups; the children their code finds by name.
using System;
using UnityEngine;
using UnityEngine.UI;
using S = Player.Scenes.Menu;

namespace Player.Prefabs
{
    public static class Closet
    {
        /// <summary>Registers the closet and room prefabs (under the field that points at them, or "Closet/NAME"); the Player calls it at start.</summary>
        public static void Register()
        {
            // the bottom bar's ticker text (the closet's and the room's modes)
            Resources.RegisterPrefab("UIParts/UIBottom", () =>
            {
                var go = S.Ui(null, "UIBottom", typeof(UIBottom));
                S.Ui(go, "Buttom/Text", typeof(Text), typeof(LoopTextMover));
                return go;
            });
            Field("UserItemManager.TabBase", () => Tabs("TabBase"));
            Field("UserItemManager.TabBaseSale", () => Tabs("TabBaseSale"));
            Field("UserTabManager.TabPrefab", () =>
            {
                var tab = Button<btn_itemtab>(null, "Tab", t => t.OnClick);
                tab.gameObject.AddComponent<LayoutElement>();
                S.Ui<Text>(tab.gameObject, "Txt_ItemTab");
                return tab.gameObject;
            });
            foreach (var field in new[] { "SortManager.SortButtonPrefab", "ClosetSortManagerSale.SortButtonPrefab" })
                Field(field, () =>
                {
                    var go = S.Ui(null, "SortButton");
                    foreach (var b in new[] { "Btn_New", "Btn_Rare", "Btn_Sense" }) S.Btn(go, b, b.Substring(4));
                    return go;
                });
            Field("UserItemManager.ClosetItemBase", () => List<CItemManager, SortManager>("ItemBase"));
            Field("UserItemManager.RoomItemBase", () => List<RItemManager, SortManager>("ItemBase"));
            Field("UserItemManager.ClosetSaleItemBase", () => List<ClosetSaleItemManager, ClosetSortManagerSale>("ItemBaseSale"));
            Field("UserItemManager.RoomSaleItemBase", () => List<RoomSaleItemManager, ClosetSortManagerSale>("ItemBaseSale"));
            // the item pages: 8 owned items a page, 16 sale items a page
            Resources.RegisterPrefab("Closet/Items", () => Page<closet_btn_item_avatar>("Item", 8, b => b.OnClick, "Txt_Count"));
            Resources.RegisterPrefab("Closet/ItemsSale", () => Page<closet_btn_item_sale>("SaleItem", 16, b => b.OnClick, "Mask"));
            Resources.RegisterPrefab("Room/Items", () => Page<room_btn_item_interior>("Interior", 8, b => b.OnClick, "Txt_Count"));
            Resources.RegisterPrefab("Room/ItemsSale", () => Page<room_btn_item_saleinterior>("SaleInterior", 16, b => b.OnClick, "Mask"));
            // the sale popups' contents
            Resources.RegisterPrefab("Closet/SaleOnAvatar", () => SaleOne("SaleOnAvatar"));
            Resources.RegisterPrefab("Room/SaleOnInterior", () => SaleOne("SaleOnInterior"));
            Field("UserItemManager.SaleItemCheckPrefab", () => Content("SaleItemCheck", "BonusTitle", "StatusBase/Txt_SaleSense", "StatusBase/SaleSenseNum", "BonusIcon", "ItemIcon/RarityStar"));
            Field("UserItemManager.SaleCheckAvatarPrefab", () => Content("SaleCheckAvatar", "Title", "TxtBase/CountBase/SaleSenseNum", "TxtBase/SenseBase/SaleSenseNum",
                "TxtBase/StarBase/GetStarNum", "TxtBase/Message", "TxtBase/Message2", "ItemIcon/RarityStar"));
            Field("UserItemManager.SaleResualtPrefab", () => Content("SaleResualt", "GetStarNum", "AllStarNum"));
            Field("closet_btn_saleall.SaleAvatarsPrefab", () =>
            {
                var go = Content("SaleAvatars", "TxtBase/SaleSenseNum", "TxtBase/AllSenseNum", "TxtBase/GetStarNum", "TxtBase/AllStarNum", "TxtBase/Massage");
                for (int i = 0; i < 8; i++) S.Ui<Image>(go, "IconList" + (i / 4 + 1) + "/Icon" + i % 4);
                return go;
            });
        }

        static void Field(string key, Func<GameObject> create) { Resources.RegisterPrefab(key, create); }

        // a Button calling the component's handler, as the prefab file wires it
        static T Button<T>(GameObject parent, string path, Func<T, UnityEngine.Events.UnityAction> click) where T : Component
        {
            var c = S.Ui<T>(parent, path, typeof(Image), typeof(Button));
            c.GetComponent<Button>().onClick.AddListener(click(c));
            return c;
        }

        // a tab bar: the tabs scroll in Scroll/ScrollItem above a border
        static GameObject Tabs(string name)
        {
            var go = S.Ui(null, name, typeof(UserTabManager));
            S.Ui(go, "Scroll/ScrollItem", typeof(HorizontalLayoutGroup));
            S.Ui(go, "Border", typeof(Image));
            return go;
        }

        // an item list: backgrounds, the pages' dial, page arrows, the bottom bar with its sort menu (and, for sale lists, the selection and its buttons)
        static GameObject List<T, TSort>(string name) where T : Component where TSort : Component
        {
            var go = S.Ui(null, name, typeof(T));
            foreach (var bg in new[] { "ItemBG1", "ItemBG2" }) S.Ui<Image>(go, bg);
            var dial = S.Ui<DialRect>(go, "ItemListBase");
            dial.content = S.Ui<RectTransform>(go, "ItemListBase/ItemList", typeof(Image));
            S.Btn(go, "Btn_Right", null);
            S.Btn(go, "Btn_Left", null);
            var sort = S.Ui<TSort>(go, "BottomBase/SortBase", typeof(Image), typeof(Button));
            S.Ui<Text>(sort.gameObject, "Txt_Sort");
            S.Ui(sort.gameObject, "SorPatternBase");
            sort.GetComponent<Button>().onClick.AddListener((UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), sort, "OnClick_Sort"));
            if (name != "ItemBaseSale") return go;
            foreach (var t in new[] { "SelectBase/Txt_SelectCount", "SelectBase/SelectCountNum", "GetBase/Txt_Get", "GetBase/GetStarCountNum" }) S.Ui<Text>(go, "BottomBase/" + t);
            Button<closet_btn_cancel>(go, "BottomBase/Btn_Cancel", b => b.OnClick).gameObject.AddComponent<ClosetPointChecker>();
            Button<closet_btn_saleall>(go, "BottomBase/Btn_Sale", b => b.OnClick).gameObject.AddComponent<ClosetPointChecker>();
            S.Ui<Text>(go, "BottomBase/Btn_Cancel/Txt_Cancel");
            S.Ui<Text>(go, "BottomBase/Btn_Sale/Txt_Sale");
            return go;
        }

        // a page of count item buttons (name0..), each with its frame and a count text or a mask
        static GameObject Page<T>(string name, int count, Func<T, UnityEngine.Events.UnityAction> click, string extra) where T : Component
        {
            var go = S.Ui(null, name + "s");
            ((RectTransform)go.transform).sizeDelta = new Vector2(560, 257);
            for (int i = 0; i < count; i++)
            {
                var b = Button(go, name + i, click).gameObject;
                S.Ui<Image>(b, "Frame");
                if (extra == "Mask") S.Ui<Image>(b, extra); else S.Ui<Text>(b, extra);
            }
            return go;
        }

        // the popup content for selling several of one item: its texts, the count dial and the icon
        static GameObject SaleOne(string name)
        {
            var go = Content(name, "Title", "TxtBase/SaleSenseNum", "TxtBase/GetStarNum", "TxtBase/Txt_SaleSense", "TxtBase/Txt_GetStar", "TxtBase/Message", "ItemIcon/RarityStar");
            S.Ui<DialRect>(go, "Dial/Dial").content = S.Ui<RectTransform>(go, "Dial/Dial/Content");
            S.Ui<Text>(go, "Dial/Dial/Content/Txt_Dial").text = "1";
            return go;
        }

        // a ClosetItemUI popup content with text children at the paths (RarityStar and icons are images)
        static GameObject Content(string name, params string[] texts)
        {
            var go = S.Ui(null, name, typeof(ClosetItemUI));
            foreach (var t in texts)
            {
                if (t.EndsWith("RarityStar") || t.EndsWith("Icon")) S.Ui<Image>(go, t);
                else S.Ui<Text>(go, t);
            }
            S.Ui<Image>(go, "ItemIcon");
            return go;
        }
    }
}
