// What the shop scenes' files hold under their roots: the managers, the children their code finds, the references and buttons set in the editor.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using G = Player.Scenes.Gacha;

namespace Player.Scenes
{
    public static class Shop
    {
        /// <summary>Adds the scene file's children to a shop scene's root (UI/Canvas and GameMain exist).</summary>
        public static void Build(string sceneName, GameObject root)
        {
            var canvas = root.transform.Find("UI/Canvas").gameObject;
            if (sceneName == "08_Shop") Top(canvas);
            else if (sceneName == "08_ShopJewel") Jewel(root.GetComponent<ShopJewelScene>(), canvas);
            else if (sceneName == "08_ShopStoryTicket") Ticket(root.GetComponent<ShopStoryTicketScene>(), canvas);
            else if (sceneName == "08_ShopItem") Item(root.GetComponent<ShopItemScene>(), canvas);
            else if (sceneName == "08_ShopFullVoiceStory") FullVoice(canvas);
            else if (sceneName == "08_ShopInterior") Interior(root.GetComponent<ShopInteriorScene>(), canvas, root.transform.Find("GameMain").gameObject);
            else if (sceneName == "08_ShopAvatar") Avatar(root.GetComponent<ShopAvatarScene>(), canvas, root.transform.Find("GameMain").gameObject);
        }

        // a button whose click the scene file wires to a handler
        internal static Button Wired(GameObject parent, string path, UnityAction click)
        {
            var b = G.Add<Button>(parent, path, typeof(Image));
            b.onClick.AddListener(click);
            return b;
        }

        // the back button: a Button with its label
        static GameObject Back(GameObject canvas)
        {
            var back = G.Ui(canvas, "BtnBack", typeof(Image), typeof(Button));
            G.Add<Text>(back, "Text").text = "戻る";
            return back;
        }

        // 08_Shop: the shop's menu, each button wired to its ShopMain handler
        static void Top(GameObject canvas)
        {
            var main = G.Add<ShopMain>(canvas, "ShopMain");
            Wired(main.gameObject, "Btn_Jewel", main.Click_Jewel);
            Wired(main.gameObject, "Btn_StoryTicket", main.Click_Ticket);
            Wired(main.gameObject, "Btn_MonthlyFee", main.Click_Jewel_Monthly_Fee);
            Wired(main.gameObject, "Btn_Item", main.Click_Item);
            Wired(main.gameObject, "Btn_Avatar", main.Click_Avatar);
            Wired(main.gameObject, "Btn_Interior", main.Click_Interior);
            Wired(main.gameObject, "Btn_FullVoiceStory", main.Click_VoiceStory);
        }

        // the jewel and ticket lists: buttons (button_obj copies) under ScrollButtonList, a scroll bar, the empty-list notice
        static T StoreList<T>(GameObject canvas, string name) where T : Component
        {
            var menu = G.Add<T>(canvas, name, typeof(ScrollRect));
            G.Ui(menu.gameObject, "ScrollButtonList", typeof(VerticalLayoutGroup));
            G.Add<Scrollbar>(menu.gameObject, "Scrollbar");
            G.Ui(menu.gameObject, "NoItemBase").SetActive(false);
            return menu;
        }

        // 08_ShopJewel: jewels from the store, the birth month dial asked before the first purchase
        static void Jewel(ShopJewelScene scene, GameObject canvas)
        {
            scene.BtnBack = Back(canvas);
            var menu = scene.ShopJewelMenu = StoreList<ShopJewelMenu>(canvas, "ShopJewelMenu");
            menu.NoItemBase = menu.transform.Find("NoItemBase").gameObject;
            menu.UiDialPrefab = Resources.Load<Dial>("ShopJewelMenu.UiDialPrefab");
            menu.BuyResultJewel = Resources.Load<ShopJewelTicketUI>("ShopJewelMenu.BuyResultJewel");
        }

        // 08_ShopStoryTicket: story tickets from the store, as the jewels
        static void Ticket(ShopStoryTicketScene scene, GameObject canvas)
        {
            scene.BtnBack = Back(canvas);
            var menu = scene.ShopTicketMenu = StoreList<ShopTicketMenu>(canvas, "ShopTicketMenu");
            menu.NoItemBase = menu.transform.Find("NoItemBase").gameObject;
            menu.UiDialPrefab = Resources.Load<Dial>("ShopJewelMenu.UiDialPrefab");
            menu.BuyResultJewel = Resources.Load<ShopJewelTicketUI>("ShopJewelMenu.BuyResultJewel");
        }

        // 08_ShopItem: the item kinds' buttons (BtnItemPrefab copies) under ButtonBase, the list popup put in SideSpace
        static void Item(ShopItemScene scene, GameObject canvas)
        {
            scene.BtnBack = Back(canvas);
            var m = scene.ShopButtonManager = G.Add<ShopButtonManager>(canvas, "ButtonBase", typeof(VerticalLayoutGroup));
            m.SideSpace = G.Ui(canvas, "SideSpace");
            m.NoItemBase = G.Ui(canvas, "NoItemBase");
            m.NoItemBase.SetActive(false);
        }

        // a prefab holds no reference to the scene's manager (its scripts find it at Start): no stand-in object for one
        static GameObject Unlinked<T>(GameObject prefab) where T : Component
        {
            foreach (var c in prefab.GetComponentsInChildren<T>(true)) UnityEngine.Object.DestroyImmediate(c.gameObject);
            return prefab;
        }

        internal static void Texts(GameObject parent, params string[] paths) { foreach (var p in paths) G.Add<Text>(parent, p); }

        // 08_ShopAvatar: the avatars (she and he, in GameMain), the item dial (ButtonSetPrefab copies, four icons each), the
        // chosen item with its buy button, the try-on totals with the buy-all button, genre tabs, sort and money filters
        static void Avatar(ShopAvatarScene scene, GameObject canvas, GameObject main)
        {
            scene.BtnBack = Back(canvas);
            var items = scene.ShopItemManager = G.Add<ShopItemManager>(canvas, "ItemManager", typeof(ShopAvatarManager));
            G.Add<ShopAvatarFeildManager>(main, "AvatarFieldBase");
            var tryon = G.Add<ShopAvatarTryonManager>(main, "AvatarBase");
            tryon.AvatarBG = G.Add<SpriteRenderer>(main, "AvatarBG").gameObject;
            G.Add<Image>(canvas, "AvatarColor/Avatar");
            var change = G.Add<shop_btn_changeavatar>(canvas, "Btn_ChangeAvatar", typeof(Image));
            Wired(canvas, "Btn_ChangeAvatar", change.OnClick);
            var list = G.Add<ShopItemListManagerAvatar>(canvas, "BuyItemBase");
            list.ButtonSetPrefab = Unlinked<ShopItemManager>(Resources.Load<GameObject>("ShopItemListManagerAvatar.ButtonSetPrefab"));
            ShopParts(canvas);
            Texts(canvas, "ItemBase/Txt_ItemName", "ItemBase/SenseBG/SenseNum", "ItemBase/PriceBG/PriceNum", "ItemBase/HaveBG/HaveNum", "BuyBase/NeedJewel/JewelNum", "BuyBase/NeedStar/StarNum");
            G.Add<Image>(canvas, "ItemBase/ItemIcon");
            G.Add<Image>(canvas, "ItemBase/PriceIcon");
            var buy = G.Add<shop_btn_buying_avatar>(canvas, "ItemBase/Btn_Buying");
            Wired(canvas, "ItemBase/Btn_Buying", buy.OnClick);
            Wired(canvas, "ItemBase/Btn_TryOn", tryon.OnClickTryOn);
            Wired(canvas, "BuyBase/Btn_Buyall", tryon.OnClickBuyAll);
            G.Add<Button>(canvas, "ItemListBase/Btn_Right", typeof(Image));
            G.Add<Button>(canvas, "ItemListBase/Btn_Left", typeof(Image));
            G.Add<DialRect>(canvas, "ItemListBase/ItemButtonBase");
            G.Ui(canvas, "ItemListBase/ItemButtonBase/ItemButtonList");
            G.Add<ShopSortManegaerAvatar>(canvas, "SortBase").ShopItemManager = items;
            G.Ui(canvas, "DummyBase");
        }

        // the genre tabs, money filters, sort and status of the avatar and interior shops
        static void ShopParts(GameObject canvas)
        {
            G.Add<ShopTabManager>(canvas, "TabBase");
            G.Ui(canvas, "TabBase/Scroll", typeof(ScrollRect));
            G.Ui(canvas, "TabBase/Scroll/ScrollItem", typeof(HorizontalLayoutGroup));
            foreach (var check in new[] { "Check_Star", "Check_Jewel" }) G.Add<Image>(canvas, check + "/Btn_Toggle/Check");
            Texts(canvas, "StatusBase/HaveAvatar/HaveAvatarNum", "StatusBase/AllStatus/AllStatusNum", "StatusBase/ItemStatus/ItemStatusNum", "SortBase/Txt_Sort");
            G.Ui(canvas, "SorPatternBase");
            G.Ui(canvas, "NoItemBase");
        }

        // 08_ShopInterior: the room the tried interior shows in (GameMain), the item dial (ItemSetBasePrefab copies, four items each,
        // each with its buy and try-on buttons)
        static void Interior(ShopInteriorScene scene, GameObject canvas, GameObject main)
        {
            scene.BtnBack = Back(canvas);
            var items = scene.ShopItemManager = G.Add<ShopItemManager>(canvas, "ItemManager", typeof(ShopInteriorManager));
            ShopParts(canvas);
            var list = G.Add<ShopItemListManagerInterior>(canvas, "ItemListBase");
            G.Add<Button>(list.gameObject, "Btn_Right", typeof(Image));
            G.Add<Button>(list.gameObject, "Btn_Left", typeof(Image));
            G.Add<DialRect>(canvas, "ItemListBase/ScrollBase");
            G.Ui(canvas, "ItemListBase/ScrollBase/ItemList");
            G.Add<ShopSortManegaerInterior>(canvas, "SortBase").ShopItemManager = items;
            G.Add<ShopInteriorTryonManager>(main, "InteriorBase");
            G.Add<Image>(canvas, "TryOnItem");
            G.Add<Image>(canvas, "Btn_Turn");
            foreach (var side in new[] { "L", "R" }) G.Add<SpriteRenderer>(main, "Room/Wall/" + side);
            G.Ui(main, "Room/floor/FloorItem");
        }

        // 08_ShopFullVoiceStory: two story banners with their buy buttons, page dots and arrows on a dial
        static void FullVoice(GameObject canvas)
        {
            var m = G.Add<ShopFullVoiceStoryManager>(canvas, "FullVoiceStory");
            m.Dial = G.Add<DialRect>(canvas, "FullVoiceStory/Banner");
            for (int i = 0; i < 2; i++)
            {
                m.BuyButtonList.Add(G.Add<Button>(canvas, "FullVoiceStory/Banner/Btn_Buy" + i, typeof(Image)));
                m.DotsList.Add(G.Add<Image>(canvas, "FullVoiceStory/Dots/Dot" + i));
            }
            // the banners' pictures (ShopImage.ItemImg)
            var images = m.GetType().GetField("ShopImage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m);
            ((List<Sprite>)images.GetType().GetField("ItemImg").GetValue(images)).AddRange(G.Sprites(2));
        }
    }
}
