// What the first run's prefab files hold (boot objects' prefab lists, title to My Page): the children their code finds by name.
using System;
using Core.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Prefabs
{
    public static class FirstRun
    {
        /// <summary>Registers the first run's prefabs; the prefab a serialized field points at goes under "<type's FullName>.<field>".</summary>
        public static void Register()
        {
            // the connecting overlay: its mask and the place of the loading animation
            Field(typeof(SceneAccessoryManager), "PrefabList.LoadiongConnecting", "LoadiongConnecting", go =>
            {
                go.AddComponent<LoadiongConnecting>();
                Ui(go, "Mask", typeof(Image));
                Ui(go, "loading", typeof(Image));
            });
            // the popup window and its parts (UIManager's prefab lists): title, content root, button row, mask
            Field(typeof(UIManager), "PrefabList.UIMask", "UIMask", go => go.AddComponent<Image>());
            Field(typeof(UIManager), "PrefabList.PopupWindow", "CommonWindow", go =>
            {
                go.AddComponent<Image>();
                Ui(Ui(go, "Title"), "Text", typeof(Text));
                Ui(go, "ContentRoot", typeof(LayoutElement));
                Ui(go, "Button");
                go.AddComponent<UIPopupWindow>();
            });
            Field(typeof(UIManager), "PrefabList.UITextButton", "UITextButton", go =>
            {
                go.AddComponent<Image>();
                go.AddComponent<Button>();
                Ui(go, "Text", typeof(Text), typeof(LayoutElement));
                go.AddComponent<UICommonButton>();
            });
            // the popup contents UIManager's content list holds: message text, scrolling list, text, image, boxed text, button
            Field(typeof(UIManager), "ContentPrefab.ContentScrollText", "ContentScrollText", go =>
            {
                Ui(go, "Scroll/Content/Text", typeof(Text));
                Ui(go, "Scroll", typeof(ScrollRect));
                Ui(go, "Scrollbar", typeof(Scrollbar));
                go.AddComponent<ScrollText>();
            });
            Field(typeof(UIManager), "ContentPrefab.ScroolContent", "ScroolContent", go =>
            {
                Ui(go, "Scroll/Content", typeof(VerticalLayoutGroup));
                Ui(go, "Scroll", typeof(ScrollRect));
                go.AddComponent<ScrollObject>();
            });
            Field(typeof(UIManager), "ContentPrefab.UIText", "UIText", go => go.AddComponent<Text>());
            Field(typeof(UIManager), "ContentPrefab.UIImage", "UIImage", go => { go.AddComponent<Image>(); go.AddComponent<LayoutElement>(); });
            Field(typeof(UIManager), "ContentPrefab.UIBoxText", "UIBoxText", go => { go.AddComponent<Image>(); Ui(go, "Text", typeof(Text)); });
            Field(typeof(UIManager), "ContentPrefab.UIButton", "UIButton", go =>
            {
                go.AddComponent<Image>();
                go.AddComponent<Button>();
                Ui(go, "Text", typeof(Text), typeof(LayoutElement));
                go.AddComponent<UICommonButton>();
            });
            // the popup window's own content parts: an image (the tutorial clear reward), a scrolling list
            Field(typeof(UIPopupWindow), "UIPopupParts.UIPopImage", "UIPopImage", go => { go.AddComponent<Image>(); go.AddComponent<LayoutElement>(); go.AddComponent<UIPopupImage>(); });
            Field(typeof(UIPopupWindow), "UIPopupParts.UIScrollObject", "UIScrollObject", go =>
            {
                Ui(go, "Scroll/Content", typeof(VerticalLayoutGroup));
                Ui(go, "Scroll", typeof(ScrollRect));
                go.AddComponent<ScrollObject>();
            });
            // the login bonus board: four chains of seven days (each day's icon and "got" mark), the day, the message, the OK button
            Resources.RegisterPrefab("UIParts/UILoginBonus", () =>
            {
                var go = new GameObject("UILoginBonus", typeof(RectTransform));
                var b = go.AddComponent<UILoginBonus>();
                var chains = new GameObject[4];
                for (int c = 0; c < 4; c++)
                {
                    chains[c] = Ui(go, "Chain" + (c + 1));
                    for (int d = 0; d < 7; d++)
                    {
                        Ui(chains[c], "Day" + d + "/GetItem/Get", typeof(Image));
                        Ui(chains[c], "Day" + d + "/GetItem/Icon", typeof(Image));
                    }
                }
                b.Chain1 = chains[0]; b.Chain2 = chains[1]; b.Chain3 = chains[2]; b.Chain4 = chains[3];
                b.Day = Ui(go, "Day", typeof(Text));
                b.Message = Ui(go, "Message", typeof(Text)).GetComponent<Text>();
                b.BtnOk = Ui(go, "BtnOk", typeof(Image), typeof(Button));
                b.LoginTitleSpr = new Sprite[4]; // by grade (0 to 3)
                for (int i = 0; i < 4; i++) b.LoginTitleSpr[i] = (Sprite)Engine.NewAsset(typeof(Sprite));
                return go;
            });
            // the name entry of the character choice: two name fields (with their shown text), the random-name button, the birthday dial
            Field(typeof(characterSelector), "firstSetPlayerName", "FirstPlayerName", go =>
            {
                var p = go.AddComponent<FirstPlayerName>();
                p.LastNameInput = Ui(go, "LastNameInput", typeof(InputField)).GetComponent<InputField>();
                p.FirstNameInput = Ui(go, "FirstNameInput", typeof(InputField)).GetComponent<InputField>();
                foreach (var f in new[] { p.LastNameInput, p.FirstNameInput }) Ui(f.gameObject, "Text", typeof(Text));
                // the same birthday dial as the player info popup's
                var dial = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Menu/SetPlayerName").GetComponent<SetPlayerName>().Dial.gameObject);
                dial.name = "Dial";
                dial.transform.SetParent(go.transform, false);
                p.Dial = dial.GetComponent<DialMonthDay>();
            });
            // the frame around the chosen item in the first outfit's lists
            Field(typeof(PrologFittingManager), "SelectFlamePrefab", "SelectFlame", go => { });
        }

        // the prefab (its file's name) that a serialized field (of a nested class: "Nested.field") points at; build adds scripts and children
        static void Field(Type owner, string field, string prefab, Action<GameObject> build)
        {
            Resources.RegisterPrefab(owner.FullName + (field.Contains(".") ? "+" : ".") + field, () =>
            {
                var go = new GameObject(prefab, typeof(RectTransform));
                build(go);
                return go;
            });
        }

        /// <summary>The UI object at path under parent (made where missing), with the components it lacks.</summary>
        internal static GameObject Ui(GameObject parent, string path, params Type[] components)
        {
            var go = parent;
            foreach (var name in path.Split('/'))
            {
                var t = go.transform.Find(name);
                if (t == null) { t = new GameObject(name, typeof(RectTransform)).transform; t.SetParent(go.transform, false); }
                go = t.gameObject;
            }
            foreach (var c in components) if (go.GetComponent(c) == null) go.AddComponent(c);
            return go;
        }
    }
}
