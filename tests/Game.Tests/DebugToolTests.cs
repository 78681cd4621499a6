using System;
using System.IO;
using System.Linq;
using Core.Base;
using Core.Scene;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DebugToolTests : IDisposable
{
    static GameObject DebugButton { get { return AppManager.instance.transform.FindChild("UI/Core/DebugButton").gameObject; } }

    // the player at My Page with the debug setting on (as GAME_DEBUG=1 gives at start: Utiles.debug, and AppManager shows the debug button)
    static void DebugOn()
    {
        TestGame.AtMyPage();
        Utiles.debug = true;
        DebugButton.SetActive(true);
    }

    // after each test the shared game is as the others expect it: debug off, no panel or popup open, at My Page
    public void Dispose()
    {
        Utiles.ScriptCheck = false;
        foreach (var p in UnityEngine.Object.FindObjectsOfType<DebugPanel>()) p.ClosePanel();
        foreach (var w in UnityEngine.Object.FindObjectsOfType<UIPopupWindow>()) w.Close();
        Engine.RunFrames(60);
        if (TestGame.Scene() != "02_MyPage") Open(SceneList.eScene._MyPage, "02_MyPage");
        Utiles.debug = false;
        DebugButton.SetActive(false);
    }

    // what a button of the debug panel's scene list does
    static void Open(SceneList.eScene scene, string name)
    {
        Assert.True(TestGame.RunUntil(() => !SceneManager.instance.IsChange));
        SceneManager.instance.ChangeScene(scene, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        Assert.True(TestGame.RunUntil(() => TestGame.Scene() == name && !SceneManager.instance.IsChange));
        Engine.RunFrames(200);
    }

    static void Tap(string name, int frames = 60) { Assert.True(TestGame.Tap(name, frames), name); }

    static bool Shows(string text) { return Engine.ScreenText().Contains(text); }

    static string TextOf(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

    static CIUserProfile Profile()
    {
        CIUserProfile p = null;
        new CUser().getUserProfile(null, r => p = r);
        return p;
    }

    // the panel the debug button opens
    static void Panel()
    {
        DebugOn();
        Tap("DebugButton");
    }

    [Fact]
    public void DebugPanelGrantsJewelsThroughTheServer()
    {
        Panel();
        int before = Profile().free_stone;
        Tap("ジュエル付与（配布）");
        Engine.Type("InputField", "7");
        Tap("OK");
        Assert.True(TestGame.RunUntil(() => Shows("付与しました！")));
        Assert.Equal(before + 7, Profile().free_stone);
    }

    [Fact]
    public void DebugPanelOpensAnySceneOfItsList()
    {
        Panel();
        Tap("シーンテスト");
        Tap("93_APITest");
        Assert.True(TestGame.RunUntil(() => TestGame.Scene() == "93_APITest"));
    }

    [Fact]
    public void MiniGameOpenedFromTheListPlaysAndItsFailedSaveGoesToTheTitle()
    {
        DebugOn();
        MiniGameGlobalValue.FEVER_DETAIL = null; // as at start: the mini game's top, which sets it, not passed
        Open(SceneList.eScene._MiniGame, "10_MiniGame");
        Assert.True(TestGame.RunUntil(() => TumuTumuManager.instance.GameState == TumuTumuManager.eMiniGameState.GameNow));
        // no game key from the top: the pause's way back saves with none, and the server refuses it
        Engine.Call("TumuTumuManager.SetPause");
        Tap("BackToTop");
        Tap("はい");
        Assert.True(TestGame.RunUntil(() => Shows("unknown or used game key") && Shows("通信エラー")));
        Tap("OK#2"); // the newer window's (通信エラー)
        Assert.True(TestGame.RunUntil(() => TestGame.Scene() == "01_Title" && !SceneManager.instance.IsChange));
        Tap("OK", 300);
        Engine.Call("TitleScene.Next");
        Assert.True(TestGame.RunUntil(() => TestGame.Scene() == "02_MyPage" && !SceneManager.instance.IsChange));
    }

    [Fact]
    public void DebugPanelShowsFpsSharesTheLogAndTestsALocalNotification()
    {
        Panel();
        Tap("FPS表示・非表示", 40);
        Assert.StartsWith("FPS:", TextOf("AppManager/UI/Core/FPS/Text"));
        Tap("ログ共有");
        Assert.Contains("UUID : " + Utiles.getUUID(), File.ReadAllText(Path.Combine(Application.temporaryCachePath, "debuglog.txt")));
        Tap("ローカル通知");
        Engine.Type("InputField", "10");
        Tap("OK");
        Assert.True(TestGame.RunUntil(() => Shows("完了")));
    }

    [Fact]
    public void SoundTestListsAndPlaysBgmSeAndVoice()
    {
        DebugOn();
        Open(SceneList.eScene._SoundTest, "96_SoundTest");
        Assert.Equal("MENU", TextOf("bgm_title"));
        Tap("bgm_next");
        Assert.Equal("GAME", TextOf("bgm_title"));
        Tap("bgm_play");
        Tap("se_play");
        Assert.Equal("6001", TextOf("voice_title"));
        Tap("voice_next");
        Tap("voice_play");
        Assert.Equal("6002", TextOf("voice_title"));
    }

    [Fact]
    public void StillTestShowsAStillById()
    {
        DebugOn();
        Open(SceneList.eScene._StillTest, "97_StillTest");
        Tap("mButton");
        Tap("IDから開く");
        Engine.Type("InputField", "7001.unity3d");
        Tap("OK");
        Assert.True(TestGame.RunUntil(() => TextOf("TimeText").StartsWith("TIME:")));
    }

    [Fact]
    public void ScriptCheckRunsAScriptAndReportsItsBadCommand()
    {
        DebugOn();
        Utiles.ScriptCheck = true; // the script checker's mode (the logo then goes straight to 98_ScriptCheck)
        Open(SceneList.eScene._ScriptCheck, "98_ScriptCheck");
        Engine.Call("ScriptCheckScene.StartScenario");
        Engine.RunFrames(30);
        Engine.Type("InputField", "990001");
        Tap("OK");
        Assert.True(TestGame.RunUntil(() => TestGame.Scene() == "04_Story" && ScenarioManager.instance.IsInitEnd));
        for (int i = 0; i < 50 && !Shows("スクリプトが最後まで到達しました"); i++) Tap("nextCollider", 30);
        Assert.Contains("[delchara] nameが指定されていません。", DebugLogger.GetLog());
        Tap("OK");
        Assert.True(TestGame.RunUntil(() => TestGame.Scene() == "98_ScriptCheck"));
    }

    [Fact]
    public void DebugRoomPlacesAnyFurniture()
    {
        DebugOn();
        Open(SceneList.eScene._DebugRoom, "94_DebugRoom");
        Engine.Call("DebugRoomManager.SetInterior", "3");
        Assert.True(TestGame.RunUntil(() => DebugRoomManager.instance.m_Interiors.Count == 1));
        Assert.StartsWith("id : 14001", TextOf("InfoText"));
        // the sofa moved aside and set, then the next piece set on the spot it left
        Engine.Drag("TouchPanel 288,512 352,512 416,512");
        Engine.Call("DebugRoomManager.SetupComplete");
        Engine.Call("DebugRoomManager.ButtonNext", "3");
        Engine.Call("DebugRoomManager.SetInterior", "3");
        Assert.True(TestGame.RunUntil(() => DebugRoomManager.instance.m_Interiors.Count == 2));
        Engine.RunFrames(30);
        Engine.Call("DebugRoomManager.SetupComplete");
        Assert.Equal(DebugRoomManager.eRoomMode.Edit, DebugRoomManager.instance.RoomMode);
    }

    [Fact]
    public void DebugAvatarPutsOnAnyOutfit()
    {
        DebugOn();
        Open(SceneList.eScene._DebugAvatar, "95_DebugAvatar");
        Engine.Type("InputF", "1101");
        Engine.Call("DebugAvatarFeildManager.ChangeToId");
        Assert.True(TestGame.RunUntil(() => TextOf("ItemDetail").StartsWith("id : 1101")));
    }

    [Fact]
    public void DebugAvatarEmptyIdLeavesTheButtonsUsable()
    {
        DebugOn();
        Open(SceneList.eScene._DebugAvatar, "95_DebugAvatar");
        Engine.Type("InputF", "");
        Engine.Call("DebugAvatarFeildManager.ChangeToId");
        Engine.Type("InputF", "1201");
        Engine.Call("DebugAvatarFeildManager.ChangeToId");
        Assert.True(TestGame.RunUntil(() => TextOf("ItemDetail").StartsWith("id : 1201")));
    }

    // as Unity Test Tools runs an integration test: an object holding the test script comes alive, the test reports Pass or Fail
    static bool Integration<T>(Action<T> setup) where T : MonoBehaviour
    {
        int n = IntegrationTest.Results.Count;
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        setup(go.AddComponent<T>());
        go.SetActive(true);
        bool done = TestGame.RunUntil(() => IntegrationTest.Results.Count > n, 1200);
        UnityEngine.Object.Destroy(go);
        return done && IntegrationTest.Results[n];
    }

    [Fact]
    public void ApiIntegrationTestsPassAgainstTheServer()
    {
        DebugOn();
        string user = Utiles.getUserID(), uuid = Utiles.getUUID();
        var failed = Enum.GetValues(typeof(CUserTest.eTestType)).Cast<CUserTest.eTestType>().Where(t => !Integration<CUserTest>(c => c.testType = t)).Select(t => "CUserTest." + t)
            .Concat(Enum.GetValues(typeof(CCommonTest.eTestType)).Cast<CCommonTest.eTestType>().Where(t => !Integration<CCommonTest>(c => c.testType = t)).Select(t => "CCommonTest." + t)).ToList();
        // UserRegist made a new user: back to the player the other tests share (its profile row replaced as userRegist does)
        Utiles.setUserID(user);
        Utiles.setUUID(uuid);
        new ModUserProfile().Delete();
        Assert.True(Integration<CCommonTest>(c => c.testType = CCommonTest.eTestType.DownloadAllUserData));
        Assert.Empty(failed);
    }
}
