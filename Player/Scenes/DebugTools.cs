// What the scene files of the makers' tools hold: the logo scene's debug button and FPS display, and the test scenes' children their code uses.
using UnityEngine;
using UnityEngine.UI;
using S = Player.Scenes.Menu;

namespace Player.Scenes
{
    public static class DebugTools
    {
        /// <summary>Adds the scene file's children to a scene's root (UI/Canvas and GameMain exist).</summary>
        public static void Build(string sceneName, GameObject root)
        {
            switch (sceneName)
            {
                case "00_Logo": Logo(); break;
            }
        }

        // 00_Logo: AppManager's UI/Core holds the debug button (opening the debug panel) and the FPS display it switches
        static void Logo()
        {
            var core = GameObject.Find("AppManager").transform.Find("UI/Core").gameObject;
            core.transform.Find("DebugButton").gameObject.AddComponent<DebugButton>().PanelPrefab = Resources.Load<GameObject>("Debug/DebugPanel");
            var fps = core.transform.Find("FPS").gameObject;
            fps.AddComponent<FpsDisplay>().DrawTo = S.Ui<Text>(fps, "Text");
        }
    }
}
