// What the closet, room and character-switch scene files hold under their roots: managers, canvases, buttons and the references set in the editor.
using System;
using System.Reflection;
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
            else if (sceneName == "03_Room") RoomScene(root);
        }

        // a reference a scene file holds in a private serialized field (of a nested group: "group.field")
        static void Set(object target, string path, object value)
        {
            var names = path.Split('.');
            for (int i = 0; ; i++)
            {
                var f = target.GetType().GetField(names[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (i == names.Length - 1) { f.SetValue(target, value); return; }
                if (f.GetValue(target) == null) f.SetValue(target, Activator.CreateInstance(f.FieldType, true));
                target = f.GetValue(target);
            }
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

        // 03_Room: the room (layers, walls, floor, the interior editor with its world buttons), the store of furniture (ItemManager),
        // the top, edit, setup and sale panels, the touch panel over the room
        static void RoomScene(GameObject root)
        {
            var canvas = root.transform.Find("UI/Canvas").gameObject;
            var main = root.transform.Find("GameMain").gameObject;
            var items = S.Ui<UserItemManager>(main, "ItemManager", typeof(RoomItemManager));
            items.ItemsPrefab = Resources.Load<GameObject>("Room/Items");
            items.ItemsSalePrefab = Resources.Load<GameObject>("Room/ItemsSale");
            items.SaleOnAvatarPrefab = Prefab<ClosetItemUI>("Room/SaleOnInterior");

            var m = S.Ui<RoomManager>(main, "RoomManager");
            var room = S.Ui(main, "Room");
            m.PlayerLayer = S.Ui(room, "PlayerLayer");
            m.FloorLayer = S.Ui(room, "FloorLayer");
            S.Ui(m.FloorLayer, "FloorItem");
            m.InteriorLayer = S.Ui(room, "InteriorLayer");
            m.FloorIntLayer = S.Ui(room, "FloorIntLayer");
            m.WallIntLayer = S.Ui(room, "WallIntLayer");
            m.WallImgL = S.Ui<SpriteRenderer>(room, "WallL");
            m.WallImgR = S.Ui<SpriteRenderer>(room, "WallR");
            RoomBase(room);
            m.InteriorEditor = S.Ui<RoomEditorCtrl>(main, "InteriorEditor");
            foreach (var b in new[] { "room_btn_ok", "room_btn_back", "room_btn_cancel", "room_btn_turn" }) S.Ui(m.InteriorEditor.gameObject, b, typeof(SpriteRenderer), typeof(BoxCollider2D));
            m.InteriorEditor.gameObject.SetActive(false);

            S.Ui(canvas, "TouchPanel", typeof(Image), typeof(RoomEditUIDrag));
            var top = S.Ui(canvas, "room_top");
            Btn(top, "edit_button", "模様替え", m.TopEditButtonDown);
            Btn(top, "sale_button", "売却", m.SaleAll);
            var edit = ItemCanvas(canvas, "room_edit", "HaveAvatar", "AllStatus", "ItemStatus");
            ((RectTransform)edit.transform).anchoredPosition = new Vector2(0, -2000);
            Btn(edit, "BuyBase/Btn_Buyall", "完了", m.EditComplete);
            var setup = S.Ui(canvas, "room_setup");
            Btn(setup, "Btn_Complete", "設置する", m.OnClickComplete);
            var wall = Btn(setup, "WallChangeButton", "左右入れ替え", m.ClickChangeWall).gameObject;
            wall.AddComponent<WallManager>();
            wall.SetActive(false);
            setup.SetActive(false);
            var sale = ItemCanvas(canvas, "room_sale", "HaveAvatar", "AllStatus");
            foreach (var bg in new[] { "ItemBG1", "ItemBG2" }) S.Ui<Image>(sale, bg);
            ((RectTransform)sale.transform).anchoredPosition = new Vector2(0, -2000);
            var bag = Btn(canvas, "BtnToBag", "しまう", null).gameObject;
            Btn(bag, "wallchange_button", "左右入れ替え", null);
            bag.SetActive(false);

            Set(m, "objects.UIRoomTop", top);
            Set(m, "objects.UIRoomEdit", edit);
            Set(m, "objects.UIRoomSetup", setup);
            Set(m, "objects.Room", room);
            foreach (var mask in new[] { "FloorEdit", "WallEditR", "WallEditL" }) Set(m, "objects." + mask, Inactive(S.Ui(room, mask)));
            Set(m, "objects.WallChangeButton", wall);
            Set(m, "objects.FloorObject", S.Ui(room, "FloorObject", typeof(FloorManager)));
            Set(m, "objects.BtnToBag", bag);
        }

        // the floor's diamond and the two walls above its back edges (behind the furniture), in the room and the debug room
        internal static void RoomBase(GameObject room)
        {
            Shape(room, "FloorBase", "Floor", -6, 0, 0, 3, 6, 0, 0, -3);
            Shape(room, "WallBaseLeft", "Wall", -6, 0, 0, 3, 0, 8, -6, 5);
            Shape(room, "WallBaseRight", "Wall", 0, 3, 6, 0, 6, 5, 0, 8);
        }

        static void Shape(GameObject parent, string name, string tag, params float[] xy)
        {
            var go = S.Ui(parent, name);
            go.tag = tag;
            go.transform.localPosition = new Vector3(0, 0, 1);
            var points = new Vector2[xy.Length / 2];
            for (int i = 0; i < points.Length; i++) points[i] = new Vector2(xy[2 * i], xy[2 * i + 1]);
            go.AddComponent<PolygonCollider2D>().points = points;
        }

        static GameObject Inactive(GameObject go)
        {
            go.SetActive(false);
            return go;
        }
    }
}
