// What the talk and mini-game prefab files hold: the children and references their code finds.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Ui = Player.Scenes.Story;
using K = Player.Scenes.TalkGame;

namespace Player.Prefabs
{
    public static class TalkGame
    {
        /// <summary>Registers the talk and mini-game prefabs; the Player calls it at start.</summary>
        public static void Register()
        {
            // the result card of a story or a talk (StoryResultPopup finds its rows under VerticalLayoutGroup)
            Resources.RegisterPrefab("StoryResultPopup", () =>
            {
                var go = new GameObject("StoryResultPopup", typeof(RectTransform), typeof(StoryResultPopup));
                var v = Ui.Ui(go, "VerticalLayoutGroup", typeof(VerticalLayoutGroup));
                foreach (var n in new[] { "episode_logo", "chap_logo" }) Ui.Ui(v, n);
                foreach (var n in new[] { "chara", "choice" }) Ui.Ui(v, n, typeof(Image));
                foreach (var n in new[] { "lave_game/Txt_HaveStar", "lave_game/HaveStarNum", "fab_game/Txt_HaveStar", "fab_game/HaveStarNum",
                    "ticket/Txt_HaveStar", "ticket/HaveStarNum", "note", "SideStory/text", "SideStory/value" }) Ui.Ui(v, n, typeof(Text));
                Ui.Ui(v, "LoveGage/base/LoveGauge", typeof(Slider));
                return go;
            });
            // the talk tutorial's overlay: its tap area and pointing finger are buttons, the guide characters' mini sprites
            Resources.RegisterPrefab("05_Talk/TalkTutorialManager", () =>
            {
                var go = new GameObject("TalkTutorialManager", typeof(RectTransform), typeof(TalkTutorialManager));
                var t = go.GetComponent<TalkTutorialManager>();
                var o = typeof(TalkTutorialManager).GetNestedType("TalkTutorialObject", BindingFlags.NonPublic);
                var obj = Activator.CreateInstance(o);
                o.GetField("TapArea").SetValue(obj, Ui.Ui(go, "TapArea", typeof(Image), typeof(Button)));
                o.GetField("Yubi").SetValue(obj, Ui.Ui(go, "Yubi", typeof(Image), typeof(Button)));
                Ui.Field(t, "TalkObject", obj);
                t.MiniCharacter = K.Art("mini_chara", 5);
                return go;
            });
            // a character on the talk page: its counters sit in containers the icon shows and hides
            Resources.RegisterPrefab("05_Talk/TalkTopIcon", () =>
            {
                var go = new GameObject("TalkTopIcon", typeof(RectTransform), typeof(TalkTopIcon));
                go.GetComponent<TalkTopIcon>().missionCounter = Ui.Ui(go, "Mission/MissionCount", typeof(UITalkNumberManager)).GetComponent<UITalkNumberManager>();
                return go;
            });
            // the side-story complete sheet: per-character sprites (ids 1-5), digits, the list and its scroll parts
            Resources.RegisterPrefab("05_Talk/CompleteSheet", () =>
            {
                var go = new GameObject("CompleteSheet", typeof(RectTransform), typeof(SideStampManager));
                var s = go.GetComponent<SideStampManager>();
                s._sheet_image = K.Kids<Image>(go, typeof(SideStampManager), "IMAGE");
                s._text = K.Kids<Text>(go, typeof(SideStampManager), "TEXT");
                s._name_sprite = K.Art("name", 5).ToList();
                s._chara_icon_sprite = K.Art("chara_icon", 5).ToList();
                s._icon_sprite = K.Art("icon", 2).ToList();
                s._daia_sprite = K.Art("daia", 2).ToList();
                s._num_sprite = K.Art("num", 10).ToList();
                s._mark_red_sprite = K.Art("mark_red", 3).ToList();
                s._mark_blue_sprite = K.Art("mark_blue", 3).ToList();
                s._mark_gray_sprite = K.Art("mark_gray", 3).ToList();
                s._list = Ui.Ui(go, "ScrollView/List", typeof(GridLayoutGroup));
                s._scroll_view = Ui.Ui(go, "ScrollView", typeof(ScrollRect));
                s._scroll_bar = Ui.Ui(go, "Scrollbar", typeof(Scrollbar));
                s._list_object = Resources.Load<StoryButtonObject>("05_Talk/StoryButtonObject");
                return go;
            });
            Resources.RegisterPrefab("05_Talk/StoryButtonObject", () =>
            {
                var go = new GameObject("StoryButtonObject", typeof(RectTransform), typeof(StoryButtonObject));
                var b = go.GetComponent<StoryButtonObject>();
                b._have_panel = K.Kids<Image>(Ui.Ui(go, "Have"), typeof(StoryButtonObject), "PANEL");
                b._non_have_panel = K.Kids<Image>(Ui.Ui(go, "NonHave"), typeof(StoryButtonObject), "PANEL");
                b._effect = Ui.Ui(go, "Effect", typeof(ParticleSystem));
                return go;
            });

            // a mini-game piece: its sprite on the child "image", a round body the pointer hits
            Resources.RegisterPrefab("10_MiniGame/hexagon", () =>
            {
                var go = new GameObject("hexagon", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Tumu));
                Ui.Ui(go, "image", typeof(SpriteRenderer));
                return go;
            });
            // the burst where a cleared piece was: it stops and removes itself (particle_ctrl)
            Resources.RegisterPrefab("10_MiniGame/TumuDeleteEffect", () =>
            {
                var go = new GameObject("TumuDeleteEffect", typeof(ParticleSystem), typeof(particle_ctrl));
                go.GetComponent<particle_ctrl>().animation_timer = 30;
                return go;
            });
            // the pause menu: a scroll text with the two buttons MiniGamePause finds
            Resources.RegisterPrefab("10_MiniGame/MiniGamePause", () =>
            {
                var go = new GameObject("MiniGamePause", typeof(RectTransform));
                Ui.Ui(go, "Scroll/Content/Text", typeof(Text));
                Ui.Ui(go, "Scroll", typeof(ScrollRect));
                Ui.Ui(go, "Scrollbar", typeof(Scrollbar));
                foreach (var b in new[] { "BackToTop", "BackMiniGame" })
                {
                    Ui.Ui(go, b + "/Text", typeof(Text));
                    Ui.Ui(go, b, typeof(Image), typeof(Button), typeof(UICommonButton));
                }
                go.AddComponent<MiniGamePause>();
                return go;
            });
            Resources.RegisterPrefab("10_MiniGame/TumuLine", () => new GameObject("TumuLine", typeof(RectTransform), typeof(Image), typeof(TumuLine)));
            Resources.RegisterPrefab("10_MiniGame/line_light", () => new GameObject("line_light", typeof(ParticleSystem), typeof(line_light)));
            // ranking rows (name, title rank, rank) and reward rows (from, to, name, value)
            foreach (var row in new[] { "RankingRow", "RankingPlayerRow" })
                Resources.RegisterPrefab("10_MiniGame/" + row, () =>
                {
                    var go = new GameObject(row, typeof(RectTransform), typeof(MiniGameRankingElement));
                    go.GetComponent<MiniGameRankingElement>()._text = K.Kids<Text>(go, typeof(MiniGameRankingElement), "TEXT");
                    return go;
                });
            Resources.RegisterPrefab("10_MiniGame/RankingItemRow", () =>
            {
                var go = new GameObject("RankingItemRow", typeof(RectTransform), typeof(MiniGameRankingItemElement));
                go.GetComponent<MiniGameRankingItemElement>()._text = K.Kids<Text>(go, typeof(MiniGameRankingItemElement), "TEXT");
                return go;
            });
        }
    }
}
