// What the closet, room and character-switch scene files hold under their roots: managers, canvases, buttons and the references set in the editor.
using System;
using UnityEngine;
using UnityEngine.UI;
using S = Player.Scenes.Menu;

namespace Player.Scenes
{
    public static class Closet
    {
        /// <summary>Adds the scene file's children to the closet's, the room's or the character switch's root (UI/Canvas and GameMain exist).</summary>
        public static void Build(string sceneName, GameObject root)
        {
            if (sceneName == "15_closet") ClosetScene(root);
        }

        static T Prefab<T>(string path) where T : Component { return Resources.Load<GameObject>(path).GetComponent<T>(); }

        // a button wired to a handler of the component
        static Button Btn(GameObject parent, string path, string caption, UnityEngine.Events.UnityAction click)
        {
            return S.Btn(parent, path, caption, click);
        }

        // the owned items' canvas: tab and list holders, the counts (owned/box, total sense, worn sense), the empty-list note
        static GameObject ItemCanvas(GameObject parent, string name, params string[] counts)
        {
            var go = S.Ui(parent, name);
            S.Ui(go, "TabBase");
            S.Ui(go, "ItemBase");
            foreach (var c in counts) S.Ui<Text>(go, "StatusBase/" + c + "/" + c + "Num");
            S.Label(go, "NoItemBase/Text", "アイテムがありません").transform.parent.gameObject.SetActive(false);
            return go;
        }

        // 15_closet: the item store (ItemManager), the owned and sale canvases, the two avatars with the background, the switch and action buttons
        static void ClosetScene(GameObject root)
        {
            var canvas = root.transform.Find("UI/Canvas").gameObject;
            var main = root.transform.Find("GameMain").gameObject;
            var items = S.Ui<UserItemManager>(main, "ItemManager", typeof(ClosetManager));
            items.ItemsPrefab = Resources.Load<GameObject>("Closet/Items");
            items.ItemsSalePrefab = Resources.Load<GameObject>("Closet/ItemsSale");
            items.SaleOnAvatarPrefab = Prefab<ClosetItemUI>("Closet/SaleOnAvatar");
            ItemCanvas(canvas, "CanvasAvatar", "HaveAvatar", "AllStatus", "ItemStatus");
            var sale = ItemCanvas(canvas, "CanvasSaleAll", "HaveAvatar", "AllStatus");
            foreach (var bg in new[] { "ItemBG2", "ItemBG3" }) S.Ui<Image>(sale, bg);
            ((RectTransform)sale.transform).anchoredPosition = new Vector2(0, -2000);

            var field = S.Ui<ClosetAvatarFeildManager>(main, "AvatarFieldBase");
            field.AvatarBase = S.Ui(main, "AvatarBase");
            var scene = root.GetComponent<ClosetScene>();
            scene._avatar_manager = field;
            scene.AvatarBG = S.Ui(main, "AvatarBG", typeof(SpriteRenderer));
            var change = S.Ui<closet_btn_changeavatar>(canvas, "Btn_ChangeAvatar", typeof(Image), typeof(Button));
            change.GetComponent<Button>().onClick.AddListener(change.OnClick);
            S.Ui<Image>(canvas, "AvatarColor/Avatar");

            var buttons = S.Ui<ChangeButtonManager>(canvas, "ChangeButtonBase");
            buttons.AvatarBase = field.AvatarBase;
            buttons.BtnSetOk = Btn(buttons.gameObject, "BtnSetOk", "着替える", buttons.ClickSetOk).gameObject;
            buttons.BtnSaleAll = Btn(buttons.gameObject, "BtnSaleAll", "まとめて売却", buttons.ClickSaleAll).gameObject;
            buttons.BtnGacha = Btn(buttons.gameObject, "BtnGacha", "ガチャ", buttons.ClickSGacha).gameObject;
            buttons.BtnShop = Btn(buttons.gameObject, "BtnShop", "ショップ", buttons.ClickShop).gameObject;
        }
    }
}
