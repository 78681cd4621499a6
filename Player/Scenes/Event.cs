// What the event scene files hold beside the scene's script: the children of the scene root that the event scripts look up by name.
using UnityEngine;
using UnityEngine.UI;

namespace Player.Scenes
{
    public static class Event
    {
        /// <summary>Adds the children a scene file holds to the scene root (root/UI/Canvas is the scene's UI canvas).</summary>
        public static void Build(string scene, GameObject root)
        {
            if (scene == "21_EventCharacterSelect")
            {
                var panel = Child(root.transform.Find("UI/Canvas"), "MesPanel", typeof(Image));
                panel.SetActive(false);
                Child(panel.transform, "Text", typeof(Text));
            }
            if (scene == "02_MyPage") Banner(root.transform.Find("UI/Canvas"));
            if (scene == "21_EventStoryMissionClear") Child(root.transform.Find("GameMain"), "BG", typeof(SpriteRenderer), typeof(SpriteSizeToCam));
            if (scene == "21_EventStoryMissionEvent") MissionEvent(root.transform.Find("UI/Canvas"), root.GetComponent<EventStoryMissionEventScene>());
        }

        // 21_EventStoryMissionEvent: the mission's title bars (filled images that ImageFadeAnimation sweeps) and the tap
        // prompt over the whole screen, a button wired to the scene's Next
        static void MissionEvent(Transform canvas, EventStoryMissionEventScene scene)
        {
            foreach (var bar in new[] { "TextAnim", "MissionAnim" }) Story.TitleBar(canvas.gameObject, bar + "Base", bar, true);
            Child(canvas, "TouchAnim", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(scene.Next);
        }

        // My Page's banner list (MyPageBannerManager): where the banners go, the banner template, the open button
        static void Banner(Transform canvas)
        {
            var m = Child(canvas, "Banner", typeof(MyPageBannerManager)).GetComponent<MyPageBannerManager>();
            m._scene = MyPageBannerManager.BANNER_SCENE.MY_PAGE;
            m._banner_object = Child(m.transform, "BannerList");
            m._move_obj_rect = m._banner_object.GetComponent<RectTransform>();
            m._item = Child(m.transform, "BannerItem", typeof(Image), typeof(Button), typeof(MypageBannerIcon)).GetComponent<MypageBannerIcon>();
            m._item._icon = m._item.GetComponent<Image>();
            m._button_img = Child(m.transform, "OpenButton", typeof(Image), typeof(Button)).GetComponent<Image>();
            m._button_img.GetComponent<Button>().onClick.AddListener(m.TapOpenButton);
        }

        static GameObject Child(Transform parent, string name, params System.Type[] components)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            foreach (var t in components) go.AddComponent(t);
            return go;
        }
    }
}
