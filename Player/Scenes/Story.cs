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
