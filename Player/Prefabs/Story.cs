// What the story's prefab files (and the characters in its asset bundles) hold: the children their code finds by name.
using System;
using UnityEngine;
using UnityEngine.UI;
using S = Player.Scenes.Story;

namespace Player.Prefabs
{
    public static class Story
    {
        /// <summary>Registers the story prefabs; the prefab a serialized field points at goes under "<type's FullName>.<field>".</summary>
        public static void Register()
        {
            // a choice button and the mask behind the choices (SelectItem)
            Prefab("Prefab/04_Scenario/Button", "Button", go => { go.AddComponent<Image>(); go.AddComponent<Button>(); S.Ui(go, "Text", typeof(Text)); });
            Prefab("Prefab/CommonUI/Mask", "Mask", go => go.AddComponent<Image>());
            // the header the story hides and the choice's heart effect fills (UIPartsManager)
            Prefab("UIParts/UIHeader", "UIHeader", go =>
            {
                foreach (var t in new[] { "SubTitle/Text", "Money/Bar/Text", "Stone/Bar/Text", "BackButton/Text" }) S.Ui(go, t, typeof(Text));
                S.Ui(go, "BackButton", typeof(Image), typeof(Button));
                S.Ui(go, "TopMenu", typeof(Image), typeof(Button));
                S.Ui(go, "LoveGauge/base/LoveGauge", typeof(Slider));
                S.Ui(go, "IconBase/Mask/Icon", typeof(Image));
                S.Ui(go, "IconBase/IconFrame", typeof(Image), typeof(Button));
                S.Ui(go, "Grade", typeof(Image));
                go.AddComponent<UIHeader>();
            });
            // the prefabs ScenarioManager's PrefabList names
            Prefab("ScenarioManager+PrefabList.SelectChack", "SelectChack", go =>
            {
                S.Ui(go, "select_base/Text", typeof(Text));
                S.Ui(go, "select_cancel", typeof(Image), typeof(Button));
                S.Ui(go, "select_ok", typeof(Image), typeof(Button));
                S.Ui(go, "EndPos");
                for (int i = 0; i < 5; i++) S.Ui(go, "AtPos" + i);
            });
            Prefab("ScenarioManager+PrefabList.StoryMenu", "StoryMenu", go =>
            {
                foreach (var b in new[] { "Option", "Log", "MyPage" }) S.Ui(go, b + "/Text", typeof(Text));
                foreach (var b in new[] { "Option", "Log", "MyPage" }) S.Ui(go, b, typeof(Image), typeof(Button));
                go.AddComponent<StoryMenu>();
            });
            Prefab("ScenarioManager+PrefabList.TextMesh3D", "TextMesh3D", go => go.AddComponent<TextMesh>());
            // the story menu's log window and its lines
            Prefab("StoryMenu.UIScrool", "UIScrool", go => { S.Ui(go, "Scroll/Content"); S.Ui(go, "Scroll", typeof(ScrollRect)); go.AddComponent<ScrollObject>(); });
            // a message of the LINE-like chat (StoryMessageManager)
            Prefab("StoryMessageManager.PrefabStoryMessage", "StoryMessage", go =>
            {
                S.Ui(go, "Face/Mask/Image", typeof(Image));
                S.Ui(go, "Name", typeof(Text));
                S.Ui(go, "Message", typeof(Text));
                go.AddComponent<StoryMessage>();
            });
            // a character in its asset bundle: body and face sprites, the faces it can change to
            foreach (var chara in new[] { "chara_1", "chara_2" })
                Prefab(chara, chara, go =>
                {
                    go.AddComponent<SpriteRenderer>();
                    S.Ui(go, "face", typeof(SpriteRenderer));
                    var faces = new Sprite[3];
                    for (int i = 0; i < faces.Length; i++) { faces[i] = (Sprite)Engine.NewAsset(typeof(Sprite)); faces[i].name = "face_" + i; }
                    go.AddComponent<SpriteContainer>().Sprites = faces;
                });
        }

        static void Prefab(string path, string name, Action<GameObject> build)
        {
            Resources.RegisterPrefab(path, () =>
            {
                var go = new GameObject(name, typeof(RectTransform));
                build(go);
                return go;
            });
        }
    }
}
