using System;
using System.IO;
using System.Linq;
using Core.Base;
using Core.Sound;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Album, presents, items, friends, options and today's fortune, each reached from My Page through the game's own navigation.</summary>
public class MenuTests
{
    // the first-run player, back at My Page with no popup left open (by other tests of the shared game)
    static void MyPage()
    {
        TestGame.AtMyPage();
        AppManager.instance.ClearSystemUI();
        if (TestGame.Scene() != "02_MyPage") AppManager.instance.menu_btn_mypage();
        Assert.True(TestGame.RunUntil(() => TestGame.Scene() == "02_MyPage" && !SceneManager.instance.IsChange));
        Engine.RunFrames(200);
        AppManager.instance.ClearSystemUI();
    }

    static void Open(string tap, string scene)
    {
        Assert.True(TestGame.Tap(tap));
        Assert.True(TestGame.RunUntil(() => TestGame.Scene() == scene && !SceneManager.instance.IsChange), "expected " + scene);
        Engine.RunFrames(300);
    }

    static void Menu(string button)
    {
        TestGame.Tap("TopMenu");
        Assert.True(TestGame.Tap(button, 120));
    }

    // the title the game's own reset leads to, and on to My Page as a second start does
    static void Restart()
    {
        Assert.True(TestGame.RunUntil(() => TestGame.Scene() == "01_Title" && !SceneManager.instance.IsChange));
        Engine.RunFrames(300);
        Engine.Call("TitleScene.Next");
        Assert.True(TestGame.RunUntil(() => TestGame.Scene() == "02_MyPage" && !SceneManager.instance.IsChange));
        Engine.RunFrames(300);
    }

    static string Shown() { return Engine.ScreenText(); }

    static CIUserProfile Profile()
    {
        CIUserProfile p = null;
        new CUser().getUserProfile(AppManager.instance, r => p = r);
        return p;
    }

    static int Unread()
    {
        int n = 0;
        new CPresent().getPresentAllList(AppManager.instance, l => n = l.Count(p => p.status == 1));
        return n;
    }

    [Fact]
    public void AlbumShowsItsStillsLockedOrFullScreenAndTheEventVoices()
    {
        MyPage();
        Open("album", "06_Album");
        // character 1's stills: 7001 (its first episode's), 7003 (a new player's), 7004 (not owned)
        var stills = GameObject.Find("MainStill").GetComponentsInChildren<album_btn_main>();
        Assert.Equal(new[] { false, false, true }, stills.Select(b => b.transform.Find("Lock").GetComponent<Image>().enabled));
        TestGame.Tap("Album2");
        Assert.Contains("まだ未入手のスチルです。\\n\\n雨上がりの帰り道", Shown());
        TestGame.Tap("閉じる");
        TestGame.Tap("Album1", 200);
        Assert.Contains("Title \"花火の夜\"", Shown());
        TestGame.Tap("Btn_Close");
        TestGame.Tap("Btn_Event", 200);
        TestGame.Tap("Btn_Voice", 200);
        Assert.True(Shown().Contains("Txt_Voice \"春の約束(蓮)\""), Shown());
    }

    [Fact]
    public void PresentsAreReceivedOneByOneAndAllAtOnceAndTheCountFollows()
    {
        MyPage();
        int sent = 0;
        for (int i = 0; i < 2; i++) new CDebug().SendPresent(AppManager.instance, (int)OBJECT_TYPE.STAR, 0, 100, r => sent++);
        Assert.True(TestGame.RunUntil(() => sent == 2));
        long money = Profile().money;
        Open("Present", "14_Present");
        int unread = Unread();
        Assert.True(unread >= 2);
        // a star present (an outfit left by another test may head the list)
        var star = GameObject.Find("PageNoRead").GetComponentsInChildren<PresentListItem>().First(p => p.TYPE == (int)OBJECT_TYPE.STAR);
        TestGame.Tap(star.name + "/Btn_Get", 200);
        Assert.Contains("プレゼントを受け取りました。", Shown());
        TestGame.Tap("CommonWindow(Clone)/OK", 200);
        Assert.Equal(unread - 1, Unread());
        TestGame.Tap("Btn_AllGet", 300);
        TestGame.Tap("CommonWindow(Clone)/OK", 300);
        Assert.True(Profile().money >= money + 200);
        Assert.Equal(Unread(), Utiles.getNewPresentCount());
        Assert.True(Unread() < unread - 1);
    }

    [Fact]
    public void AnAvatarPresentThatOverfillsTheClosetStaysInTheBox()
    {
        MyPage();
        bool sent = false;
        new CDebug().SendPresent(AppManager.instance, (int)OBJECT_TYPE.CLOTHING, 2001, 1000, r => sent = r);
        Assert.True(TestGame.RunUntil(() => sent));
        Open("Present", "14_Present");
        int unread = Unread();
        var avatar = GameObject.Find("PageNoRead").GetComponentsInChildren<PresentListItem>().First(p => p.TYPE == (int)OBJECT_TYPE.CLOTHING);
        TestGame.Tap(avatar.name + "/Btn_Get", 200);
        Assert.Contains("BOXが一杯のため、プレゼントが", Shown());
        TestGame.Tap("CommonWindow(Clone)/キャンセル", 200);
        Assert.Equal(unread, Unread());
    }

    [Fact]
    public void AStoryTicketItemRecoversStoryVitalityByItsMasterEffect()
    {
        MyPage();
        var p = Profile();
        int vitality = DataCommon.getStoryCurrentData(p.story_vitality, p.story_vitality_update);
        Assert.True(vitality < 5, "the first episode spends one story vitality");
        Open("item", "07_Item");
        Assert.Contains("Txt_ItemName \"ストーリーチケット\"", Shown());
        TestGame.Tap("Btn_Use#2");
        TestGame.Tap("CommonWindow(Clone)/使用する", 300);
        string shown = Shown();
        Assert.Contains("StatusNumAff \"" + (vitality + 1) + "\"", shown);
        // the one story-ticket entry is the user's tickets: one fewer held
        Assert.Contains("HaveNumAff \"" + (p.free_ticket + p.paid_ticket - 1) + "\"", shown);
        p = Profile();
        Assert.Equal(vitality + 1, DataCommon.getStoryCurrentData(p.story_vitality, p.story_vitality_update));
        TestGame.Tap("閉じる");
    }

    [Fact]
    public void ARecoveryItemAtFullVitalityIsRefused()
    {
        MyPage();
        UseItemManager.instance.OpenItemUsePopupSimple("Talk", string.Empty, Constants.ITEM_EFECT_TYPE.RECOVER_TALK_VITALITY, 3, 5, n => true);
        Engine.RunFrames(60);
        Assert.Contains("このアイテムを使用することはできません", Shown());
        TestGame.Tap("キャンセル");
    }

    [Fact]
    public void InviteShowsTheOwnCodeRefusesEmptyOrUnknownOnesAndBuildsShareLinks()
    {
        MyPage();
        string mine = Profile().invitation_code;
        Menu("menu_btn_invite");
        Assert.Contains("MyCode \"" + mine + "\"", Shown());
        foreach (var code in new[] { "", "NOSUCHCODE", mine })
        {
            TestGame.Tap("InputCode");
            Engine.Type("InputField", code);
            TestGame.Tap("CommonWindow(Clone)/OK", 200);
            Assert.Contains("無効な招待コードです。", Shown());
            TestGame.Tap("CommonWindow(Clone)/OK");
        }
        Assert.True(string.IsNullOrEmpty(Profile().invited_code));
        TestGame.Tap("BtnLine");
        Assert.StartsWith("http://line.me/R/msg/text/?", Application.OpenedUrls.Last());
        Assert.Contains(mine, Uri.UnescapeDataString(Application.OpenedUrls.Last()));
        TestGame.Tap("閉じる");
    }

    [Fact]
    public void TheMigrationCodeIsIssuedForThisPlayer()
    {
        MyPage();
        Menu("menu_btn_data");
        TestGame.Tap("CommonWindow(Clone)/OK", 200);
        var view = GameObject.Find("ConvertCordView(Clone)").transform;
        Assert.Equal(Profile().user_id, view.Find("NameBase/Text").GetComponent<Text>().text);
        Assert.Matches("^[0-9]{8}$", view.Find("CodeBase/Text").GetComponent<Text>().text);
        TestGame.Tap("CommonWindow(Clone)/OK");
    }

    [Fact]
    public void VolumesAndGraphicsQualityAreSavedAndAppliedAtTheNextStart()
    {
        MyPage();
        Menu("menu_btn_option");
        Engine.Type("BGM/Slider", "0.3");
        Engine.Type("SE/Slider", "0.5");
        Assert.Contains("ValueText \"30\"", Shown());
        TestGame.Tap("CommonWindow(Clone)/OK", 120);
        // the debug option scene (its OK-popup button "Debug" with Utiles.debug) keeps the graphics quality
        SceneManager.instance.ChangeScene(SceneList.eScene._Option, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        Assert.True(TestGame.RunUntil(() => TestGame.Scene() == "12_Option" && !SceneManager.instance.IsChange));
        Engine.Type("GraphicQuality/Slider", "0");
        Screen.SetResolution(640, 1136, true);
        SoundManager.instance.bgmSetMasterVolume(1f);
        AppManager.instance.ResetApplication();
        Restart();
        Assert.Equal(0.3f, SoundManager.instance.bgmMasterVolume, 3);
        Assert.Equal(0.5f * AppManager._SE_GAME_VOLUME, SoundManager.instance.seMasterVolume, 3);
        Assert.Equal(512, Screen.height);
        CHash.Add("OPTION_GRAPHICQUALITY", (int)OptionGraphicQuality.eGraphicQuality.High);
        Screen.SetResolution(640, 1136, true);
    }

    [Fact]
    public void ResourceRepairClearsTheDownloadsAndTheNextStartFetchesThemAgain()
    {
        MyPage();
        string data = Core.StartCore.main.dataPath;
        Assert.NotEmpty(Directory.GetFiles(data, "*.unity3d"));
        AppManager.instance.AllResourceCure();
        Engine.RunFrames(30);
        Assert.Contains("保存されたリソースとデータベースを一旦削除し", Shown());
        TestGame.Tap("CommonWindow(Clone)/OK", 120);
        Assert.True(TestGame.RunUntil(() => Shown().Contains("完了しました。")));
        Assert.Empty(Directory.GetFiles(data, "*.unity3d"));
        Assert.Equal("1", Utiles.getResourceRevisionNo());
        TestGame.Tap("CommonWindow(Clone)/OK");
        Restart();
        Assert.NotEmpty(Directory.GetFiles(data, "*.unity3d"));
    }

    [Fact]
    public void TodaysFortuneIsThePlayersSignFromTheServerOnceADay()
    {
        MyPage();
        if (string.IsNullOrEmpty(Profile().user_birthday))
        {
            Menu("menu_btn_info");
            for (int i = 0; i < 4; i++) TestGame.Tap("Dial_Month/Dec", 10);
            for (int i = 0; i < 9; i++) TestGame.Tap("Dial_Day/Dec", 10);
            TestGame.Tap("CommonWindow(Clone)/OK", 200);
            TestGame.Tap("CommonWindow(Clone)/OK");
        }
        Assert.Equal("05/10", Profile().user_birthday);
        Open("fortune", "22_TodayFortune");
        TestGame.Tap("BtnTodayFortune", 300);
        // Taurus (the data file's fortune 2)
        Assert.Contains("Message \"のんびり過ごすと運気アップ。\"", Shown());
        // the fortune is a daily mission: its clearing is announced once (and a first-ranked sign's present shown after it)
        Assert.True(TestGame.RunUntil(() => Shown().Contains("デイリーミッションクリア!")));
        TestGame.Tap("CommonWindow(Clone)/OK", 200);
        if (Shown().Contains("Btn_Close")) TestGame.Tap("Btn_Close");
        DateTime today = DataCommon.GetNowDateTime();
        Assert.Equal(today.Year + "/" + today.Month + "/" + today.Day, CHash.Get<string>("TODAY_FORTUNE"));
        MyPage();
        Open("fortune", "22_TodayFortune");
        Assert.DoesNotContain("BtnTodayFortune", Shown());
        Assert.Contains("Message \"のんびり過ごすと運気アップ。\"", Shown());
    }

    [Fact]
    public void LeavingTheOptionSceneAppliesTheSavedGraphicsQuality()
    {
        TestGame.Boot();
        CHash.Add("OPTION_GRAPHICQUALITY", (int)OptionGraphicQuality.eGraphicQuality.Low);
        Screen.SetResolution(640, 1136, true);
        AppManager.instance.SetResolution();
        Assert.Equal(512, Screen.height);
        CHash.Add("OPTION_GRAPHICQUALITY", (int)OptionGraphicQuality.eGraphicQuality.High);
        Screen.SetResolution(640, 1136, true);
    }
}
