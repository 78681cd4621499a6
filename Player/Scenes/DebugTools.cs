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
                case "94_DebugRoom": DebugRoom(root); break;
                case "95_DebugAvatar": S.Ui(root, "DebugAvatarFeildManager", typeof(DebugAvatarFeildManager)).GetComponent<DebugAvatarFeildManager>().AvatarBG = S.Ui(root, "AvatarBG", typeof(SpriteRenderer)); break;
                case "97_StillTest": StillTest(root.transform.Find("UI/Canvas").gameObject); break;
                case "98_ScriptCheck": root.GetComponent<ScriptCheckScene>().uiInput = PopupParts().UIInput; break;
            }
        }

        // 00_Logo: AppManager's UI/Core holds the debug button (opening the debug panel) and the FPS display it switches
        static void Logo()
        {
            var core = GameObject.Find("AppManager").transform.Find("UI/Core").gameObject;
            core.transform.Find("DebugButton").gameObject.AddComponent<DebugButton>();
            var fps = core.transform.Find("FPS").gameObject;
            fps.AddComponent<FpsDisplay>().DrawTo = S.Ui<Text>(fps, "Text");
        }

        // 94_DebugRoom: the room's layers (the floor's tiles go under FloorItem), floor and walls, the wall switch and the touch panel
        // over the room (a piece being set moves by a drag), beside the manager's own placeholders
        static void DebugRoom(GameObject root)
        {
            var m = S.Ui(root, "DebugRoomManager", typeof(DebugRoomManager)).GetComponent<DebugRoomManager>();
            m.FloorLayer = S.Ui(root, "Room/Floor");
            S.Ui(m.FloorLayer, "FloorItem");
            Closet.RoomBase(m.FloorLayer.transform.parent.gameObject);
            S.Ui(root.transform.Find("UI/Canvas").gameObject, "TouchPanel", typeof(Image), typeof(DebugRoomEditUIDrag));
            var objects = typeof(DebugRoomManager).GetField("objects", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(m);
            objects.GetType().GetField("WallChangeButton").SetValue(objects, S.Ui(root, "WallChangeButton", typeof(Image), typeof(Button), typeof(WallManager)));
        }

        static UIPopupWindow.UIPopupParts PopupParts() { return Resources.Load<GameObject>("UIManager+PrefabList.PopupWindow").GetComponent<UIPopupWindow>().UIContentParts; }

        // 97_StillTest: the still's canvas, the open button (LoadNewAb) with the popups' input and list, pause, speed and iPhone-frame switches
        static void StillTest(GameObject canvas)
        {
            S.Ui(canvas, "StillCanvas", typeof(StillCanvas));
            var open = S.Ui(canvas, "LoadNewAb", typeof(LoadNewAb)).GetComponent<LoadNewAb>();
            open.inputPrefab = PopupParts().UIInput;
            open.scroolPrefab = PopupParts().UIScrollObject;
            var pause = S.Ui(canvas, "Pause", typeof(Image), typeof(Button), typeof(ChangePauseState)).GetComponent<ChangePauseState>();
            pause.GetComponent<Button>().onClick.AddListener(pause.ChangeState);
            var speed = S.Ui(canvas, "Speed", typeof(Slider), typeof(SetSpeed)).GetComponent<SetSpeed>();
            speed.GetComponent<Slider>().onValueChanged.AddListener(v => speed.ChangeSpeed());
            var frame = S.Ui(canvas, "iPhone", typeof(Toggle), typeof(ChangeIphoneMode)).GetComponent<ChangeIphoneMode>();
            frame.GetComponent<Toggle>().onValueChanged.AddListener(on => frame.Change());
        }
    }
}
