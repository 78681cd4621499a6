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
