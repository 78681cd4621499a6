// What the gacha scenes' files hold under their roots: the managers, the children their code finds, the references and arrays set in the editor.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Scenes
{
    public static class Gacha
    {
        /// <summary>Adds the scene file's children to a gacha scene's root (UI/Canvas and GameMain exist).</summary>
        public static void Build(string sceneName, GameObject root)
        {
            if (sceneName == "09_Gacha_Top") Top(root);
            else if (sceneName == "09_Gacha") Draw(root);
            else if (sceneName == "09_Gacha_Effect") Effect(root);
        }

        // the object at path under parent (made where missing), holding the components
        internal static GameObject Ui(GameObject parent, string path, params Type[] components)
        {
            foreach (var name in path.Split('/'))
            {
                var t = parent.transform.Find(name);
                if (t == null) { t = new GameObject(name, typeof(RectTransform)).transform; t.SetParent(parent.transform, false); }
                parent = t.gameObject;
            }
            foreach (var c in components) if (parent.GetComponent(c) == null) parent.AddComponent(c);
            return parent;
        }

        internal static T Add<T>(GameObject parent, string path, params Type[] components) where T : Component
        {
            var go = Ui(parent, path, components);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        // a reference the file holds in a (private) serialized field
        internal static void Field(object target, string name, object value)
        {
            target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
        }

        internal static T[] Many<T>(GameObject parent, string path, int count) where T : Component
        {
            var all = new T[count];
            for (int i = 0; i < count; i++) all[i] = Add<T>(parent, path + i);
            return all;
        }

        internal static Sprite[] Sprites(int count)
        {
            var all = new Sprite[count];
            for (int i = 0; i < count; i++) all[i] = (Sprite)Engine.NewAsset(typeof(Sprite));
            return all;
        }

        // 09_Gacha_Top: the banner list (each banner a copy of the _topElem prefab)
        static void Top(GameObject root)
        {
            var canvas = root.transform.Find("UI/Canvas").gameObject;
            var m = Add<GachaTopManager>(canvas, "GachaTopManager");
            m._top_scene = root.GetComponent<GachaTopScene>();
            m._parents_list = Ui(canvas, "GachaTopManager/List", typeof(VerticalLayoutGroup));
            m._gacha_top_message = Add<Image>(canvas, "GachaTopManager/Message");
            m._gacha_top_message.gameObject.SetActive(false);
        }

        // 09_Gacha: the draw screen (panel, buttons), and the popup contents it fills: results, collection sheet, bonus list
        static void Draw(GameObject root)
        {
            var canvas = root.transform.Find("UI/Canvas").gameObject;
            var m = Add<GachaManager>(canvas, "GachaManager");
            m._gacha_scene = root.GetComponent<GachaScene>();
            var ui = m._gacha_ui_manager = Add<GachaUIManager>(canvas, "GachaManager/GachaUI");
            ui._one_button = DrawButton(m, "_one_button");
            ui._prual_button = DrawButton(m, "_prual_button");
            m._rearity_sprite = Sprites(2);
            m.gachaResult = Add<GachaResult>(canvas, "GachaManager/GachaResult");
            m.gachaBonus = Add<GachaBonus>(canvas, "GachaManager/GachaBonus");
            var sheet = m.gachaCollection = Add<GachaCollection>(canvas, "GachaManager/Collection");
            sheet._ribbon_text = Many<Text>(sheet.gameObject, "Ribbon", 3);
            sheet._item_list = new GameObject[3];
            for (int i = 0; i < 3; i++) sheet._item_list[i] = Ui(sheet.gameObject, "Rarity" + i + "/List");
            foreach (var c in new Component[] { m.gachaResult, m.gachaBonus, sheet }) c.gameObject.SetActive(false);
        }

        // 09_Gacha_Effect: the show (gScene): sky, diamond, the drawn prizes, the fade, the effects EffectManager runs, and the
        // prize sprites PriseEffectManager sends flying (its animation's events call StartAnimation/StartFade)
        static void Effect(GameObject root)
        {
            var main = root.transform.Find("GameMain").gameObject;
            var g = Add<gScene>(main, "gScene");
            Ui(g.gameObject, "Object");
            g._camera_object = Add<Camera>(g.gameObject, "Camera", typeof(Skybox));
            g._camera_object.tag = "MainCamera";
            g._camera_object.GetComponent<Skybox>().material = (Material)Engine.NewAsset(typeof(Material));
            g._sky_box_texture = new Texture[] { (Texture)Engine.NewAsset(typeof(Texture2D)), (Texture)Engine.NewAsset(typeof(Texture2D)) };
            g._dia_prefab = Add<DiaMond>(g.gameObject, "DiaMond");
            g._fade_prefab = Add<Fade>(g.gameObject, "Fade");
            var prise = Add<Prise>(g.gameObject, "Prise");
            prise._sprite_icon = Add<SpriteRenderer>(prise.gameObject, "Icon").gameObject;
            prise._new_text = Add<SpriteRenderer>(prise.gameObject, "New").gameObject;
            prise._rarity_object = Array.ConvertAll(Many<SpriteRenderer>(prise.gameObject, "Rarity", 5), r => r.gameObject);
            prise._rarity_sprite = Sprites(2);
            prise._rarity_effect = Ui(prise.gameObject, "Effect", typeof(ParticleSystem));
            prise._interval = prise._interval2 = 0.5f;
            g._prise_prefab = prise.gameObject;

            var effects = Add<EffectManager>(main, "EffectManager");
            effects.DestroyFlag = true;
            effects._spiral = Add<Spiral>(effects.gameObject, "Spiral", typeof(Xft.XffectComponent));
            effects._spiral._add_rise_speed = effects._spiral._end_height = 1f;
            effects._assembly = Add<gAssembly>(effects.gameObject, "Assembly", typeof(Xft.XffectComponent));
            effects._assembly._interval = 0.5f;
            effects._bursts = Add<XffectControler>(effects.gameObject, "Bursts", typeof(Xft.XffectComponent));
            effects._finish = Add<XffectControler>(effects.gameObject, "Finish", typeof(Xft.XffectComponent));

            var flying = Add<PriseEffectManager>(main, "PriseEffectManager");
            flying._root_path = new string[5];
            flying._start_position = new Vector3[5];
            for (int i = 0; i < 5; i++)
            {
                var path = Add<iTweenPath>(flying.gameObject, "Path" + i);
                path.pathName = flying._root_path[i] = "path" + i;
                path.nodes.AddRange(new[] { new Vector3(i - 2, -3, 0), Vector3.zero });
            }
        }

        // a draw button: its Button calls GachaButton.StartGacha, as the scene file wires it
        static GachaButton DrawButton(GachaManager m, string name)
        {
            var b = Add<GachaButton>(m.gameObject, "GachaUI/" + name, typeof(Image), typeof(Button));
            b._gacha_manager = m;
            b.GetComponent<Button>().onClick.AddListener(b.StartGacha);
            return b;
        }
    }
}
