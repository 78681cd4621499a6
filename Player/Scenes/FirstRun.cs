// What the first run's scene files hold (title to My Page) under their roots: the children their code uses, names and components.
using System;
using UnityEngine;
using UnityEngine.UI;
using Ui = Player.Prefabs.FirstRun;

namespace Player.Scenes
{
    public static class FirstRun
    {
        /// <summary>Adds the scene file's children to a first-run scene's root (UI/Canvas and GameMain exist).</summary>
        public static void Build(string sceneName, GameObject root)
        {
            var canvas = root.transform.Find("UI/Canvas").gameObject;
            var scene = root.GetComponent<SceneBase>();
            // the title's "touch" image that fades in and out
            if (scene is TitleScene) ((TitleScene)scene).touchAnim = Ui.Ui(canvas, "touchAnim", typeof(Image), typeof(TouchAnimation)).GetComponent<TouchAnimation>();
            if (sceneName == "18_PrologFitting") PrologFitting(canvas);
            if (scene is SelectCharaScene) ((SelectCharaScene)scene).charaSelect = SelectChara(canvas);
            if (scene is SwitchCharaScene) ((SwitchCharaScene)scene).charaSelect = SelectChara(canvas);
            if (scene is MyPageScene) MyPage(root.transform.Find("GameMain").gameObject, canvas);
        }

        // My Page: the pages (normal and after an ending) with their backgrounds and layers, and the menu icon chains
        static void MyPage(GameObject main, GameObject canvas)
        {
            foreach (var page in new[] { "NormalPage", "EndPage" })
            {
                Ui.Ui(main, page + "/BGLayer");
                Ui.Ui(main, page + "/BackGround/Nomal", typeof(SpriteRenderer), typeof(SpriteSizeToCam));
                Ui.Ui(canvas, page + "/MaskLayer", typeof(Image));
            }
            Ui.Ui(main, "NormalPage/BackGround/Avatar", typeof(SpriteRenderer));
            Ui.Ui(canvas, "EndPage/End", typeof(Image));
            Ui.Ui(canvas, "Left");
            Ui.Ui(canvas, "Right");
            foreach (var chain in new[] { "NormalPage/Left/LeftMyPageIconChain", "NormalPage/Right/RightMyPageIconChain", "EndPage/EndMyPageIconChain" })
            {
                var c = Ui.Ui(canvas, chain);
                Ui.Ui(c, "DailyMissionIcon", typeof(Image), typeof(Button)).AddComponent<mypage_btn_daily>().DailyMissionCount = Ui.Ui(c, "DailyMissionIcon/Badge/Count", typeof(Text)).GetComponent<Text>();
                var present = Ui.Ui(c, "Present", typeof(Image), typeof(Button), typeof(mypage_btn_present)).AddComponent<PresentBoxCount>();
                present.precentCount = Ui.Ui(c, "Present/Badge", typeof(Image));
                present.text = Ui.Ui(c, "Present/Badge/Count", typeof(Text)).GetComponent<Text>();
                present.enabled = false;
                var info = Ui.Ui(c, "Info", typeof(Image), typeof(Button)).AddComponent<mypage_btn_info>();
                info.CharaNames = new GameObject[5];
                for (int i = 0; i < 5; i++) info.CharaNames[i] = Ui.Ui(info.gameObject, "CharaName" + (i + 1), typeof(Image));
                foreach (var b in new[] { typeof(mypage_btn_Avatar), typeof(mypage_btn_album), typeof(mypage_btn_fortune), typeof(mypage_btn_gacha), typeof(mypage_btn_item), typeof(mypage_btn_room), typeof(mypage_btn_shop) })
                    Ui.Ui(c, b.Name.Substring("mypage_btn_".Length), typeof(Image), typeof(Button), b);
            }
        }

        static Sprite[] Sprites(int n) { var a = new Sprite[n]; for (int i = 0; i < n; i++) a[i] = (Sprite)Engine.NewAsset(typeof(Sprite)); return a; }

        // the character choice (first run and switching): five character buttons, the chosen one's details (its "CharaButton" commits), the terms toggle
        static characterSelector SelectChara(GameObject canvas)
        {
            var s = Ui.Ui(canvas, "charaSelect").AddComponent<characterSelector>();
            s.stillDatas = new[] { 3, 2, 0, 1, 4 }; // button -> character_select entry (characters 4, 3, 1, 2, 5)
            s.uistillImages = Sprites(5);
            s.serviceToggle = Ui.Ui(Ui.Ui(canvas, "ServiceAgree"), "serviceToggle", typeof(Toggle)).GetComponent<Toggle>();
            var view = Ui.Ui(canvas, "ChangeViev").AddComponent<changeViev>();
            view.charaSelector = s;
            view.Panel = Ui.Ui(canvas, "Panel", typeof(Image));
            view.charaList.AddRange(Sprites(5)); view.textList.AddRange(Sprites(5)); view.charaNames.AddRange(Sprites(5)); view.panelImage.AddRange(Sprites(5));
            view.charaState = Ui.Ui(canvas, "CharaState", typeof(MeshFilter), typeof(MeshRenderer)).AddComponent<CharaState>();
            var graph = Ui.Ui(view.charaState.gameObject, "Graph1", typeof(MeshFilter), typeof(MeshRenderer));
            foreach (var r in new[] { view.charaState.gameObject, graph }) r.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Sprites/Default"));
            var detail = Ui.Ui(canvas, "DetailScreen");
            view.detailScreen = detail.AddComponent<DetailScreen>();
            var commit = Ui.Ui(detail, "CharaButton", typeof(Image), typeof(Button));
            commit.GetComponent<Button>().onClick.AddListener(s.Commit);
            Ui.Ui(commit, "Text", typeof(Text));
            Ui.Ui(commit, "Gray", typeof(Image));
            Ui.Ui(Ui.Ui(detail, "CharaChengeButton", typeof(Image), typeof(Button)), "Text", typeof(Text));
            Ui.Ui(detail, "Service");
            var panel = Ui.Ui(detail, "Panel");
            foreach (var v in new[] { "VoiceButton1", "VoiceButton2", "CharaInfo" }) Ui.Ui(Ui.Ui(panel, v, typeof(Image), typeof(Button)), "Text", typeof(Text));
            var texts = Ui.Ui(panel, "text");
            foreach (var t in new[] { "Age", "Height", "DateOfBirth", "BloodGroup", "Employment" })
            {
                var row = Ui.Ui(texts, t);
                Ui.Ui(row, "title", typeof(Text));
                Ui.Ui(row, "text", typeof(Text));
            }
            Ui.Ui(detail, "CharaText", typeof(Image));
            Ui.Ui(detail, "name", typeof(Image));
            detail.SetActive(false);
            s.charaImgs = new GameObject[5];
            s.rects = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                s.charaImgs[i] = Ui.Ui(canvas, "CharaImg" + (i + 1));
                s.rects[i] = Ui.Ui(canvas, "Chara" + (i + 1), typeof(Image), typeof(Button), typeof(LayoutElement));
                var b = s.rects[i].AddComponent<characterButton>();
                b.ChangeViev = view; b.characterSelector = s; b.index = i;
            }
            return s;
        }

        // the first outfit: four lists of three item buttons (the list being chosen from under SelectBase), the avatar, the buttons
        static void PrologFitting(GameObject canvas)
        {
            var m = Ui.Ui(canvas, "PrologFitting").AddComponent<PrologFittingManager>();
            m.SelectBase = Ui.Ui(canvas, "SelectBase");
            Ui.Ui(m.SelectBase, "Mask", typeof(Image));
            m.ItemBase = Ui.Ui(canvas, "ItemBase");
            var lists = new GameObject[4];
            string[] names = { "ListMake", "ListHair", "ListTops", "ListBottoms" };
            for (int i = 0; i < 4; i++)
            {
                lists[i] = Ui.Ui(i == 0 ? m.SelectBase : m.ItemBase, names[i]);
                for (int b = 0; b < 3; b++) Ui.Ui(lists[i], "Item" + b, typeof(Image), typeof(Button));
            }
            m.ListMake = lists[0]; m.ListHair = lists[1]; m.ListTops = lists[2]; m.ListBottoms = lists[3];
            m.AvatarBase = Ui.Ui(canvas, "AvatarBase");
            m.BtnShuffle = Ui.Ui(canvas, "BtnShuffle", typeof(Image), typeof(Button));
            m.BtnOk = Ui.Ui(canvas, "BtnOk", typeof(Image), typeof(Button));
            Ui.Ui(m.BtnOk, "Mask", typeof(Image));
            m.BtnTurn = Ui.Ui(canvas, "BtnTurn", typeof(Image), typeof(Button));
            m.Message = Ui.Ui(canvas, "Message", typeof(Text)).GetComponent<Text>();
        }
    }
}
