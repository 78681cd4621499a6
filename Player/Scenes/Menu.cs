// What the scene files of the album, present, item, option and today's-fortune scenes hold under their roots, and the menu prefabs the logo scene's AppManager and the title refer to.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player.Scenes
{
    public static class Menu
    {
        /// <summary>Adds the scene file's children to a scene's root (UI/Canvas and GameMain exist).</summary>
        public static void Build(string sceneName, GameObject root)
        {
            switch (sceneName)
            {
                case "00_Logo": AppObjs(); break;
                case "06_Album": Album(root.GetComponent<AlbumScene>(), Canvas(root)); break;
                case "01_Title": Title(root.GetComponent<TitleScene>()); break;
                case "07_Item": Item(Canvas(root)); break;
                case "12_Option": Option(root.GetComponent<OptionScene>(), Canvas(root)); break;
                case "14_Present": Present(root.GetComponent<PresentScene>(), Canvas(root)); break;
                case "22_TodayFortune": Fortune(Canvas(root)); break;
            }
        }

        // ---- the plain forms a scene or prefab file lays its objects out in ----

        /// <summary>The object at path under parent (made where missing, UI objects) with the components it lacks.</summary>
        internal static GameObject Ui(GameObject parent, string path, params Type[] components)
        {
            GameObject go = parent;
            foreach (var name in path.Split('/'))
            {
                var t = go == null ? null : go.transform.Find(name);
                if (t == null)
                {
                    var child = new GameObject(name, typeof(RectTransform));
                    if (go != null) child.transform.SetParent(go.transform, false);
                    t = child.transform;
                }
                go = t.gameObject;
            }
            foreach (var c in components) if (go.GetComponent(c) == null) go.AddComponent(c);
            return go;
        }

        internal static T Ui<T>(GameObject parent, string path, params Type[] components) where T : Component
        {
            return Ui(parent, path, components.Concat(new[] { typeof(T) }).ToArray()).GetComponent<T>();
        }

        internal static Text Label(GameObject parent, string path, string text)
        {
            var t = Ui<Text>(parent, path);
            t.text = text;
            return t;
        }

        /// <summary>A button (Image and Button) with its caption, calling click as the file wires it.</summary>
        internal static Button Btn(GameObject parent, string path, string caption, UnityAction click = null)
        {
            var b = Ui<Button>(parent, path, typeof(Image));
            if (caption != null) Label(b.gameObject, "Text", caption);
            if (click != null) b.onClick.AddListener(click);
            return b;
        }

        /// <summary>An input field showing its text in its child "Text".</summary>
        internal static InputField Field(GameObject parent, string path)
        {
            var f = Ui<InputField>(parent, path, typeof(Image));
            f.textComponent = Ui<Text>(f.gameObject, "Text");
            return f;
        }

        internal static List<Sprite> Sprites(int count)
        {
            return Enumerable.Range(0, count).Select(i => (Sprite)Engine.NewAsset(typeof(Sprite))).ToList();
        }

        static GameObject Canvas(GameObject root) { return root.transform.Find("UI/Canvas").gameObject; }

        static T Prefab<T>(string path) where T : Component { return Resources.Load<GameObject>(path).GetComponent<T>(); }

        // ---- 00_Logo: the AppManager's prefab references for the menus (its Objs group; not the support page) ----
        static void AppObjs()
        {
            var app = GameObject.Find("AppManager").GetComponent<AppManager>();
            var objs = typeof(AppManager).GetField("Objs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(app);
            Action<string, object> set = (field, value) => objs.GetType().GetField(field).SetValue(objs, value);
            set("GrobalOptionWindow", Prefab<GrobalOptionWindow>("Menu/GrobalOptionWindow"));
            set("ConvertCordPrefab", Prefab<ConvertCordView>("Menu/ConvertCordView"));
            set("SetPlayerNamePrefab", Prefab<SetPlayerName>("Menu/SetPlayerName"));
            set("InviteBasePrefab", Prefab<UIInvite>("Menu/Invite"));
            set("SerialCordSetBasePrefab", Prefab<SerialInput>("Menu/SerialInput"));
        }

        // ---- 01_Title: the migration code entry and its confirmation ----
        static void Title(TitleScene title)
        {
            if (title.ConvertCordSet == null) title.ConvertCordSet = Prefab<ConvertCordSet>("Menu/ConvertCordSet");
            if (title.DataConvertPrefab == null) title.DataConvertPrefab = Prefab<DataConvert>("Menu/DataConvert");
        }

        // ---- 06_Album: main/event switch (TopBase), character tabs (TabBase), the lists (MainBase over ScrollBase), voice volume, the full-screen still ----
        static void Album(AlbumScene scene, GameObject canvas)
        {
            var scroll = Ui<ScrollRect>(canvas, "ScrollBase");
            ((RectTransform)scroll.transform).sizeDelta = new Vector2(640, 700);
            var m = scene.AlbumMain = Ui<AlbumMainManager>(canvas, "MainBase");
            var top = Ui<AlbumTopManager>(canvas, "TopBase");
            top.MainBase = m.gameObject;
            top.ButtonMain = Btn(top.gameObject, "Btn_Main", "本編", () => top.OnClickMain(false)).gameObject;
            top.ButtonEvent = Btn(top.gameObject, "Btn_Event", "イベント", () => top.OnClickEvent(false)).gameObject;
            top.AlbamMainPrefab = Ui(top.gameObject, "Main");
            top.AlbamEventPrefab = Ui(top.gameObject, "Event");
            m.MainStillButton = Kind<album_btn_still>(top.AlbamMainPrefab, "Btn_Still", "スチル");
            m.MainStoryButton = Kind<album_btn_story>(top.AlbamMainPrefab, "Btn_Story", "ストーリー");
            m.EventStillButton = Kind<album_btn_still>(top.AlbamEventPrefab, "Btn_Still", "スチル");
            m.EventStoryButton = Kind<album_btn_story>(top.AlbamEventPrefab, "Btn_Story", "ストーリー");
            m.EventVoiceButton = Kind<album_btn_voice>(top.AlbamEventPrefab, "Btn_Voice", "ボイス");

            var tabs = Ui<AlbumTabManager>(canvas, "TabBase");
            Ui(tabs.gameObject, "TabList");
            tabs.AlbamTabPrefab = Resources.Load<GameObject>("Menu/AlbumTab");
            var full = Resources.Load<GameObject>("Menu/AlbumFullScreen");

            // the lists: a content object under ScrollBase per kind, its first row (copied for more rows), each row's buttons
            m.ContentMainStillPrefab = List(scroll.gameObject, "MainStill");
            m.ScrollStillMainPrefab = Row(m.ContentMainStillPrefab, "Row", 3, full, "Lock");
            m.ContentMainStoryPrefab = List(scroll.gameObject, "MainStory");
            m.ScrollStoryMainPrefab = Row(m.ContentMainStoryPrefab, "Row", 2, full, "StoryTitle", "GrayOut");
            m.ContentEventStillPrefab = List(scroll.gameObject, "EventStill");
            m.BaseEventStillPrefab = Group(m.ContentEventStillPrefab);
            Row(m.BaseEventStillPrefab, "ScrollItemBase/Row/StillList", 3, full, "Lock");
            m.ContentEventStoryPrefab = List(scroll.gameObject, "EventStory");
            m.BaseEventStoryPrefab = Group(m.ContentEventStoryPrefab);
            Row(m.BaseEventStoryPrefab, "ScrollItemBase/Row", 2, full, "StoryTitle").AddComponent<LayoutElement>();
            m.ContentEventVoicePrefab = List(scroll.gameObject, "EventVoice");
            m.BaseEventVoicePrefab = Group(m.ContentEventVoicePrefab);
            var voice = Ui(m.BaseEventVoicePrefab, "ScrollItemBase/Row");
            Ui<Text>(voice, "Txt_Voice");
            var play = Ui<album_btn_play>(voice, "Btn_Start", typeof(Image), typeof(Button));
            Ui<Image>(play.gameObject, "Timer");
            play.GetComponent<Button>().onClick.AddListener(play.OnClick);

            var vol = Ui<AlbumVolumeManager>(canvas, "Volume");
            m.VolumePrefab = vol.gameObject;
            Label(vol.gameObject, "VolumeBase/Text", "VOICE");
            vol.VolumeNum = Ui<Text>(vol.gameObject, "VolumeBase/Num");
            vol.VolumeSlider = Ui<Slider>(vol.gameObject, "VolumeBase/Slider");
            vol.VolumeSlider.transform.parent.gameObject.SetActive(false);
            m.UIShade = Ui(canvas, "UIShade");
            m.UIShade.SetActive(false);
        }

        // a still/story/voice switch of the album (Image, Button and its album_btn_* script)
        static Image Kind<T>(GameObject parent, string name, string caption) where T : MonoBehaviour
        {
            var b = Btn(parent, name, caption);
            var kind = b.gameObject.AddComponent<T>();
            b.onClick.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), kind, "OnClick"));
            return b.GetComponent<Image>();
        }

        static GameObject List(GameObject scroll, string name)
        {
            var list = Ui(scroll, name, typeof(VerticalLayoutGroup), typeof(ContentSizeFitter));
            list.SetActive(false);
            return list;
        }

        // an event's block: its title over its rows (ScrollItemBase)
        static GameObject Group(GameObject list)
        {
            var g = Ui(list, "Event", typeof(LayoutElement));
            Ui<Text>(g, "Title");
            return g;
        }

        // a row of album buttons, each opening its still or story (album_btn_main) with the children the lists set
        static GameObject Row(GameObject parent, string path, int count, GameObject fullScreen, params string[] children)
        {
            var row = Ui(parent, path);
            for (int i = 0; i < count; i++)
            {
                var b = Ui<album_btn_main>(row, "Album" + i, typeof(Image), typeof(Button));
                b.FullScreenPrefab = fullScreen;
                b.GetComponent<Button>().onClick.AddListener(b.OnClick);
                foreach (var c in children) if (c == "StoryTitle") Ui<Text>(b.gameObject, c); else Ui<Image>(b.gameObject, c);
            }
            return row;
        }

        // ---- 14_Present: unread and read pages, the present template, its info popup and the receive-all popup ----
        static void Present(PresentScene scene, GameObject canvas)
        {
            var m = Ui<PresentManager>(canvas, "PresentManager");
            var g = m.gameObject;
            m._present_scene = scene;
            m.ItemBuyBasePrefab = Resources.Load<GameObject>("BuyItemOtherScene");
            m._canvas_rect = (RectTransform)canvas.transform;
            string[] tabs = { "Read", "NoRead" };
            m._button = new Button[2];
            m._button_rect = new RectTransform[2];
            m._button_text = new Text[2];
            m._page_object = new GameObject[2];
            m._scroll_view = new GameObject[2];
            m._scroll_rect = new ScrollRect[2];
            m._scroll_bar = new GameObject[2];
            for (int i = 0; i < 2; i++)
            {
                m._button[i] = Btn(g, "Btn_" + tabs[i], null, i == 0 ? (UnityAction)m.ReadButtonTap : m.NoReadButtonTap);
                m._button_rect[i] = (RectTransform)m._button[i].transform;
                m._button_text[i] = Ui<Text>(m._button[i].gameObject, "Text");
                m._page_object[i] = Ui(g, "Page" + tabs[i]);
                m._scroll_rect[i] = Ui<ScrollRect>(m._page_object[i], "ScrollView");
                m._scroll_view[i] = m._scroll_rect[i].gameObject;
                m._scroll_bar[i] = Ui(m._page_object[i], "Scrollbar", typeof(Scrollbar));
            }
            m._read_page_object = Ui(m._scroll_view[0], "Content");
            m._no_read_page_object = Ui(m._scroll_view[1], "Content");
            m._all_get_button = Btn(g, "Btn_AllGet", null, m.GetAllPresent);
            m._all_get_button_text = Ui<Text>(m._all_get_button.gameObject, "Text");
            m._item_num_text = Ui<Text>(g, "ItemNum");
            m._non_item_message = Ui<Text>(g, "NonItemMessage");

            var item = m.presentListItem = Ui<PresentListItem>(g, "Present");
            item._present_manager = m;
            var get = Btn(item.gameObject, "Btn_Get", null, item.TapButton);
            item._button_image = get.GetComponent<Image>();
            item._button_text = Ui<Text>(get.gameObject, "Text");
            item._name = Ui<Text>(item.gameObject, "Title");
            item._present_name = Ui<Text>(item.gameObject, "PresentName");
            item._contents = Ui<Text>(item.gameObject, "Contents");

            var info = m._presentInfoPopUp = Ui<PresentInfo>(g, "PresentInfo");
            info._pop_up_text = new[] { "Name", "DateTitle", "Date", "Status", "Message", "PresentName" }.Select(t => Ui<Text>(info.gameObject, t)).ToArray();
            info._scroll_rect = Ui<ScrollRect>(info.gameObject, "Scroll");
            info._scroll_bar = Ui(info.gameObject, "Scrollbar", typeof(Scrollbar));
            info.gameObject.SetActive(false);
            var all = m._allGetPop = Ui<AllGetPopUp>(g, "AllGetPopUp");
            all._message_text = Ui<Text>(all.gameObject, "Message");
            all._scroll_view = Ui(all.gameObject, "Scroll", typeof(ScrollRect));
            all._list_transform = Ui(all._scroll_view, "List").transform;
            all.gameObject.SetActive(false);
            var got = m._allGetItem = Ui<AllGetItem>(g, "AllGetItem");
            got._name = Ui<Text>(got.gameObject, "Name");
            got._present_name = Ui<Text>(got.gameObject, "PresentName");
            got.gameObject.SetActive(false);
        }

        // ---- 07_Item: the owned-item list (rows from the ItemList prefab) and the object the use results go through ----
        static void Item(GameObject canvas)
        {
            var m = Ui<ItemListManager>(canvas, "ScrollBase", typeof(ScrollRect));
            Ui(m.gameObject, "Content");
            Ui(m.gameObject, "Scrollbar", typeof(Scrollbar));
            m.ItemListPrefab = Resources.Load<GameObject>("Menu/ItemList");
            m.NoItemBase = Ui(canvas, "NoItemBase");
            Ui<Text>(m.NoItemBase, "Text");
            m.DummyBase = Ui(canvas, "DummyBase", typeof(item_btn_use));
        }

        // ---- 12_Option (the debug option scene): graphics quality and the scene's buttons ----
        static void Option(OptionScene scene, GameObject canvas)
        {
            var q = Ui<OptionGraphicQuality>(canvas, "GraphicQuality");
            Label(q.gameObject, "Text", "グラフィック品質");
            q.slider = Ui<Slider>(q.gameObject, "Slider");
            Btn(canvas, "Btn_MyPage", "マイページ", scene.GoMyPage);
            Btn(canvas, "Btn_Title", "タイトルに戻る", scene.GoTitle_On);
            Btn(canvas, "Btn_DelAll", "データを削除", scene.DelAll);
        }

        // ---- 22_TodayFortune: the start button, the player's sign with four ratings, the twelve-sign ranking, the present popup ----
        static void Fortune(GameObject canvas)
        {
            var m = Ui<TodayFortuneManager>(canvas, "TodayFortune");
            var g = m.gameObject;
            m.FortuneTop = Ui(g, "FortuneTop");
            m.BtnTodayFortune = Btn(m.FortuneTop, "BtnTodayFortune", "今日の運勢を見る");
            m.FortuneMain = Ui(g, "FortuneMain");
            m.FortuneMain.SetActive(false);
            m.UsertRanking = Ui<Image>(m.FortuneMain, "Ranking");
            m.UserConstellation = Ui<Image>(m.FortuneMain, "Constellation");
            var status = new[] { "Total", "Money", "Love", "Work" }.Select(s =>
            {
                var st = Ui(m.FortuneMain, s);
                for (int i = 0; i < 5; i++) Ui<Image>(st, "StatusBase/Star" + i);
                Ui<Text>(st, "Message");
                return st;
            }).ToArray();
            m.UserStatus1 = status[0];
            m.UserStatus2 = status[1];
            m.UserStatus3 = status[2];
            m.UserStatus4 = status[3];
            m.TodayRanking = Ui(m.FortuneMain, "TodayRanking");
            for (int i = 1; i <= 12; i++)
            {
                var r = Ui<Button>(m.TodayRanking, "Rank" + i, typeof(Image)).gameObject;
                Ui<Image>(r, "Number");
                Ui<Image>(r, "Constellation");
            }
            m.NumberImgListTop = Sprites(12);
            m.ConstellationImgListTop = Sprites(12);
            m.NumberImgListRanking = Sprites(12);
            m.ConstellationImgListRanking = Sprites(12);
            m.CharacterImgList = Sprites(5);
            m.BlackBG = Ui<Image>(g, "BlackBG");
            m.BlackBG.gameObject.SetActive(false);
            var pop = m.TopPopUp = Ui<DefaultPopupBase>(g, "TopPopUp");
            m.CharacterImg = Ui<Image>(pop.gameObject, "Character");
            m.TopPresentItem = Ui<Image>(pop.gameObject, "Item");
            m.TopPresentMessage = Ui<Text>(pop.gameObject, "Message");
            pop._close_button = new List<Button> { Btn(pop.gameObject, "Btn_Close", "閉じる") };
            pop.gameObject.SetActive(false);
        }
    }
}
