// What the event bundles' prefabs hold: the scripts of the event scenes with the children, lists and text assets those scripts look up.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Prefabs
{
    public static class Event
    {
        /// <summary>Registers the event prefabs (a bundle's prefab loads the registered prefab of its name).</summary>
        public static void Register()
        {
            Prefab("EventOpBgmManager", go => go.AddComponent<EventOPBgm>());
            Prefab("EventOPPrefabUI", go => go.AddComponent<EventOPManager>());
            Prefab("EventTopPrefab", go =>
            {
                var m = go.AddComponent<EventTopManager>();
                m.CharacterInfo = Btn(go, "CharacterInfo");
                m.EventFavor = Btn(go, "EventFavor");
                m.EventInfo = Btn(go, "EventInfo");
            });
            Prefab("EventCharacterSelectPrefab", go =>
            {
                var m = Texts(go.AddComponent<EventcharacterSelector>(), "EventCharacterSelect");
                m.rects = new GameObject[5];
                m.charaImgs = new GameObject[5];
                var ids = new[] { 4, 3, 1, 2, 5 }; // the character each button leads to (EventcharacterSelector.Start)
                for (int i = 0; i < 5; i++)
                {
                    m.rects[i] = Btn(go, "Chara" + ids[i]).gameObject;
                    m.charaImgs[i] = Ui<Image>(go, "CharaImg" + (i + 1)).gameObject;
                }
            });
            Prefab("EventCharacterInfoPrefab", go =>
            {
                var m = Texts(go.AddComponent<EventCharacterInfoManager>(), "EventCharacterInfo");
                m.Btn = new[] { Btn(go, "Back"), Btn(go, "Decide") };
                m.EventCharacterInfoImageList.AddRange(Sprites(5));
            });
            Prefab("EventMyPagePrefab", go =>
            {
                var m = Texts(go.AddComponent<EventMyPageManager>(), "EventMyPage");
                m.CharacterImageList = Sprites(5);
                m.CharacterInfoImageList = Sprites(5);
                m._mypage_fever_obj = Resources.Load<EventMyPageFever>("EventMyPageFever");
                foreach (var side in new[] { "RightBase", "LeftBase" })
                {
                    var b = Field(m, side);
                    var box = Ui<RectTransform>(go, side).gameObject;
                    Field(b, "BaseObject", box);
                    foreach (var btn in new[] { "BtnEventSelect", "BtnEventShop", "BtnEventGame", "BtnEventEpisode", "BtnEventInfo", "BtnEventCloset" }) Field(b, btn, Btn(box, btn));
                    Field(b, "PresentBox", Ui<Image>(box, "PresentBox").gameObject);
                    Field(b, "Bannar", Ui<RectTransform>(box, "Bannar").gameObject);
                    Ui<UINumManager>(box, "GameVitality");
                    box.SetActive(side == "RightBase");
                }
            });
            Prefab("EventMyPageFever", go => go.AddComponent<EventMyPageFever>()._character_spr = Sprites(5));
            foreach (var path in new[] { "UIEventHeader", "UIParts/UIEventHeader" }) Prefab(path, Header);
            Prefab("PopUpImage", go => go.AddComponent<Image>()); // the event popups' background (EventCommon bundle)
            // the global menu's event part (EventGrobalMenu bundle): UIGrobalMenu shows EventBtn with My Page and one of the event's two buttons
            Prefab("UIEventGrobalMenu", go =>
            {
                var m = go.AddComponent<UIEventGrobalMenu>();
                m.EventBtn = Ui<RectTransform>(go, "EventBtn").gameObject;
                m.EventTop = Btn(m.EventBtn, "EventTop");
                m.EventMyPage = Btn(m.EventBtn, "EventMyPage");
                m.Mypage = Btn(m.EventBtn, "Mypage");
                foreach (var b in new[] { m.EventBtn, m.EventTop.gameObject, m.EventMyPage.gameObject }) b.SetActive(false);
            });
            Prefab("EventMenuPopUp", go => go.AddComponent<EventMenu>()); // the header's event menu (EventCommon bundle): its buttons are placeholders
            Prefab("EventBuyResultPopup._info_obj", go => go.AddComponent<StatusInfo>()._text = TextList(go, "Text", 3)); // a before/after row
            RegisterTypeB();
            Prefab("EventGameTopPrefab", go =>
            {
                var m = Texts(go.AddComponent<EventGameTopManager>(), "EventGameTop");
                m._panel_text = TextList(go, "PanelText", 14);
                m._title_text = TextList(go, "TitleText", 3);
                m._event_minichar_spr = Sprites(5);
                m._start_button = Btn(go, "StartButton").gameObject;
                m._start_button.GetComponent<Button>().onClick.AddListener(m.StartEventGame);
                Btn(go, "RankingButton").onClick.AddListener(m.ChangeSceneToEventGameRanking);
                Btn(go, "ClosetButton").onClick.AddListener(m.ChangeSceneToCloset);
                m.ItemBuyBasePrefab = Resources.Load<GameObject>("BuyItemOtherScene");
            });
            // the fever font (one image a letter of FEVER): AppManager's on the game buttons, the event game's over its board
            Prefab("AppManager._fever", go => go.AddComponent<FontAnimationManager>()._img_list = Letters(go));
            Prefab("EventTumuTumuManager._fever_font", go => go.AddComponent<GameFever>()._img_list = Letters(go));
            Prefab("EventGamePrefab", Game);
            Prefab("EventStoryMissionPrefab", Mission);
            Prefab("EventStoryMissionClearPrefab", MissionClear);
            // a piece of the event game: its color on the root, its character's picture on "Image", a round body the pointer hits
            Prefab("21_EventGame/hexagon", go =>
            {
                go.AddComponent<Image>();
                go.AddComponent<Rigidbody2D>();
                go.AddComponent<CircleCollider2D>();
                go.AddComponent<EventTumu>();
                Ui<Image>(go, "Image");
            });
            Prefab("21_EventGame/TumuLine", go => { go.AddComponent<Image>(); go.AddComponent<EventTumuLine>(); });
            Prefab("EventGameRankingPrefab", go =>
            {
                var m = Texts(go.AddComponent<EventGameRankingManager>(), "EventGameRanking");
                m.rankingElement = m.rankingPlayerElement = Resources.Load<EventGameRankingElement>("EventGameRankingElement");
                Btn(go, "GameTopButton").onClick.AddListener(m.ChangeSceneToEventGame);
                Btn(go, "RankingItemButton").onClick.AddListener(m.ChangeSceneToEventGameRankingItem);
            });
            Prefab("EventGameRankingElement", go => go.AddComponent<EventGameRankingElement>()._text = TextList(go, "Text", 3));
            Prefab("EventGameRankingItemPrefab", go =>
            {
                var m = go.AddComponent<EventGameRankingItem>();
                m.rankItemElement = Resources.Load<EventGameRankingItemElement>("EventGameRankingItemElement");
                Btn(go, "GameTopButton").onClick.AddListener(m.PushGameTop);
            });
            Prefab("EventGameRankingItemElement", go => go.AddComponent<EventGameRankingItemElement>()._text = TextList(go, "Text", 5));
            Prefab("EventShopPrefab", go =>
            {
                var m = go.AddComponent<EventShopManager>();
                m._banner = Btn(go, "Banner").gameObject;
                m._banner.GetComponent<Button>().onClick.AddListener(m.TapShopBanner);
                Btn(go, "GameVitalButton").onClick.AddListener(m.TapGameVital);
                m.ItemBuyBasePrefab = Resources.Load<GameObject>("BuyItemOtherScene");
            });
            Prefab("EventShopItemPrefab", go =>
            {
                var m = Texts(go.AddComponent<EventShopSetItemManager>(), "EventShopSetItem");
                m._button_spr = Sprites(2);
                m._icon_spr = Sprites(5);
                m._title_spr = Sprites(5);
                Ui<Text>(m.NoItemBase = Ui<Image>(go, "NoItemBase").gameObject, "Text").gameObject.SetActive(true);
                m.NoItemBase.SetActive(false);
                m._scroll_view = Ui<ScrollRect>(go, "ScrollView").gameObject;
                m._event_item = ItemIcon(go);
                m._event_item._manager = m;
                Btn(go, "ShopTopButton").onClick.AddListener(m.ChangeShoPTop);
                m._pop_up = Ui<EventSetItemPopup>(go, "SetItemPopup");
                m._pop_up._image = new[] { Ui<Image>(m._pop_up.gameObject, "Icon"), Ui<Image>(m._pop_up.gameObject, "Title") };
                m._pop_up._text = TextList(m._pop_up.gameObject, "Text", 2);
                m._item_pop_up = Ui<EventBuyItemUI>(go, "BuyItemPopup");
                m._item_pop_up._icon = new[] { Ui<Image>(m._item_pop_up.gameObject, "Icon") };
                m._item_pop_up._title_text = TextList(m._item_pop_up.gameObject, "Title", 8);
                m._item_pop_up._value_text = TextList(m._item_pop_up.gameObject, "Value", 4);
                Ui<RectTransform>(m._item_pop_up.gameObject, "Layout");
                m._result_pop_up = Ui<EventBuyResultPopup>(go, "ResultPopup");
                m._result_pop_up._text = TextList(m._result_pop_up.gameObject, "Text", 2);
            });
            Prefab("EventSpecialFavorPrefab", go =>
            {
                var m = Texts(go.AddComponent<EventSpecialFavorManager>(), "EventSpecialFavor");
                m._button = new Button[3];
                for (int i = 0; i < 3; i++)
                {
                    m._button[i] = Btn(go, "Tab" + i);
                    int tab = i;
                    var favor = m; // captured with tab, so that a copy of the prefab calls its own manager
                    m._button[i].onClick.AddListener(() => favor.ChangeFavorType(tab));
                    Ui<RectTransform>(m._button[i].gameObject, "Active");
                    Ui<RectTransform>(m._button[i].gameObject, "NonActive");
                }
                var pages = new[] { Ui<RectTransform>(go, "EarlyClear").gameObject, Ui<RectTransform>(go, "RouteClear").gameObject, Ui<RectTransform>(go, "RankingFavor").gameObject };
                m._page_object = pages;
                foreach (var box in new[] { "EarlyClear1", "EarlyClear2" }) Path<Text>(pages[0], box + "/ClearMessage/Message");
                Avatar(pages[0], "EarlyClear2/AvatarBase");
                foreach (var box in new[] { "RouteClear1", "RouteClear2", "RouteClear3" }) Path<Text>(pages[1], box + "/ClearMessage/Message");
                Path<Text>(Path<Button>(pages[1], "RouteClear2/BtnTryOn").gameObject, "Text");
                Path<LayoutElement>(pages[1], "RouteClear2/RouteClearList/Content/Item");
                Avatar(pages[1], "RouteClear3/AvatarBase");
                for (int i = 1; i <= 3; i++)
                {
                    Path<Text>(pages[2], "RankingFavor" + i + "/ClearMessage/Message");
                    Path<Text>(Avatar(pages[2], "RankingFavor" + i + "/AvatarBase"), "RankName");
                }
                m.Dots.Add(Ui<Image>(go, "Dot1"));
                m.Dots.Add(Ui<Image>(go, "Dot2"));
                // the clear sheet: a face with its happy- and normal-end marks (sprite 1 cleared, 2 not) per character
                var sheet = Ui<EventClearSheetPopup>(go, "ClearSheet");
                sheet.CloseBtnList = new[] { Btn(sheet.gameObject, "Close") };
                sheet._icon_obj = new EventClearPopupIcon[5];
                for (int i = 0; i < 5; i++)
                {
                    sheet._icon_obj[i] = Ui<EventClearPopupIcon>(sheet.gameObject, "Icon" + (i + 1));
                    sheet._icon_obj[i]._image = new[] { Ui<Image>(sheet._icon_obj[i].gameObject, "Face"), Ui<Image>(sheet._icon_obj[i].gameObject, "HE"), Ui<Image>(sheet._icon_obj[i].gameObject, "NE") };
                }
                sheet._icon_face_spr = Sprites(5, "face_");
                sheet._he_clear_spr = Sprites(2, "he_");
                sheet._ne_clear_spr = Sprites(2, "ne_");
                sheet.gameObject.SetActive(false);
                m.ClearSheet = sheet;
            });
            Prefab("EventEpisodeClearPrefab", go =>
            {
                var m = go.AddComponent<EventEpisodeClearManager>();
                m._ui_button = new[] { Btn(go, "Tap") };
                m._normal_clear_image = Sprites(5);
                m._happy_clear_image = Sprites(5);
                m._effect = new[] { Ui<EventImageFadeAnimation>(go, "EffectOver"), Ui<EventImageFadeAnimation>(go, "EffectUnder") };
                foreach (var e in m._effect) e.gameObject.SetActive(false);
            });
            Prefab("EventSelectClearPrefab", go =>
            {
                var m = Texts(go.AddComponent<EventSelectClearManager>(), "EventSelectClear");
                m.ClearSpriteList = Sprites(5);
                m.MiniCharaSpriteList = Sprites(5);
                // the two endings' boxes with the message texts SetText finds
                var happy = Ui<RectTransform>(go, "HappyEnd").gameObject;
                Path<Text>(happy, "MessageBase/TxtTotalScore");
                Path<Text>(happy, "MessageBase/ToHappyEnd");
                Field(Field(m, "HappyEndBase"), "BaseObject", happy);
                var normal = Ui<RectTransform>(go, "NormalEnd").gameObject;
                Path<Text>(normal, "MessageBase/Text1");
                Path<Text>(normal, "MessageBase/Text2");
                Field(Field(m, "NormalEndBase"), "BaseObject", normal);
            });
        }

        // the event game: the pieces' glass and EventTumuTumuManager, and EventGameManager with the result panels
        static void Game(GameObject go)
        {
            var m = Texts(go.AddComponent<EventGameManager>(), "EventGame");
            m._chibi_head = Sprites(5);
            var t = m.tumuManager = Ui<EventTumuTumuManager>(go, "TumuTumuManager");
            t.mgManager = m;
            t.game = Ui<RectTransform>(t.gameObject, "Game").gameObject;
            t.game_img_glass = Ui<Image>(t.game, "Glass").gameObject;
            t.CreatePos = Ui<RectTransform>(t.game_img_glass, "CreatePos").gameObject;
            t.hexagon = Resources.Load<GameObject>("21_EventGame/hexagon");
            t.images = Sprites(5, "event_tumu_chara");
            t._chara_head = Sprites(5);
            t._tumu_line = Resources.Load<GameObject>("21_EventGame/TumuLine");
            t._line_effect = Resources.Load<GameObject>("10_MiniGame/line_light");
            t.result_1 = m.result_1 = Ui<RectTransform>(go, "Result1").gameObject;
            m._back_mask = Ui<Image>(go, "BackMask").gameObject;
            m._red_panel = Ui<EventGameRedPanelManager>(m.result_1, "RedPanel");
            m._red_panel._text = TextList(m._red_panel.gameObject, "Text", 2);
            m._red_panel._heart_counter = Ui<UIShortNumberManager>(m._red_panel.gameObject, "HeartCount").gameObject;
            m._red_panel._score_counter = Ui<UINumberManager>(m._red_panel.gameObject, "ScoreCount").gameObject;
            m._blue_panel = new EventGameBluePanelManager[4];
            for (int i = 0; i < 4; i++)
            {
                var b = m._blue_panel[i] = Ui<EventGameBluePanelManager>(m.result_1, "BluePanel" + (i + 1));
                b._counter = Ui<UIShortNumberManager>(b.gameObject, "HeartCount").gameObject;
                b._score_counter = Ui<UINumberManager>(b.gameObject, "ScoreCount").gameObject;
            }
            var r = m.result_2 = Ui<EventGameResult_2>(go, "Result2");
            r._chara_text = TextList(r.gameObject, "Comment", 2);
            r._result_text = TextList(r.gameObject, "Value", 5);
            r._result_title_text = TextList(r.gameObject, "Title", 9);
            r._event_chara_spr = Sprites(5);
            r._total_score_counter = Ui<UINumberManager>(r.gameObject, "TotalScore").gameObject;
            r._story_button = Btn(r.gameObject, "StoryButton");
            r._retry_button = Btn(r.gameObject, "RetryButton");
            r._story_button.onClick.AddListener(r.OnTapButtonStory);
            r._retry_button.onClick.AddListener(r.OnTapButtonRetry);
            Btn(r.gameObject, "CloseButton").onClick.AddListener(r.OnTapButtonClose);
            r.vital_manager = Ui<EventGameVitalManager>(r.gameObject, "Vital");
            r.vital_manager._vital_sprite = Sprites(2);
            r.vital_manager._vital_element = new Image[5];
            for (int i = 0; i < 5; i++) r.vital_manager._vital_element[i] = Ui<Image>(r.vital_manager.gameObject, "Glass" + i);
            r.ItemBuyBasePrefab = Resources.Load<GameObject>("BuyItemOtherScene");
            m.result_1.SetActive(false);
            r.gameObject.SetActive(false);
        }

        // the event story's mission (an event game score to reach) and its clear: the panels of their private prefab lists
        static void Mission(GameObject go)
        {
            var m = Texts(go.AddComponent<EventStoryMissionManager>(), "EventStoryMission");
            m.CharaImages = Sprites(5);
            m.CharaBacks = Sprites(5);
            m.MissionImges = Sprites(5);
            var content = Ui<RectTransform>(go, "Content").gameObject;
            var game = Ui<EventGameMission>(content, "GameMission");
            foreach (var t in new[] { "Text", "AllScoreText", "AtScoreText", "AllScoreValue", "AtScoreValue" }) Path<Text>(game.gameObject, "Normal/" + t);
            Path<Image>(Btn(Path<RectTransform>(game.gameObject, "Normal").gameObject, "Button").gameObject, "Gray");
            var special = Ui<StoryBuyButton>(game.gameObject, "Special").gameObject;
            Path<Image>(Path<Text>(Btn(special, "button").gameObject, "GameObject").transform.parent.gameObject, "Gray");
            foreach (var t in new[] { "Text", "Money/Text", "ribbon/Text" }) Path<Text>(special, t);
            Path<Image>(special, "icon");
            Path<Image>(special, "Money/Image");
            var clear = Ui<EventClearAvatarMission>(content, "ClearMission");
            clear.NextButton = Btn(clear.gameObject, "NextButton");
            var list = Field(m, "prefabs");
            Field(list, "GameMission", game);
            Field(list, "clearAvatarMission", clear);
            Field(list, "mask", Ui<Image>(go, "Mask"));
        }

        static void MissionClear(GameObject go)
        {
            var m = go.AddComponent<EventStoryMissionClearManager>();
            m.MiniGameCharaImages = Sprites(5);
            var list = Field(m, "prefabs");
            // the title bars, shown one after the other: filled images that ImageFadeAnimation sweeps; then the tap prompt
            Field(list, "TextAnim", Scenes.Story.TitleBar(go, "Title", "TextAnim", false));
            Field(list, "MissionAnim", Scenes.Story.TitleBar(go, "Mission", "MissionAnim", false));
            var touch = Ui<Image>(go, "TouchAnim").gameObject;
            touch.SetActive(false);
            Field(list, "TouchAnim", touch);
            Field(list, "character_object", Ui<RectTransform>(go, "Character").gameObject);
        }

        /// <summary>A private serialized field: gets it (value null) or sets it.</summary>
        static object Field(object target, string name, object value = null)
        {
            var f = target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (value == null) return f.GetValue(target);
            f.SetValue(target, value);
            return value;
        }

        // the letter event (EventManagerTypeB): its opening's UI and its story list with the purchase popup
        static void RegisterTypeB()
        {
            Prefab("event3_EventOPPrefab/EventOPPrefabUI", go => go.AddComponent<EventOPManagerTypeB>());
            Prefab("EventStoryMainPrefab", go =>
            {
                var m = Texts(go.AddComponent<EventStoryMain>(), "EventStoryMain");
                m._content_rect = Ui<DialRect>(go, "BannerDial");
                m._content_rect.content = Ui<RectTransform>(m._content_rect.gameObject, "Content");
                m._content_rect.movementType = ScrollRect.MovementType.Unrestricted; // the dial snaps the banners itself
                m._under_banner_dial = Ui<DialRect>(go, "UnderBannerDial");
                m._under_banner_dial.content = Ui<RectTransform>(m._under_banner_dial.gameObject, "Content");
                m._banner_object = new EventStoryMainBanner[2];
                for (int i = 0; i < 2; i++)
                {
                    var b = m._banner_object[i] = Ui<EventStoryMainBanner>(m._content_rect.content.gameObject, "Banner" + (i + 1));
                    b._button = new[] { Btn(b.gameObject, "Buy"), Btn(b.gameObject, "Read") };
                    b._button[0].onClick.AddListener(m.TapBanner);
                    b._button[1].onClick.AddListener(m.ReadEpisode);
                }
                m._buy_popup_icon = m._banner_spr = m._icon_spr = m._buy_button_spr = Sprites(2);
                m._arrow_icon = new[] { Ui<Image>(go, "ArrowLeft").gameObject, Ui<Image>(go, "ArrowRight").gameObject };
                m._under_arrow_icon = new[] { Ui<Image>(go, "UnderArrowLeft").gameObject, Ui<Image>(go, "UnderArrowRight").gameObject };
                m._icon_object = new[] { Ui<Image>(go, "Icon1"), Ui<Image>(go, "Icon2") };
                var p = m._buy_popup = Ui<EventStoryBuyPopup>(go, "BuyPopup");
                p._button = new[] { Btn(p.gameObject, "Close"), Btn(p.gameObject, "Decide"), Btn(p.gameObject, "Read") };
                p.CloseBtnList = new[] { p._button[0] };
                p.OKBtnList = new[] { p._button[1], p._button[2] };
                p._text_parent = new[] { Ui<RectTransform>(p.gameObject, "Over").gameObject, Ui<RectTransform>(p.gameObject, "Under").gameObject };
                p._over_text = TextList(p._text_parent[0], "Text", 4);
                p._under_text = TextList(p._text_parent[1], "Text", 2);
                p.gameObject.SetActive(false);
            });
            // the letter event's menu (EventCommon bundle), held inactive as a template
            Prefab("EventMenuPopupPrefab", go =>
            {
                var p = go.AddComponent<EventMenuPopup>();
                p.BtnMypage = Btn(go, "BtnMypage");
                p.BtnLetter = Btn(go, "BtnLetter");
                p.BtnStory = Btn(go, "BtnStory");
                p.BtnClose = Btn(go, "BtnClose");
                p.CloseBtnList = new[] { p.BtnClose };
                p.MenuBGList = Sprites(2);
                p.PopupBG = go.AddComponent<Image>();
                go.SetActive(false);
            });
            // 21_EventBuySpecialItem: one item button (template ItemBase: its icon, PriceBase/Price), the purchase popup
            Prefab("EventBuySpecialItemPrefab", go =>
            {
                var m = Texts(go.AddComponent<EventBuySpecialItemManager>(), "EventBuySpecialItem");
                var items = Field(m, "BuyItemBase");
                Field(items, "BtnMenu", Btn(go, "BtnMenu"));
                Field(items, "BtnBuyItemBase", Ui<RectTransform>(go, "ItemList").gameObject);
                var item = Ui<Button>(go, "ItemBase");
                item.gameObject.AddComponent<Image>();
                Ui<Image>(item.gameObject, "Icon");
                Path<Text>(item.gameObject, "PriceBase/Price");
                item.gameObject.SetActive(false);
                Field(items, "BtnBuyItem", item);
                Field(items, "BtnAboutEvent", Btn(go, "BtnAboutEvent"));
                Field(items, "BtnBuyEpisode", Btn(go, "BtnBuyEpisode"));
                var buy = (EventBuySpecialItemManager.BuyPopupObject)Field(m, "BuyPopupBase");
                buy.PopupObject = Ui<EventPopupUI>(go, "BuyPopup");
                var pop = buy.PopupObject.gameObject;
                buy.ImgItem = Ui<Image>(pop, "ImgItem");
                buy.TxtPrice = Ui<Text>(pop, "TxtPrice");
                buy.TxtValue1 = Ui<Text>(pop, "TxtValue1");
                buy.Value1 = Ui<Text>(pop, "Value1");
                buy.TxtValue2 = Ui<Text>(pop, "TxtValue2");
                buy.Value2 = Ui<Text>(pop, "Value2");
                buy.TxtBottomMessage = Ui<Text>(pop, "TxtBottomMessage");
                buy.BtnBuy = Btn(pop, "BtnBuy");
                buy.BtnClose = Btn(pop, "BtnClose");
                buy.PopupObject.OKBtnList = new[] { buy.BtnBuy };
                buy.PopupObject.CloseBtnList = new[] { buy.BtnClose };
                pop.SetActive(false);
                m.PopUpJumpToBuyEpisode = Ui<EventPopupUI>(go, "JumpToBuyEpisode");
                m.PopUpJumpToBuyEpisode.OKBtnList = new[] { Btn(m.PopUpJumpToBuyEpisode.gameObject, "OK") };
                m.PopUpJumpToBuyEpisode.CloseBtnList = new[] { Btn(m.PopUpJumpToBuyEpisode.gameObject, "Close") };
                m.PopUpCaution = Ui<EventPopupUI>(go, "Caution");
                m.PopUpCaution.CloseBtnList = new[] { Btn(m.PopUpCaution.gameObject, "Close") };
                m.TxtCaoution = Ui<Text>(m.PopUpCaution.gameObject, "TxtCaution");
                m.PopUpJumpToBuyEpisode.gameObject.SetActive(false);
                m.PopUpCaution.gameObject.SetActive(false);
                m.ImgItemBaseList = new System.Collections.Generic.List<Sprite>(Sprites(1, "item_base_"));
                m.ImgItemList = new System.Collections.Generic.List<Sprite>(Sprites(1, "item_"));
                m._max_under_banner_num = 1;
                m._under_banner_dial = Ui<DialRect>(go, "UnderBannerDial");
                m._under_banner_dial.content = Ui<RectTransform>(m._under_banner_dial.gameObject, "Content");
                m._under_arrow_icon = new[] { Ui<Image>(go, "UnderArrowLeft").gameObject, Ui<Image>(go, "UnderArrowRight").gameObject };
            });
        }

        // the event header (UIEventHeader) and the children it finds by name
        static void Header(GameObject go)
        {
            go.AddComponent<UIEventHeader>()._sub_title_spr = Sprites(6);
            Path<RectTransform>(go, "SubTitle");
            Path<Text>(go, "Money/Text");
            Path<Text>(go, "Stone/Text");
            Path<Image>(go, "TopMenuImage/TopMenuButton").gameObject.AddComponent<Button>();
            Path<Image>(go, "IconBase/Mask/Icon");
            Path<Image>(go, "IconBase/IconFrame").gameObject.AddComponent<Button>();
            Path<Text>(Path<Button>(go, "BackButton").gameObject, "Text");
            Path<Text>(go, "EarlyClearTimeLimit");
        }

        // the shop's item template (copied for each item): icon, title, price and contents
        static EventItemIcon ItemIcon(GameObject shop)
        {
            var m = Ui<EventItemIcon>(shop, "EventItemIcon");
            m.gameObject.AddComponent<Image>();
            m.gameObject.AddComponent<Button>().onClick.AddListener(m.TapThisIcon);
            m._image = new[] { Ui<Image>(m.gameObject, "Icon"), Ui<Image>(m.gameObject, "Title") };
            m._text = TextList(m.gameObject, "Text", 2);
            m._info_name_text = TextList(m.gameObject, "Name", 3);
            m._info_money_text = TextList(m.gameObject, "Value", 3);
            return m;
        }

        // an avatar reward box of the favor pages: icon, name, sense and try-on button
        static GameObject Avatar(GameObject page, string path)
        {
            var box = Path<RectTransform>(page, path).gameObject;
            Path<Image>(box, "Icon");
            Path<Text>(box, "Name");
            Path<Text>(box, "SenseBase/SenseNum");
            Path<Text>(box, "Sense");
            Path<Text>(Path<Button>(box, "BtnTryOn").gameObject, "Text");
            return box;
        }

        static void Prefab(string name, Action<GameObject> fill)
        {
            Resources.RegisterPrefab(name, () =>
            {
                var go = new GameObject(name, typeof(RectTransform));
                fill(go);
                return go;
            });
        }

        static T Ui<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        /// <summary>The component at a path of children (made as needed).</summary>
        static T Path<T>(GameObject parent, string path) where T : Component
        {
            var go = parent;
            foreach (var name in path.Split('/'))
            {
                var t = go.transform.Find(name);
                go = t != null ? t.gameObject : Ui<RectTransform>(go, name).gameObject;
            }
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        static Text[] TextList(GameObject parent, string name, int n)
        {
            var all = new Text[n];
            for (int i = 0; i < n; i++) all[i] = Ui<Text>(parent, name + i);
            return all;
        }

        /// <summary>A button with its label.</summary>
        static Button Btn(GameObject parent, string name)
        {
            var b = Ui<Button>(parent, name);
            b.gameObject.AddComponent<Image>();
            Ui<Text>(b.gameObject, "Text");
            return b;
        }

        static System.Collections.Generic.List<Image> Letters(GameObject font)
        {
            var all = new System.Collections.Generic.List<Image>();
            for (int i = 1; i <= 5; i++) all.Add(Ui<Image>(font, "Font" + i));
            return all;
        }

        static Sprite[] Sprites(int n, string name = "sprite_")
        {
            var s = new Sprite[n];
            for (int i = 0; i < n; i++) { s[i] = (Sprite)Engine.NewAsset(typeof(Sprite)); s[i].name = name + (i + 1); }
            return s;
        }

        /// <summary>The scene's text asset (Resources/event/NAME).</summary>
        static T Texts<T>(T manager, string name) where T : EventSceneManagerBase
        {
            manager._text_asset = Resources.Load<TextAsset>("event/" + name);
            return manager;
        }
    }
}
