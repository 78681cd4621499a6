// What the first run's prefab files hold (boot objects' prefab lists, title to My Page): the children their code finds by name.
using System;
using Core.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Prefabs
{
    public static class FirstRun
    {
        /// <summary>Registers the first run's prefabs; the prefab a serialized field points at goes under "<type's FullName>.<field>".</summary>
        public static void Register()
        {
            // the connecting overlay: its mask and the place of the loading animation
            Field(typeof(SceneAccessoryManager), "PrefabList.LoadiongConnecting", "LoadiongConnecting", go =>
            {
                go.AddComponent<LoadiongConnecting>();
                Ui(go, "Mask", typeof(Image));
                Ui(go, "loading", typeof(Image));
            });
            // the popup window and its parts (UIManager's prefab lists): title, content root, button row, mask
            Field(typeof(UIManager), "PrefabList.UIMask", "UIMask", go => go.AddComponent<Image>());
            Field(typeof(UIManager), "PrefabList.PopupWindow", "CommonWindow", go =>
            {
                go.AddComponent<Image>();
                Ui(Ui(go, "Title"), "Text", typeof(Text));
                Ui(go, "ContentRoot", typeof(LayoutElement));
                Ui(go, "Button");
                go.AddComponent<UIPopupWindow>();
            });
            Field(typeof(UIManager), "PrefabList.UITextButton", "UITextButton", go =>
            {
                go.AddComponent<Image>();
                go.AddComponent<Button>();
                Ui(go, "Text", typeof(Text), typeof(LayoutElement));
                go.AddComponent<UICommonButton>();
            });
            // the popup contents UIManager's content list holds: message text, scrolling list, text, image, boxed text, button
            Field(typeof(UIManager), "ContentPrefab.ContentScrollText", "ContentScrollText", go =>
            {
                Ui(go, "Scroll/Content/Text", typeof(Text));
                Ui(go, "Scroll", typeof(ScrollRect));
                Ui(go, "Scrollbar", typeof(Scrollbar));
                go.AddComponent<ScrollText>();
            });
            Field(typeof(UIManager), "ContentPrefab.ScroolContent", "ScroolContent", go =>
            {
                Ui(go, "Scroll/Content", typeof(VerticalLayoutGroup));
                Ui(go, "Scroll", typeof(ScrollRect));
                go.AddComponent<ScrollObject>();
            });
            Field(typeof(UIManager), "ContentPrefab.UIText", "UIText", go => go.AddComponent<Text>());
            Field(typeof(UIManager), "ContentPrefab.UIImage", "UIImage", go => { go.AddComponent<Image>(); go.AddComponent<LayoutElement>(); });
            Field(typeof(UIManager), "ContentPrefab.UIBoxText", "UIBoxText", go => { go.AddComponent<Image>(); Ui(go, "Text", typeof(Text)); });
            Field(typeof(UIManager), "ContentPrefab.UIButton", "UIButton", go =>
            {
                go.AddComponent<Image>();
                go.AddComponent<Button>();
                Ui(go, "Text", typeof(Text), typeof(LayoutElement));
                go.AddComponent<UICommonButton>();
            });
            // the popup window's own content parts: an image (the tutorial clear reward), a scrolling list
            Field(typeof(UIPopupWindow), "UIPopupParts.UIPopImage", "UIPopImage", go => { go.AddComponent<Image>(); go.AddComponent<LayoutElement>(); go.AddComponent<UIPopupImage>(); });
            Field(typeof(UIPopupWindow), "UIPopupParts.UIScrollObject", "UIScrollObject", go =>
            {
                Ui(go, "Scroll/Content", typeof(VerticalLayoutGroup));
                Ui(go, "Scroll", typeof(ScrollRect));
                go.AddComponent<ScrollObject>();
            });
            // the login bonus board: four chains of seven days (each day's icon and "got" mark), the day, the message, the OK button
            Resources.RegisterPrefab("UIParts/UILoginBonus", () =>
            {
                var go = new GameObject("UILoginBonus", typeof(RectTransform));
                var b = go.AddComponent<UILoginBonus>();
                var chains = new GameObject[4];
                for (int c = 0; c < 4; c++)
                {
                    chains[c] = Ui(go, "Chain" + (c + 1));
                    for (int d = 0; d < 7; d++)
                    {
                        Ui(chains[c], "Day" + d + "/GetItem/Get", typeof(Image));
                        Ui(chains[c], "Day" + d + "/GetItem/Icon", typeof(Image));
                    }
                }
                b.Chain1 = chains[0]; b.Chain2 = chains[1]; b.Chain3 = chains[2]; b.Chain4 = chains[3];
                b.Day = Ui(go, "Day", typeof(Text));
                b.Message = Ui(go, "Message", typeof(Text)).GetComponent<Text>();
                b.BtnOk = Ui(go, "BtnOk", typeof(Image), typeof(Button));
                b.LoginTitleSpr = new Sprite[4]; // by grade (0 to 3)
                for (int i = 0; i < 4; i++) b.LoginTitleSpr[i] = (Sprite)Engine.NewAsset(typeof(Sprite));
                return go;
            });
            // the global menu: a button per menu (menu_btn_*) and its close button
            Resources.RegisterPrefab("UIParts/UIGrobalMenu", () =>
            {
                var go = new GameObject("UIGrobalMenu", typeof(RectTransform));
                foreach (var m in new[] { "close", "menu_btn_mypage", "menu_btn_story", "menu_btn_invite", "menu_btn_talk", "menu_btn_game", "menu_btn_news", "menu_btn_closet",
                    "menu_btn_room", "menu_btn_gacha", "menu_btn_shop", "menu_btn_item", "menu_btn_album", "menu_btn_message", "menu_btn_serial", "menu_btn_support",
                    "menu_btn_option", "menu_btn_info", "menu_btn_cc", "menu_btn_data", "menu_btn_gametop" })
                    Ui(go, m, typeof(Image), typeof(Button));
                Ui(go, "menu_btn_story/StoryFreeBase", typeof(Image)).SetActive(false);
                Ui(go, "menu_btn_message/Count", typeof(Image)).SetActive(false);
                // the event buttons: UIPartsManager.OpenEventGrobalMenu nests a copy of the event's menu here and sets EventMenu
                Ui(go, "event_btn_mypageBase");
                go.AddComponent<UIGrobalMenu>();
                return go;
            });
            Resources.RegisterPrefab("UIGrobalMenu.EventMenu", () => null);
            // the news list, its rows (a row's tap opens the notice) and banner-only rows
            Resources.RegisterPrefab("UIParts/UINewsTop", () =>
            {
                var go = new GameObject("UINewsTop", typeof(RectTransform));
                go.AddComponent<UINewsTop>()._list = Ui(go, "list", typeof(VerticalLayoutGroup)).transform;
                return go;
            });
            Field(typeof(UINewsTop), "_content_prefab", "NewsContent", go =>
            {
                go.AddComponent<LayoutElement>();
                var row = go.AddComponent<UINewsContent>();
                go.AddComponent<Button>().onClick.AddListener(row.PushContent);
                Ui(go, "board/textTitle", typeof(Text));
                Ui(go, "board/textDate", typeof(Text));
                Ui(go, "board/icon/new", typeof(Image));
                Ui(go, "board/icon", typeof(Image));
                Ui(go, "board/banner", typeof(Image)).SetActive(false);
            });
            Field(typeof(UINewsTop), "_banner_prefab", "NewsBanner", go =>
            {
                var row = go.AddComponent<UINewsContent>();
                go.AddComponent<Button>().onClick.AddListener(row.PushContent);
                Ui(go, "board", typeof(Image));
            });
            // the daily missions popup: the mission rows, the chosen mission's detail, a close button
            Field(typeof(AppManager), "daily_mission_popup", "DailyMissionPopup", go =>
            {
                var p = go.AddComponent<DailyPopup>();
                p._mission_list = Ui(go, "MissionList", typeof(VerticalLayoutGroup));
                p._reward_text_icon = Ui(go, "Reward");
                p._contents_design = new Sprite[3];
                for (int i = 0; i < 3; i++) p._contents_design[i] = (Sprite)Engine.NewAsset(typeof(Sprite));
                p._close_button.Add(Ui(go, "CloseButton", typeof(Image), typeof(Button)).GetComponent<Button>());
            });
            // a mission row: its cover when cleared, the count and the target in digit images, the row's button
            Field(typeof(DailyPopup), "_list_contents", "DailyMissionContent", go =>
            {
                go.AddComponent<Image>();
                var c = go.AddComponent<DailyMissionContent>();
                c._button = go.AddComponent<Button>();
                c._clear_cover = Ui(go, "ClearCover", typeof(Image));
                c._count = Digits(Ui(go, "Count"));
                c._max_count = Digits(Ui(go, "MaxCount"));
            });
            // the banner a story result shows (ResultBannerButton fades its image in, its tap leads to the store)
            Field(typeof(AppManager), "_banner", "ResultBanner", go => { go.AddComponent<Image>(); go.AddComponent<Button>(); go.AddComponent<ResultBannerButton>(); });
            // the name entry of the character choice: two name fields (with their shown text), the random-name button, the birthday dial
            Field(typeof(characterSelector), "firstSetPlayerName", "FirstPlayerName", go =>
            {
                var p = go.AddComponent<FirstPlayerName>();
                p.LastNameInput = Ui(go, "LastNameInput", typeof(InputField)).GetComponent<InputField>();
                p.FirstNameInput = Ui(go, "FirstNameInput", typeof(InputField)).GetComponent<InputField>();
                foreach (var f in new[] { p.LastNameInput, p.FirstNameInput }) Ui(f.gameObject, "Text", typeof(Text));
                // the same birthday dial as the player info popup's
                var dial = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Menu/SetPlayerName").GetComponent<SetPlayerName>().Dial.gameObject);
                dial.name = "Dial";
                dial.transform.SetParent(go.transform, false);
                p.Dial = dial.GetComponent<DialMonthDay>();
            });
            // the frame around the chosen item in the first outfit's lists
            Field(typeof(PrologFittingManager), "SelectFlamePrefab", "SelectFlame", go => { });
        }

        // a number shown in three digit images, with the digit sprites "num_0".."num_9"
        static UINumSetManager Digits(GameObject go)
        {
            var n = go.AddComponent<UINumSetManager>();
            n._num_name = "num";
            n.place = new Image[3];
            for (int i = 0; i < 3; i++) n.place[i] = Ui(go, "place" + i, typeof(Image), typeof(LayoutElement)).GetComponent<Image>();
            for (int d = 0; d < 10; d++) { var sp = (Sprite)Engine.NewAsset(typeof(Sprite)); sp.name = "num_" + d; n.sprite.Add(sp); }
            return n;
        }

        // the prefab (its file's name) that a serialized field (of a nested class: "Nested.field") points at; build adds scripts and children
        static void Field(Type owner, string field, string prefab, Action<GameObject> build)
        {
            Resources.RegisterPrefab(owner.FullName + (field.Contains(".") ? "+" : ".") + field, () =>
            {
                var go = new GameObject(prefab, typeof(RectTransform));
                build(go);
                return go;
            });
        }

        /// <summary>The UI object at path under parent (made where missing), with the components it lacks.</summary>
        internal static GameObject Ui(GameObject parent, string path, params Type[] components)
        {
            var go = parent;
            foreach (var name in path.Split('/'))
            {
                var t = go.transform.Find(name);
                if (t == null) { t = new GameObject(name, typeof(RectTransform)).transform; t.SetParent(go.transform, false); }
                go = t.gameObject;
            }
            foreach (var c in components) if (go.GetComponent(c) == null) go.AddComponent(c);
            return go;
        }
    }
}
