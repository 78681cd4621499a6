// What the prefab files of the menu jobs hold (option window, invite, migration and serial codes, player info, album tab and still, item popups, button shine): the children their code finds by name.
using UnityEngine;
using UnityEngine.UI;
using S = Player.Scenes.Menu;

namespace Player.Prefabs
{
    public static class Menu
    {
        /// <summary>Registers the menu prefabs; the Player calls it at start.</summary>
        public static void Register()
        {
            Resources.RegisterPrefab("Menu/GrobalOptionWindow", OptionWindow);
            Resources.RegisterPrefab("Menu/ConvertCordView", () =>
            {
                var go = S.Ui(null, "ConvertCordView", typeof(ConvertCordView));
                S.Label(go, "NameBase/Title", "ユーザーID");
                S.Label(go, "CodeBase/Title", "引き継ぎコード");
                S.Ui<Text>(go, "NameBase/Text");
                S.Ui<Text>(go, "CodeBase/Text");
                return go;
            });
            Resources.RegisterPrefab("Menu/ConvertCordSet", () =>
            {
                var go = S.Ui(null, "ConvertCordSet", typeof(ConvertCordSet));
                S.Field(go, "InputUserID");
                S.Field(go, "InputConvertCord");
                return go;
            });
            Resources.RegisterPrefab("Menu/DataConvert", () =>
            {
                var go = S.Ui(null, "DataConvert", typeof(DataConvert));
                foreach (var t in new[] { "Txt_Message1", "Txt_Name", "CharaName", "Txt_Have", "HaveMoneyNum", "Txt_Money", "Txt_Message2", "Txt_Message4" }) S.Ui<Text>(go, t);
                return go;
            });
            Resources.RegisterPrefab("Menu/SerialInput", () =>
            {
                var go = S.Ui(null, "SerialInput", typeof(SerialInput));
                S.Ui<Text>(go, "Txt_Message");
                S.Ui<Text>(S.Field(go, "SerialCordBase").gameObject, "Placeholder");
                return go;
            });
            Resources.RegisterPrefab("Menu/InputInviteCode", () =>
            {
                var go = S.Ui(null, "InputInviteCode", typeof(InputInviteCodeUI));
                S.Field(go, "InputField");
                return go;
            });
            Resources.RegisterPrefab("Menu/Invite", () =>
            {
                var go = S.Ui(null, "Invite", typeof(UIInvite));
                var ui = go.GetComponent<UIInvite>();
                ui.MyCode = S.Ui<Text>(go, "MyCode");
                ui.CodeCopy = S.Btn(go, "CodeCopy", "コピー");
                ui.InputCode = S.Btn(go, "InputCode", "招待コードを入力");
                ui.BtnLine = S.Btn(go, "BtnLine", "LINE");
                ui.BtnTwitter = S.Btn(go, "BtnTwitter", "Twitter");
                ui.BtnFB = S.Btn(go, "BtnFB", "Facebook");
                ui.BtnRevue = S.Btn(go, "BtnRevue", "レビュー");
                ui.BtnMail = S.Btn(go, "BtnMail", "メール");
                ui.BtnMail.gameObject.AddComponent<LayoutElement>();
                ui.InputCodePrefab = Resources.Load<GameObject>("Menu/InputInviteCode").GetComponent<InputInviteCodeUI>();
                return go;
            });
            Resources.RegisterPrefab("Menu/SetPlayerName", PlayerInfo);
            Resources.RegisterPrefab("Menu/DialText", () => { var go = S.Ui(null, "DialText"); S.Ui<Text>(go, "Text"); return go; });

            // the shine laid over a button (FlashButton.Create): its image and the gloss that sweeps across it
            foreach (var kind in new[] { "FlashButton", "FlashButtonKira", "FlashButtonGloss" })
                Resources.RegisterPrefab("Prefab/CommonUI/" + kind, () => { var go = S.Ui(null, kind, typeof(Image), typeof(FlashButton)); S.Ui<Image>(go, "gloss"); return go; });

            // the album's character tab and its full-screen still (AlbumStillManager) with the buttons over it
            Resources.RegisterPrefab("Menu/AlbumTab", () =>
            {
                var go = S.Ui(null, "Tab", typeof(Image), typeof(Button), typeof(album_btn_tab));
                S.Ui<Text>(go, "Text");
                S.Ui<Image>(go, "Face");
                go.GetComponent<Button>().onClick.AddListener(go.GetComponent<album_btn_tab>().OnClick);
                // AlbumManager is set by the tab list (None in the file): an idle stand-in keeps the placeholder engine from adding a live one
                var none = S.Ui(go, "None");
                none.SetActive(false);
                go.GetComponent<album_btn_tab>().AlbumManager = none.AddComponent<AlbumMainManager>();
                return go;
            });
            Resources.RegisterPrefab("Menu/AlbumFullScreen", () =>
            {
                var full = S.Ui<AlbumStillManager>(null, "FullScreen");
                S.Ui<StillCanvas>(full.gameObject, "StillLayer").gameObject.SetActive(false);
                S.Ui(full.gameObject, "StillBase");
                S.Ui<Text>(full.gameObject, "Header/Title");
                S.Btn(full.gameObject, "Btn_FullScreen", null, full.ClickFullScreen);
                S.Btn(full.gameObject, "Footer/Btn_Close", "閉じる", full.ClickClose);
                S.Btn(full.gameObject, "Footer/Btn_SetMyPage", "マイページに設定する。", full.ClickSetMyPage);
                return full.gameObject;
            });

            // the item scene's list row and use popups
            Resources.RegisterPrefab("Menu/ItemList", () =>
            {
                var go = S.Ui(null, "ItemList");
                foreach (var t in new[] { "Txt_ItemName", "HaveNumBase/HaveNum", "Txt_Content", "Txt_Have" }) S.Ui<Text>(go, t);
                S.Ui<Image>(go, "ItemIcon");
                var use = S.Ui<item_btn_select>(go, "Btn_Use", typeof(Image), typeof(Button));
                S.Ui<Text>(use.gameObject, "Text");
                use.GetComponent<Button>().onClick.AddListener(use.OnclickButton);
                use.SelectItemUIPrefab = UseItem("Menu/UseItemBase", "UseItemBase");
                use.UseItemUIPrefab = UseItem("Menu/UseItemResult", "UseItemResult");
                use.FriendlyItemPrefab = UseItem("Menu/FriendlyItem", "FriendlyItem");
                return go;
            });
            Resources.RegisterPrefab("Menu/UseItemDetail", () =>
            {
                var go = S.Ui(null, "UseItemDetail", typeof(UseItemDetailObject), typeof(LayoutElement));
                var d = go.GetComponent<UseItemDetailObject>();
                d._title = S.Ui<Text>(go, "Title");
                d._num = S.Ui<Text>(go, "Num");
                d._border = S.Ui<Image>(go, "Border");
                return go;
            });
        }

        static UseItemUI UseItem(string path, string name)
        {
            Resources.RegisterPrefab(path, () =>
            {
                var go = S.Ui(null, name, typeof(UseItemUI));
                var ui = go.GetComponent<UseItemUI>();
                if (name == "UseItemBase")
                {
                    // each direct child has a LayoutElement: the popup's height adds up their minHeight
                    foreach (var t in new[] { "IconBase/Txt_ItemName", "IconBase/Txt_Message1", "CharaBase/Txt_Message1", "Txt_Message2" }) S.Ui<Text>(go, t);
                    S.Ui<Image>(go, "IconBase/ItemIcon");
                    S.Ui<Image>(go, "CharaBase/CharaIcon");
                    ui._list = S.Ui(go, "List");
                    ui._dial = Dial(go, "Dial/Dial", "1");
                    foreach (Transform child in go.transform) child.gameObject.AddComponent<LayoutElement>();
                    ui._list_object = Resources.Load<GameObject>("Menu/UseItemDetail").GetComponent<UseItemDetailObject>();
                }
                else if (name == "UseItemResult")
                {
                    foreach (var t in new[] { "HaveBase/Txt_Have", "HaveBase/HaveNumBef", "HaveBase/HaveNumAff", "Txt_Message", "StatusBase/Txt_Status", "StatusBase/StatusNumBef", "StatusBase/StatusNumAff", "Txt_Message2" })
                        S.Ui<Text>(go, t);
                }
                else
                {
                    S.Ui<Text>(go, "Text");
                    var status = S.Ui(go, "StatusBase/Status");
                    foreach (var t in new[] { "FriendlyPoint", "Name" }) S.Ui<Text>(status, t);
                    foreach (var t in new[] { "Icon/Mission", "Icon/AttentionMark", "Icon/Face" }) S.Ui<Image>(status, t);
                    var use = S.Ui<item_btn_select>(status, "Btn_Use", typeof(Image), typeof(Button));
                    use.GetComponent<Button>().onClick.AddListener(use.OnClickFriendly);
                }
                return go;
            });
            return Resources.Load<GameObject>(path).GetComponent<UseItemUI>();
        }

        /// <summary>A dial (DialRect over its Content, which it moves entry by entry itself) whose first entry shows first.</summary>
        internal static DialRect Dial(GameObject parent, string path, string first)
        {
            var dial = S.Ui<DialRect>(parent, path);
            dial.movementType = ScrollRect.MovementType.Unrestricted;
            dial.content = S.Ui<RectTransform>(dial.gameObject, "Content");
            if (first != null) S.Label(dial.content.gameObject, "Txt_Dial", first);
            return dial;
        }

        // the option popup's content (AppManager.menu_btn_option): three volume sliders and four switches
        static GameObject OptionWindow()
        {
            var go = S.Ui(null, "GrobalOptionWindow", typeof(GrobalOptionWindow));
            foreach (var v in new[] { "BGM", "SE", "VOICE" })
            {
                S.Label(go, v + "/Title", v);
                S.Ui<Text>(go, v + "/ValueText");
                S.Ui<Slider>(go, v + "/Slider");
            }
            foreach (var s in new[] { "Vibration", "MyPage", "Still", "Push" })
            {
                S.Ui<Text>(go, s + "/Text");
                S.Ui<Text>(S.Btn(go, s + "/Switch", null).gameObject, "Text");
            }
            return go;
        }

        // the player info popup's content (AppManager.menu_btn_info): name fields and the month/day dials of the birthday
        static GameObject PlayerInfo()
        {
            var go = S.Ui(null, "SetPlayerName", typeof(SetPlayerName));
            var p = go.GetComponent<SetPlayerName>();
            S.Field(go, "PlayerNameBase/LastNameBase");
            S.Field(go, "PlayerNameBase/FirstNameBase");
            S.Btn(go, "PlayerNameBase/Btn_RandamName", null);
            p.SetUserBirthday = S.Ui(go, "SetUserBirthday");
            p.AlreadyUserBirthday = S.Ui(go, "AlreadyUserBirthday");
            S.Ui<Text>(p.AlreadyUserBirthday, "Text");
            p.BtnCheckBirthDayAgree = S.Btn(p.SetUserBirthday, "BtnCheckBirthDayAgree", null);
            S.Ui(p.BtnCheckBirthDayAgree.gameObject, "Check");
            var dial = p.Dial = S.Ui<DialMonthDay>(p.SetUserBirthday, "Dial");
            S.Ui<Text>(dial.gameObject, "Text");
            foreach (var d in new[] { "Dial_Month", "Dial_Day" })
            {
                S.Ui<Text>(dial.gameObject, d + "/Text");
                var rect = Dial(dial.gameObject, d + "/Dial", null);
                // the arrows move the dial one entry back (Add) or on (Dec), as the file wires them
                S.Btn(dial.gameObject, d + "/Add", "▲").onClick.AddListener(() => rect.DecVerticalId());
                S.Btn(dial.gameObject, d + "/Dec", "▼").onClick.AddListener(() => rect.AddVerticalId());
            }
            var texts = typeof(DialMonthDay).GetField("Prefabs", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(dial);
            foreach (var f in new[] { "DialDayText", "DialMonthText" }) texts.GetType().GetField(f).SetValue(texts, Resources.Load<GameObject>("Menu/DialText"));
            return go;
        }
    }
}
