// What the story scenes' files hold under their roots: the children (names and components) their code looks up by name.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Scenes
{
    public static class Story
    {
        /// <summary>Adds the scene file's children to a story scene's root (UI/Canvas and GameMain exist).</summary>
        public static void Build(string sceneName, GameObject root)
        {
            if (sceneName == "04_Story") StoryScene(root);
            if (sceneName == "04_StoryHarlem" || sceneName == "04_StorySidestory") Ui(root.transform.Find("GameMain").gameObject, "Chara");
            if (sceneName == "04_StoryResult") root.GetComponent<StoryResult>().storyResultPop = Resources.Load<StoryResultPopup>("StoryResultPopup");
            if (sceneName == "04_StoryMissionEvent" || sceneName == "04_StoryMissionClear") MissionPerformance(root);
            if (sceneName == "04_StoryMission") MissionList(root);
            if (sceneName == "04_StoryBuyHarlem") BuyHarlem(root);
            if (sceneName == "04_StoryHarlem") root.GetComponent<SceneStoryHarlem>().CharaBallon = Sprites(2);
            if (sceneName == "04_StorySidestory") root.GetComponent<SceneStorySidestory>().ModeSprite = Sprites(3);
        }

        // the art an array field of the scene file lists (blank placeholders)
        internal static Sprite[] Sprites(int count)
        {
            var sprites = new Sprite[count];
            for (int i = 0; i < count; i++) sprites[i] = (Sprite)Engine.NewAsset(typeof(Sprite));
            return sprites;
        }

        internal static GameObject Ui(GameObject parent, string path, params Type[] components)
        {
            GameObject go = parent;
            foreach (var name in path.Split('/'))
            {
                var t = go.transform.Find(name);
                if (t == null)
                {
                    var child = new GameObject(name, typeof(RectTransform));
                    child.transform.SetParent(go.transform, false);
                    t = child.transform;
                }
                go = t.gameObject;
            }
            foreach (var c in components) if (go.GetComponent(c) == null) go.AddComponent(c);
            return go;
        }

        // a story purchase button (StoryBuyButton): its button, texts and price icon
        internal static GameObject BuyButton(GameObject parent, string path)
        {
            var go = Ui(parent, path);
            Ui(go, "button/GameObject", typeof(Text));
            Ui(go, "button/Gray", typeof(Image));
            Ui(go, "button", typeof(Image), typeof(Button));
            Ui(go, "icon", typeof(Image));
            Ui(go, "Text", typeof(Text));
            Ui(go, "Money/Text", typeof(Text));
            Ui(go, "Money/Image", typeof(Image));
            Ui(go, "ribbon/Text", typeof(Text));
            go.AddComponent<StoryBuyButton>();
            return go;
        }

        // 04_StoryMissionEvent / 04_StoryMissionClear: the mission title bars (filled images that ImageFadeAnimation sweeps),
        // the tap prompt, the mission icons and the background
        static void MissionPerformance(GameObject root)
        {
            var canvas = root.transform.Find("UI/Canvas").gameObject;
            var scene = root.GetComponent<SceneBase>();
            var prefabs = scene.GetType().GetField("prefabs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scene);
            foreach (var bar in new[] { "TextAnim", "MissionAnim" }) Field(prefabs, bar, TitleBar(canvas, bar + "Base", bar, false));
            Field(prefabs, "TextImage", Ui(canvas, "TextAnimBase/TextImage", typeof(Image)).GetComponent<Image>());
            foreach (var icon in new[] { "TouchAnim", "AvatarIcon", "TalkIcon", "GameIcon" })
            {
                Field(prefabs, icon, Ui(canvas, icon));
                Ui(canvas, icon).SetActive(false);
            }
            Field(prefabs, "BackGround", Ui(root.transform.Find("GameMain").gameObject, "BackGround", typeof(SpriteRenderer), typeof(SpriteSizeToCam)).GetComponent<SpriteRenderer>());
            Field(scene, "MiniGameCharaImages", Sprites(5));
        }

        // a mission title bar, in the story's and the event's mission scenes: a filled image that its child's ImageFadeAnimation
        // sweeps; shown, or hidden until the scene's code shows it
        internal static ImageFadeAnimation TitleBar(GameObject parent, string path, string bar, bool shown)
        {
            var fill = Ui(parent, path, typeof(Image)).GetComponent<Image>();
            fill.type = Image.Type.Filled;
            fill.fillMethod = Image.FillMethod.Horizontal;
            fill.gameObject.SetActive(shown);
            return Ui(fill.gameObject, bar, typeof(Image), typeof(ImageFadeAnimation)).GetComponent<ImageFadeAnimation>();
        }

        // 04_StoryMission: where the mission panel goes, and the art of each character
        static void MissionList(GameObject root)
        {
            Ui(root.transform.Find("UI/Canvas").gameObject, "Content");
            var scene = root.GetComponent<StoryMissionScene>();
            scene.CharaImages = Sprites(5);
            scene.CharaBacks = Sprites(5);
            scene.MissionImges = Sprites(5);
        }

        // 04_StoryBuyHarlem: the harem episode's banner, its purchase button, next and read buttons
        static void BuyHarlem(GameObject root)
        {
            var canvas = root.transform.Find("UI/Canvas").gameObject;
            var scene = root.GetComponent<StoryBuyHarlemScene>();
            var objects = scene.GetType().GetField("objects", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scene);
            Field(objects, "Banner", Ui(canvas, "Banner", typeof(Image)).GetComponent<Image>());
            Field(objects, "BuyButton", BuyButton(canvas, "BuyButton").GetComponent<StoryBuyButton>());
            Field(objects, "NextButton", Ui(canvas, "NextButton", typeof(Image), typeof(Button)).GetComponent<Button>());
            Field(objects, "HarlemButton", Ui(canvas, "HarlemButton", typeof(Image), typeof(Button)).GetComponent<Button>());
            Field(objects, "MiniText", Ui(canvas, "MiniText", typeof(Text)).GetComponent<Text>());
        }

        // a reference a scene file holds in a (private) serialized field
        internal static void Field(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        // 04_Story: the text box, backgrounds, system buttons and layers ScenarioManager.Init and the commands find
        static void StoryScene(GameObject root)
        {
            var canvas = root.transform.Find("UI/Canvas").gameObject;
            Ui(canvas, "BG/NowBG", typeof(Image));
            Ui(canvas, "BG/NextBG", typeof(Image));
            Ui(canvas, "obj");
            Ui(canvas, "MessageBpx/Textbox", typeof(Image));
            var text = Ui(canvas, "MessageBpx/Textbox/Text", typeof(Text)).GetComponent<Text>();
            var name = Ui(canvas, "MessageBpx/Textbox/Name", typeof(Text)).GetComponent<Text>();
            Ui(canvas, "Other/auto", typeof(Image), typeof(Button));
            Ui(canvas, "Other/skip", typeof(Image), typeof(Button));
            Ui(canvas, "Select");
            Ui(canvas, "Title");
            Ui(canvas, "Telephone/Hed/Name", typeof(Text));
            Ui(canvas, "Telephone/Hed/Time", typeof(Text));
            Ui(canvas, "Telephone/Button", typeof(Image), typeof(Button));
            Ui(canvas, "Telephone/nextCollider", typeof(Image), typeof(Button));
            Ui(canvas, "Telephone", typeof(TelephoneManager));
            Ui(canvas, "LINE", typeof(DialRect), typeof(StoryMessageManager));
            Ui(canvas, "nextCollider", typeof(Image), typeof(Button));
            Ui(canvas, "option", typeof(Image), typeof(Button));
            Ui(canvas, "iphonemode").SetActive(false);

            var main = root.transform.Find("GameMain").gameObject;
            Ui(main, "BG/Now", typeof(SpriteRenderer), typeof(SpriteSizeToCam));
            Ui(main, "BG/Next", typeof(SpriteRenderer), typeof(SpriteSizeToCam));
            foreach (var layer in new[] { "Chara", "Still", "Boader", "3D", "Collider" }) Ui(main, layer);

            var scenario = Ui(root, "ScenarioManager", typeof(TextController), typeof(CommandController), typeof(ScenarioManager), typeof(HaremManager));
            Field(scenario.GetComponent<TextController>(), "_uiText", text);
            Field(scenario.GetComponent<TextController>(), "_uiName", name);
            var manager = scenario.GetComponent<ScenarioManager>();
            manager.m_textController = scenario.GetComponent<TextController>();
            manager.m_commandController = scenario.GetComponent<CommandController>();
            // the story menu (a PopupContentBase field) and the still canvas, a child of the scene's canvas
            manager.prefab.StoryMenu = Resources.Load<StoryMenu>("ScenarioManager+PrefabList.StoryMenu");
            manager.prefab.stillCanvas = Ui(canvas, "StillCanvas", typeof(StillCanvas)).GetComponent<StillCanvas>();
            // the harem's touch stamps, one for each voice range
            var harem = scenario.GetComponent<HaremManager>();
            harem.harem_stamp_base = Ui(canvas, "harem_stamp_base");
            harem.harem_stamp = new GameObject[10];
            for (int i = 0; i < harem.harem_stamp.Length; i++) harem.harem_stamp[i] = Ui(harem.harem_stamp_base, "stamp" + i, typeof(Image), typeof(haremStampCtrl));
        }
    }
}
