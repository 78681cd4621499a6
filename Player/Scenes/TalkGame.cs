// What the talk and mini-game scenes' files hold under their roots: the children (names and components) and references their code uses.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Ui = Player.Scenes.Story;

namespace Player.Scenes
{
    public static class TalkGame
    {
        /// <summary>Adds the scene file's children to a talk or mini-game scene's root (UI/Canvas and GameMain exist).</summary>
        public static void Build(string sceneName, GameObject root)
        {
            var canvas = root.transform.Find("UI/Canvas").gameObject;
            switch (sceneName)
            {
                case "05_TalkTop": TalkTop(canvas); break;
                case "05_Talk": Talk(root, canvas); break;
                case "10_MiniGame_Top": GameTop(canvas); break;
                case "10_MiniGame": Game(root, canvas); break;
                case "10_MiniGame_Ranking": Ranking(root, canvas); break;
                case "10_MiniGame_RankingItem": RankingItem(canvas); break;
            }
        }

        // children named after a private enum of the owner (or name0..), each with component T
        internal static T[] Kids<T>(GameObject parent, Type owner, string enumOrName, int count = 0) where T : Component
        {
            var e = owner == null ? null : owner.GetNestedType(enumOrName, BindingFlags.NonPublic | BindingFlags.Public);
            var names = e != null ? Enum.GetNames(e).Where(n => n != "NUM").ToArray() : Enumerable.Range(0, count).Select(i => enumOrName + i).ToArray();
            return names.Select(n => Ui.Ui(parent, n, typeof(T)).GetComponent<T>()).ToArray();
        }
        internal static Sprite[] Art(string name, int count)
        {
            return Enumerable.Range(0, count).Select(i => { var s = (Sprite)Engine.NewAsset(typeof(Sprite)); s.name = name + i; return s; }).ToArray();
        }
        static GameObject Button(GameObject parent, string path)
        {
            Ui.Ui(parent, path + "/Text", typeof(Text));
            return Ui.Ui(parent, path, typeof(Image), typeof(Button));
        }

        // 05_TalkTop: the page (TalkTopManager), its stamina bar with the recovery countdown, page dots, arrows, the sheet button
        static void TalkTop(GameObject canvas)
        {
            var top = Ui.Ui(canvas, "TalkTop", typeof(TalkTopManager)).GetComponent<TalkTopManager>();
            top.DotTop = Ui.Ui(top.gameObject, "Dots");
            top.DotPin = Ui.Ui(top.DotTop, "DotPin", typeof(Image));
            var bar = Ui.Ui(top.gameObject, "TalkBar/Points", typeof(TalkBarManager));
            for (int i = 1; i <= 5; i++) Ui.Ui(bar, "Point" + i + "/Item_off", typeof(Image));
            Ui.Ui(top.gameObject, "TalkBar/Countdown", typeof(Text));
            top.TalkBar = bar.GetComponent<TalkBarManager>();
            top.Arrows = new[] { Button(top.gameObject, "ArrowLeft"), Button(top.gameObject, "ArrowRight") };
            top.SheetButton = Button(top.gameObject, "SheetButton");
            top.TalkTutorialManagerPrefab = Resources.Load<TalkTutorialManager>("05_Talk/TalkTutorialManager");
            top.TalkTopPrefab = Resources.Load<TalkTopIcon>("05_Talk/TalkTopIcon");
            top.CompleteSheet = Resources.Load<SideStampManager>("05_Talk/CompleteSheet");
            top.resultPopUp = Resources.Load<StoryResultPopup>("StoryResultPopup");
            top.ItemBuyBasePrefab = Resources.Load<GameObject>("BuyItemOtherScene");
        }

        // 05_Talk: the message list and its templates, the answer/result/skip buttons MessageManager finds under UI/Canvas/BotPanel
        static void Talk(GameObject root, GameObject canvas)
        {
            var mm = Ui.Ui(root, "MessageManager", typeof(MessageManager)).GetComponent<MessageManager>();
            mm.SendButton = Button(canvas, "BotPanel/MessageButton_1").GetComponent<Button>();
            mm.IgnoreButton = Button(canvas, "BotPanel/MessageButton_2").GetComponent<Button>();
            mm.NoButton = Button(canvas, "BotPanel/MessageButton_3").GetComponent<Button>();
            mm.ResultButton = Button(canvas, "BotPanel/ResultButton").GetComponent<Button>();
            mm.SkipButton = Button(canvas, "BotPanel/SkipButton").GetComponent<Button>();
            mm.Content = (RectTransform)Ui.Ui(canvas, "Messages/Content").transform;
            mm.ReserveMessage = Message(canvas, "Templates/ReserveMessage", "Icon/Black/Face");
            mm.SendMess = Message(canvas, "Templates/SendMessage", "Icon/Red/Face");
            Ui.Ui(canvas, "Templates").SetActive(false);
            mm.resultPopUp = Resources.Load<StoryResultPopup>("StoryResultPopup");
            mm.ItemBuyBasePrefab = Resources.Load<GameObject>("BuyItemOtherScene");
        }
        static MessageBase Message(GameObject parent, string path, string face)
        {
            var go = Ui.Ui(parent, path, typeof(LayoutElement), typeof(MessageBase));
            Ui.Ui(go, "balloon/Text", typeof(Text));
            Ui.Ui(go, face, typeof(Image));
            return go.GetComponent<MessageBase>();
        }

        // 10_MiniGame_Top: the score panel's texts (PANEL_UI order), the start button, the game-point glasses with their countdown, the banners
        static void GameTop(GameObject canvas)
        {
            var top = Ui.Ui(canvas, "GameTop", typeof(MiniGameTopManager)).GetComponent<MiniGameTopManager>();
            top._panel_text = Kids<Text>(Ui.Ui(top.gameObject, "Panel"), typeof(MiniGameTopManager), "PANEL_UI");
            top._start_button = Button(top.gameObject, "StartButton");
            top.glass_manager = Glass(top.gameObject);
            top.ItemBuyBasePrefab = Resources.Load<GameObject>("BuyItemOtherScene");
            // the banner dial of the game events (type 3): InfiniteScroll copies BannerIcon for each
            var dial = Ui.Ui(top.gameObject, "Banner", typeof(DialRect), typeof(MiniGameBannerObject)).GetComponent<DialRect>();
            var content = Ui.Ui(dial.gameObject, "Content", typeof(InfiniteScroll), typeof(MiniGameBanner));
            dial.content = (RectTransform)content.transform;
            dial.GetComponent<MiniGameBannerObject>()._icon = content.GetComponent<MiniGameBanner>();
            var icon = Ui.Ui(content, "BannerIcon", typeof(Image), typeof(Button), typeof(MiniGameBannerIcon));
            icon.GetComponent<MiniGameBannerIcon>().uiImage = icon.GetComponent<Image>();
            Ui.Field(content.GetComponent<InfiniteScroll>(), "itemBase", icon.transform);
        }
        static MiniGameGlassManager Glass(GameObject parent)
        {
            var glass = Ui.Ui(parent, "Glass", typeof(MiniGameGlassManager)).GetComponent<MiniGameGlassManager>();
            glass.glassOffElements = Kids<Image>(glass.gameObject, null, "GameGlass", 5);
            glass.galssSprite = Art("glass_", 2);
            return glass;
        }

        // 10_MiniGame: the game's own orthographic camera, the glass where the pieces lie, TumuTumuManager and the result panels
        static void Game(GameObject root, GameObject canvas)
        {
            var main = root.transform.Find("GameMain").gameObject;
            var scene = root.GetComponent<MiniGameScene>();
            scene.ScoreText = Ui.Ui(canvas, "Score", typeof(Text)).GetComponent<Text>();
            scene.TimeText = Ui.Ui(canvas, "Time", typeof(Text)).GetComponent<Text>();
            var cam = Ui.Ui(main, "GameCamera", typeof(Camera)).GetComponent<Camera>();
            cam.tag = "MainCamera";
            cam.orthographic = true;
            cam.orthographicSize = 5.68f;
            cam.depth = -1;
            cam.transform.localPosition = new Vector3(0, 0, -10);

            var tumu = Ui.Ui(main, "TumuTumuManager", typeof(TumuTumuManager)).GetComponent<TumuTumuManager>();
            tumu.game = Ui.Ui(main, "Game");
            tumu.game_img_glass = Ui.Ui(tumu.game, "Glass");
            tumu.game_img_glass.transform.localPosition = new Vector3(0, -4, 0);
            tumu.CreatePos = Ui.Ui(tumu.game_img_glass, "CreatePos");
            tumu.hexagon = Resources.Load<GameObject>("10_MiniGame/hexagon");
            tumu.images = Art("tumu_chara", 5);
            tumu.TumuDeleteEffect = Resources.Load<GameObject>("10_MiniGame/TumuDeleteEffect");
            tumu._line_effect = Resources.Load<GameObject>("10_MiniGame/line_light");
            tumu._tumu_line = Resources.Load<GameObject>("10_MiniGame/TumuLine");
            tumu.PauseMenuPrefab = Resources.Load<MiniGamePause>("10_MiniGame/MiniGamePause");
            tumu.canvas = canvas;
            tumu.StateText = Ui.Ui(canvas, "StateText", typeof(Text)).GetComponent<Text>();

            var mg = Ui.Ui(canvas, "Result", typeof(MiniGameManager)).GetComponent<MiniGameManager>();
            tumu.mgManager = mg;
            mg.tumuManager = tumu;
            mg.result_1 = tumu.result_1 = Ui.Ui(mg.gameObject, "Result1");
            mg._back_mask = Ui.Ui(mg.gameObject, "BackMask", typeof(Image));
            mg._red_panel = Ui.Ui(mg.result_1, "RedPanel", typeof(MiniGameRedPanelManager)).GetComponent<MiniGameRedPanelManager>();
            mg._red_panel._text = Kids<Text>(mg._red_panel.gameObject, null, "Text", 5);
            mg._red_panel._heart_counter = Ui.Ui(mg._red_panel.gameObject, "HeartCount", typeof(UIShortNumberManager));
            mg._red_panel._score_counter = Ui.Ui(mg._red_panel.gameObject, "ScoreCount", typeof(UINumberManager));
            mg._red_panel._exp_bar = Ui.Ui(mg._red_panel.gameObject, "ExpBar", typeof(Slider), typeof(MiniGameProgressBar)).GetComponent<MiniGameProgressBar>();
            mg._blue_panel = Enumerable.Range(1, 4).Select(i =>
            {
                var blue = Ui.Ui(mg.result_1, "BluePanel" + i, typeof(MiniGameBluePanelManager)).GetComponent<MiniGameBluePanelManager>();
                blue._counter = Ui.Ui(blue.gameObject, "HeartCount", typeof(UIShortNumberManager));
                blue._score_counter = Ui.Ui(blue.gameObject, "ScoreCount", typeof(UINumberManager));
                return blue;
            }).ToArray();

            var r2 = mg.result_2 = Ui.Ui(mg.gameObject, "Result2", typeof(MiniGameResult_2)).GetComponent<MiniGameResult_2>();
            r2._chara_text = Kids<Text>(Ui.Ui(r2.gameObject, "Comment"), null, "Line", 2);
            r2._result_text = Kids<Text>(Ui.Ui(r2.gameObject, "Values"), typeof(MiniGameResult_2), "PARAM");
            r2._result_title_text = Kids<Text>(Ui.Ui(r2.gameObject, "Titles"), typeof(MiniGameResult_2), "PARAM_TITLE");
            r2._total_score_counter = Ui.Ui(r2.gameObject, "TotalScore", typeof(UINumberManager));
            r2._story_button = Button(r2.gameObject, "StoryButton").GetComponent<Button>();
            r2._retry_button = Button(r2.gameObject, "RetryButton").GetComponent<Button>();
            r2.glass_manager = Glass(r2.gameObject);
            r2.ItemBuyBasePrefab = Resources.Load<GameObject>("BuyItemOtherScene");
            mg.m_btn_text = Button(mg.result_1, "CloseButton").GetComponentInChildren<Text>();
            mg.result_1.SetActive(false);
            r2.gameObject.SetActive(false);
        }

        // 10_MiniGame_Ranking: this and last week's lists, their row prefabs, page and week buttons
        static void Ranking(GameObject root, GameObject canvas)
        {
            var rk = Ui.Ui(canvas, "Ranking", typeof(MiniGameRanking)).GetComponent<MiniGameRanking>();
            rk.ranking_scene = root.GetComponent<MiniGameRankingScene>();
            rk.ui = rk;
            rk._text = Kids<Text>(Ui.Ui(rk.gameObject, "Labels"), typeof(MiniGameRanking), "TEXT");
            rk._no_ranking_message = Ui.Ui(rk.gameObject, "NoRanking");
            rk._no_ranking_text = Ui.Ui(rk._no_ranking_message, "Text", typeof(Text)).GetComponent<Text>();
            rk.ThisWeekView = Ui.Ui(rk.gameObject, "ThisWeekView", typeof(ScrollRect));
            rk.rankingList = Ui.Ui(rk.ThisWeekView, "List");
            rk.LastWeekView = Ui.Ui(rk.gameObject, "LastWeekView", typeof(ScrollRect));
            rk.lastrankList = Ui.Ui(rk.LastWeekView, "List");
            rk.rankingElement = Resources.Load<MiniGameRankingElement>("10_MiniGame/RankingRow");
            rk.rankingPlayerElement = Resources.Load<MiniGameRankingElement>("10_MiniGame/RankingPlayerRow");
            rk.prev_button = Button(rk.gameObject, "PrevButton");
            rk.next_button = Button(rk.gameObject, "NextButton");
            rk._last_week_button = Button(rk.gameObject, "LastWeekButton");
        }

        // 10_MiniGame_RankingItem: the reward list (ItemList/ScrollViev, ItemList/Scrollbar) and its row prefab
        static void RankingItem(GameObject canvas)
        {
            var ri = Ui.Ui(canvas, "RankingItem", typeof(MiniGameRankingItem)).GetComponent<MiniGameRankingItem>();
            Ui.Ui(ri.gameObject, "ItemList/Scrollbar", typeof(Scrollbar));
            ri.rankingItemList = Ui.Ui(ri.gameObject, "ItemList/ScrollViev/Content");
            Ui.Ui(ri.gameObject, "ItemList/ScrollViev", typeof(ScrollRect));
            ri.rankItemElement = Resources.Load<MiniGameRankingItemElement>("10_MiniGame/RankingItemRow");
        }
    }
}
