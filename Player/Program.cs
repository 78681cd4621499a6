// The start: boots the game as the Unity build does (scene registry, first scene, environment) and reads typed lines.
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Core;
using Core.Scene;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SceneLoader = UnityEngine.SceneManagement.SceneManager;

namespace Player
{
    public static class Program
    {
        static int Setting(string name, int fallback)
        {
            int v;
            return int.TryParse(Environment.GetEnvironmentVariable(name), out v) ? v : fallback;
        }

        /// <summary>Boots the game from its settings and loads the first scene; false on a bad setting.</summary>
        public static bool Start()
        {
            // GAME_ENV: the environment by its EnvType name or index (LOCAL: the stand-in server on this machine)
            string env = Environment.GetEnvironmentVariable("GAME_ENV");
            Utiles.EnvType type;
            int id;
            if (int.TryParse(env, out id)) Utiles.env_id = id;
            else if (Enum.TryParse(string.IsNullOrEmpty(env) ? "LOCAL" : env, true, out type)) Utiles.env_id = Utiles.findEnvByType(type).index;
            else { Console.Error.WriteLine("GAME_ENV: no environment " + env); return false; }
            // GAME_SERVER_URL: where the LOCAL server stand-in listens on this machine (default http://127.0.0.1)
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (!string.IsNullOrEmpty(server))
            {
                Utiles.findEnvByType(Utiles.EnvType.LOCAL).url = server;
                Utiles.findImgEnv(Utiles.EnvType.LOCAL).url = server + "/resource";
            }
            Utiles.debug = Environment.GetEnvironmentVariable("GAME_DEBUG") == "1";
            // the makers' checkers: the logo goes straight to 98_ScriptCheck or 97_StillTest
            Utiles.ScriptCheck = Environment.GetEnvironmentVariable("GAME_SCRIPT_CHECK") == "1";
            Utiles.StillCheck = Environment.GetEnvironmentVariable("GAME_STILL_CHECK") == "1";
            // GAME_SEED: the same random draws (e.g. the mini game's board) on every run
            int seed;
            if (int.TryParse(Environment.GetEnvironmentVariable("GAME_SEED"), out seed)) UnityEngine.Random.InitState(seed);

            RegisterScenes();
            foreach (var t in Areas("Player.Prefabs")) t.GetMethod("Register").Invoke(null, null);
            SceneLoader.LoadScene(0);
            return true;
        }

        public static int Main(string[] args)
        {
            if (!Start()) return 2;
            Engine.RunFrames(Setting("GAME_BOOT_FRAMES", 600));

            int settle = Setting("GAME_FRAMES", 90);
            bool echo = Console.IsInputRedirected;
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (echo) Console.WriteLine("> " + line);
                if (!Run(line)) break;
                Console.Out.Flush();
                Engine.RunFrames(settle);
            }
            if (!Engine.QuitRequested) Engine.SendApplicationQuit();
            return 0;
        }

        // one typed line; false on quit
        static bool Run(string line)
        {
            var parts = line.Split(new[] { ' ' }, 2);
            string cmd = parts[0].ToLowerInvariant(), rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (cmd)
            {
                case "screen": Console.Write(Engine.ScreenText(rest == "all")); break;
                case "tap": Engine.Tap(rest); break;
                case "drag": Engine.Drag(rest); break;
                case "type":
                    {
                        var p = rest.Split(new[] { ' ' }, 2);
                        Engine.Type(p[0], p.Length > 1 ? p[1] : "");
                        break;
                    }
                case "call":
                    {
                        var p = rest.Split(new[] { ' ' }, 2);
                        Engine.Call(p[0], p.Length > 1 ? p[1] : null);
                        break;
                    }
                case "frames":
                    {
                        int n;
                        Engine.RunFrames(int.TryParse(rest, out n) ? n : 1);
                        break;
                    }
                case "quit": case "exit": return false;
                default: Console.Error.WriteLine("commands: screen [all] | tap NAME | drag [NAME] X,Y X,Y ... | type NAME TEXT | call TYPE.METHOD [ARG] | frames N | quit"); break;
            }
            return true;
        }

        // the per-area files: Prefabs.<Area>.Register() (prefab contents), Scenes.<Area>.Build(scene, root) (scene file contents)
        static Type[] Areas(string ns) { return typeof(Program).Assembly.GetTypes().Where(t => t.Namespace == ns && t.IsPublic).ToArray(); }

        // every SceneBase of the game under its mSceneName, with its build index from SceneList.ScenePathTable
        static void RegisterScenes()
        {
            var table = SceneList.ScenePathTable.Select(p => p.Replace("Scene/", "")).ToList();
            foreach (var t in typeof(SceneBase).Assembly.GetTypes().Where(x => x.IsSubclassOf(typeof(SceneBase)) && !x.IsAbstract).OrderBy(x => x.FullName))
            {
                var sceneType = t;
                string name = ((SceneBase)RuntimeHelpers.GetUninitializedObject(t)).mSceneName;
                int index = table.IndexOf(name);
                if (index == 0) SceneLoader.Register(name, index, () => { Boot(); SceneRoot(name, sceneType); });
                else SceneLoader.Register(name, index, () => SceneRoot(name, sceneType));
            }
        }

        static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go;
        }
        static GameObject UiChild(GameObject parent, string name, params Type[] components)
        {
            return Child(parent, name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
        }

        // a scene file's root: named after the scene, tagged "SceneBase", its UI/Canvas and GameMain, the scene's component
        static void SceneRoot(string name, Type sceneType)
        {
            var root = Child(null, name);
            root.tag = "SceneBase";
            UiChild(Child(root, "UI"), "Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
            Child(root, "GameMain");
            var scene = root.AddComponent(sceneType);
            // the logo scene file holds its logo images; the placeholder engine leaves arrays empty
            if (scene is LogoScene) ((LogoScene)scene).LogoSprites = new[] { (Sprite)Engine.NewAsset(typeof(Sprite)) };
            foreach (var t in Areas("Player.Scenes")) t.GetMethod("Build").Invoke(null, new object[] { name, root });
        }

        // the objects the first scene holds beside its root: Core, AppManager and the scene-wide singletons with prefabs
        static void Boot()
        {
            var core = Child(null, "Core", typeof(StartCore));
            Child(core, "EventSystem", typeof(EventSystem)).SetActive(false);
            Child(core, "UICamera", typeof(Camera)).tag = "UICamera";
            Child(core, "TapParticle", typeof(TapParticle));

            var app = Child(null, "AppManager");
            Child(app, "Main Camera", typeof(Camera), typeof(ScalableCamera)).tag = "MainCamera";
            var ui = UiChild(app, "UI", typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
            UiChild(ui, "App");
            UiChild(ui, "System");
            UiChild(UiChild(ui, "Scene"), "Black", typeof(Image));
            var uiCore = UiChild(ui, "Core");
            UiChild(uiCore, "DebugButton", typeof(Image), typeof(Button)).SetActive(false);
            UiChild(uiCore, "FPS").SetActive(false);
            // the review request popup: a child of AppManager, shown by CreateReviewPopup
            var review = UiChild(app, "_review_popup", typeof(ReviewPopup)).GetComponent<ReviewPopup>();
            review._text = new[] { UiChild(review.gameObject, "Explain", typeof(Text)), UiChild(review.gameObject, "Send", typeof(Text)) }.Select(g => g.GetComponent<Text>()).ToArray();
            review._chara_image = Enumerable.Range(0, 5).Select(i => UiChild(review.gameObject, "Chara" + i, typeof(Image)).GetComponent<Image>()).ToArray();
            review._chara_spr = Enumerable.Range(0, 5).Select(i => (Sprite)Engine.NewAsset(typeof(Sprite))).ToArray();
            review.gameObject.SetActive(false);
            app.AddComponent<AppManager>()._review_popup = review;

            var singletons = Child(null, "Singleton");
            foreach (var t in new[] { typeof(UIManager), typeof(UIPartsManager) })
                Child(singletons, t.ToString(), t);
            // the accessories (loading bars, connecting overlay, loading backgrounds) draw on their own canvas
            UiChild(singletons, typeof(SceneAccessoryManager).ToString(), typeof(Canvas), typeof(SceneAccessoryManager));
        }
    }
}
