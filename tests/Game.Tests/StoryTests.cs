using System;
using System.Collections.Generic;
using Core.Base;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

// the tests in name order: the ticket test leaves the player without story vitality, which the harem test (run after it) meets
[TestCaseOrderer("StoryTests+ByName", "Game.Tests")]
public class StoryTests
{
    public class ByName : ITestCaseOrderer
    {
        public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> cases) where T : ITestCase { return System.Linq.Enumerable.OrderBy(cases, c => c.TestMethod.Method.Name); }
    }

    static string Scene()
    {
        var s = CachedMonoSingleton<SceneManager>.instance.getNowScene();
        return s == null ? null : s.mSceneName;
    }

    static string Screen() { return Engine.ScreenText(); }

    // the player of the first run at My Page, with chara as main character and the story at progress (the game's debug controller)
    static void AtMyPage(int chara, int progress)
    {
        ClosePopups();
        TestGame.AtMyPage();
        int step = 0;
        new CCharacter().setMainCharacter(AppManager.instance, chara, r => step++);
        new CDebug().SetStoryProgress(AppManager.instance, progress, r => step++);
        Assert.True(TestGame.RunUntil(() => step == 2));
        Open(SceneList.eScene._MyPage, "02_MyPage");
    }

    // free jewels from the game's debug controller, as what other tests spent is unknown
    static void AddJewels(int n)
    {
        bool added = false;
        new CDebug().addJewel(AppManager.instance, 0, n, r => added = true);
        Assert.True(TestGame.RunUntil(() => added));
    }

    static void ClosePopups() { foreach (var popup in UnityEngine.Object.FindObjectsOfType<UIPopupWindow>()) popup.Close(); }

    // taps on through a story that stacks scenes over itself (a tap anywhere returns from them) until it reaches the scene; the scenes met
    static List<string> ReadTo(string end)
    {
        var seen = new List<string>();
        for (int i = 0; i < 60 && Scene() != end; i++)
        {
            if (Scene() != null && (seen.Count == 0 || seen[seen.Count - 1] != Scene())) seen.Add(Scene());
            if (Scene() == "04_Story") Engine.Tap("nextCollider"); else Engine.Drag("320,568");
            Engine.RunFrames(60);
        }
        Assert.Equal(end, Scene());
        return seen;
    }

    static void Open(SceneList.eScene scene, string name)
    {
        Assert.True(TestGame.RunUntil(() => !CachedMonoSingleton<SceneManager>.instance.IsChange));
        CachedMonoSingleton<SceneManager>.instance.ChangeScene(scene, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        Assert.True(TestGame.RunUntil(() => Scene() == name));
        Engine.RunFrames(300);
    }

    static void Tap(string name, int frames = 60)
    {
        Assert.True(Engine.Tap(name), name);
        Engine.RunFrames(frames);
    }

    static string Shown() { return GameObject.Find("Textbox").transform.Find("Text").GetComponent<Text>().text; }

    // reads the story on by taps (the choice given, confirmed) until it leaves 04_Story; the lines shown
    static List<string> Read(string choice = null, string stopAt = null)
    {
        Assert.True(TestGame.RunUntil(() => Scene() == "04_Story" && ScenarioManager.instance.IsInitEnd));
        var lines = new List<string>();
        for (int i = 0; i < 150 && Scene() == "04_Story"; i++)
        {
            string screen = Screen();
            if (Shown().Length > 0 && !lines.Contains(Shown())) lines.Add(Shown());
            if (stopAt != null && Shown().Contains(stopAt)) return lines;
            string tap = screen.Contains("select_ok") ? "select_ok" : choice != null && screen.Contains(choice) ? choice
                : screen.Contains("Telephone") && screen.Contains("\n        Button [tap]") ? "Telephone/Button" : screen.Contains("Telephone") ? "Telephone/nextCollider" : "nextCollider";
            Engine.Tap(tap);
            Engine.RunFrames(30);
        }
        return lines;
    }

    static CIUserCharacter Main() { CIUserCharacter c = null; new CUser().getMainCharacter(null, r => c = r); return c; }

    [Fact]
    public void AnEpisodeIsReadThroughAChoiceToItsResultWithTheGrantedRewards()
    {
        AtMyPage(1, 0);
        int love = Main().favorability;
        CachedMonoSingleton<AppManager>.instance.menu_btn_story();
        var lines = Read("そうです", "また明日な");
        Assert.Contains("そうか、よろしくな。\n", lines);
        Assert.DoesNotContain("……嘘がへただな。\n", lines);
        // the log of the story menu lists what was read
        Tap("option");
        Tap("Log");
        Assert.Contains("お前が転校生か？", Screen());
        Tap("OK");
        Assert.Contains("ストーリーメニュー", Screen());
        Tap("閉じる");
        // auto mode reads the rest without taps
        Tap("auto");
        Assert.True(TestGame.RunUntil(() => Screen().Contains("出会いクリア"), 6000));
        // the server moved the story on and granted the first answer's favorability (m_scenario_info SELECT_A)
        Assert.Equal(1, Main().story_progress);
        Assert.Equal(love + 5, Main().favorability);
        Assert.Contains(string.Format("{0}→{1}", love, love + 5), Screen());
    }

    static CIUserProfile Profile() { CIUserProfile p = null; new CUser().getUserProfile(null, r => p = r); return p; }

    // a tap anywhere, as the scenes that poll the mouse button take it
    static void TapScreen(string until)
    {
        string from = Scene();
        for (int i = 0; i < 20 && Scene() == from; i++) { Engine.Drag("320,568"); Engine.RunFrames(60); }
        Assert.True(TestGame.RunUntil(() => Scene() == until));
    }

    [Fact]
    public void ALockedEpisodeShowsItsMissionAndBuyingTheOutfitClearsIt()
    {
        AtMyPage(1, 2);
        CHash.Add("MISSION_CLEAR1", 0);
        CHash.Add(EpisodeManager.KEY_MISSION_STORY + 1, 0);
        CachedMonoSingleton<AppManager>.instance.menu_btn_story();
        Assert.True(TestGame.RunUntil(() => Scene() == "04_StoryMissionEvent"));
        // the server keeps the next episode locked until the mission is met
        CINextStoryInfo next = null;
        new CEpisode().getNextProgress(AppManager.instance, r => next = r);
        Assert.True(TestGame.RunUntil(() => next != null));
        Assert.Equal(Constants.API_RESULT_CODE.STORY_MISSION_NOT_COMPLETED, next.result_code);
        Engine.RunFrames(600);
        TapScreen("04_StoryMission");
        Assert.True(TestGame.RunUntil(() => Screen().Contains("デート服(スペシャル)")));
        AddJewels(30);
        int jewels = Profile().free_stone + Profile().paid_stone;
        Tap("Special/button");
        Tap("購入する", 300);
        Assert.Equal(jewels - 30, Profile().free_stone + Profile().paid_stone);
        Tap("OK");
        Assert.True(TestGame.RunUntil(() => Scene() == "04_StoryMissionClear"));
        Engine.RunFrames(600);
        // the mission's story, then the list again with the cleared outfit, and the next episode
        TapScreen("04_Story");
        Read();
        Assert.True(TestGame.RunUntil(() => Scene() == "04_StoryMission" && Screen().Contains("本編の次の\\nストーリーを読む")));
        Tap("NextButton");
        Assert.True(TestGame.RunUntil(() => Scene() == "04_Story" && ScenarioManager.instance.IsInitEnd));
        Assert.Equal("100103", ScenarioManager.instance.scenarioOption.ScenarioName);
    }

    [Fact]
    public void WithoutJewelsTheHaremEpisodeIsRefusedThenBoughtAndStarted()
    {
        AtMyPage(2, 2);
        CachedMonoSingleton<AppManager>.instance.menu_btn_story();
        Assert.True(TestGame.RunUntil(() => Scene() == "04_StoryBuyHarlem"));
        Engine.RunFrames(100);
        Tap("BuyButton/button");
        Assert.Contains("ジュエルが不足しています", Screen());
        Tap("キャンセル");
        AddJewels(500);
        // going on without it asks for the next episode: no story vitality is left (the ticket test ran before)
        Tap("NextButton");
        Tap("OK", 300);
        Assert.Contains("ストーリーチケット", Screen());
        ClosePopups();
        Tap("BuyButton/button");
        Tap("OK", 300);
        // the bought episode plays, with the harem scene over it, to its end
        Assert.Contains("（ハーレムモードのはじまり）\n", Read(null, "はじまり）"));
        Assert.Equal("200181", ScenarioManager.instance.scenarioOption.ScenarioName);
        Assert.Contains("04_StoryHarlem", ReadTo("02_MyPage"));
        AtMyPage(1, 1);
    }

    [Fact]
    public void FromTheAlbumASideStoryOpens()
    {
        AtMyPage(1, 1);
        // the album replays only an owned story: 陽向's voice story from the shop (60 jewels, given first)
        if (new ModUserAlbum().FindByPK(200151, 4) == null)
        {
            AddJewels(60);
            Open(SceneList.eScene._ShopFullVoiceStory, "08_ShopFullVoiceStory");
            Tap("Btn_Buy1");
            Tap("Btn_Ok", 300);
            for (int i = 0; i < 2 && Screen().Contains("_open_button"); i++) Tap("_open_button");
        }
        MonoSingleton<EpisodeManager>.instance.StartAlbum(200151, SceneList.eScene._MyPage);
        Assert.Contains("（ずっと言えなかった夢がある）\n", Read(null, "夢がある）"));
        Assert.True(MonoSingleton<EpisodeManager>.instance.IsAlbumMode);
        // @startsidestory and @AddScene show the side story's scene over the story; the story goes on after each to its end
        Assert.Equal(new List<string> { "04_Story", "04_StorySidestory", "04_Story", "04_StorySidestory", "04_Story" }, ReadTo("02_MyPage").GetRange(0, 5));
    }

    // episodes handed out (and not read) until the server refuses one: each costs one story vitality, then one ticket
    static void SpendStory()
    {
        AtMyPage(1, 0);
        for (int i = 0; i < 10; i++)
        {
            CINextStoryInfo next = null;
            new CEpisode().getNextProgress(AppManager.instance, r => next = r);
            Assert.True(TestGame.RunUntil(() => next != null));
            if (next.result_code == Constants.API_RESULT_CODE.NOT_HAVE_STORY_VITALITY) break;
        }
    }

    [Fact]
    public void PassingTheHaremOfferWithTicketsTheNextEpisodePlays()
    {
        // no story vitality, the harem not bought (the harem test runs later): the ticket popup, all the tickets its dial offers
        SpendStory();
        AtMyPage(2, 2);
        bool added = false;
        new CDebug().addTicket(AppManager.instance, 0, 5, r => added = true);
        Assert.True(TestGame.RunUntil(() => added));
        CachedMonoSingleton<AppManager>.instance.menu_btn_story();
        Assert.True(TestGame.RunUntil(() => Scene() == "04_StoryBuyHarlem"));
        Engine.RunFrames(100);
        Tap("NextButton");
        Tap("OK", 300);
        Assert.Contains("Txt_Dial(Clone) \"5\"", Screen());
        Engine.Drag("Dial/Dial 320,600 300,600 -20,600");
        Tap("使用する", 300);
        Assert.Contains("見て、虹が出てる。\n", Read());
        Assert.True(TestGame.RunUntil(() => Scene() == "04_StoryResult"));
        Assert.Equal(4, DataCommon.getStoryCurrentData(Profile().story_vitality, Profile().story_vitality_update));
        SpendStory();
    }

    [Fact]
    public void TicketsRunOutAndTheNextEpisodeIsRefused()
    {
        SpendStory();
        // the profile as the server now has it (no tickets added)
        bool refreshed = false;
        new CDebug().addTicket(AppManager.instance, 0, 0, r => refreshed = true);
        Assert.True(TestGame.RunUntil(() => refreshed));
        Assert.Equal(0, DataCommon.getStoryCurrentData(Profile().story_vitality, Profile().story_vitality_update));
        CachedMonoSingleton<AppManager>.instance.menu_btn_story();
        Assert.True(TestGame.RunUntil(() => Screen().Contains("ストーリーチケットがありません。")));
        Assert.Equal("02_MyPage", Scene());
    }

    [Fact]
    public void CommandLinesSplitIntoTagAndValues()
    {
        var c = new GameObject("commands").AddComponent<CommandController>();
        var cmd = c.CommandAnalytics("@chara resource=chara_1 face=2 :label\nnot read=1");
        Assert.Equal("chara", cmd["tag"]);
        Assert.Equal("chara_1", cmd["resource"]);
        Assert.Equal("2", cmd["face"]);
        Assert.Equal(3, cmd.Count);
        Assert.Equal("1", CommandController.GetCommand("time", cmd, "1"));
        Assert.Equal(string.Empty, c.CommandAnalytics("some text")["tag"]);
    }

    [Fact]
    public void OnlyAKnownCommandRunsAnyOtherLineIsText()
    {
        var c = new GameObject("commands").AddComponent<CommandController>();
        Assert.False(c.LoadCommand("@nosuchcommand time=1"));
        Assert.False(c.LoadCommand("ただの台詞"));
        Assert.False(c.IsCommandRun());
        UnityEngine.Object.Destroy(c.gameObject);
    }

    [Fact]
    public void TheBetterAnswerIsTheOneWithTheHigherValue()
    {
        var infos = new List<CIMstScenarioInfo> { new CIMstScenarioInfo { type = 1, value = 2 }, new CIMstScenarioInfo { type = 2, value = 5 } };
        var episodes = MonoSingleton<EpisodeManager>.instance;
        Assert.Equal(StoryResultPopup.eChoiceType.Good, episodes.IsGoodChoice(2, infos));
        Assert.Equal(StoryResultPopup.eChoiceType.Normal, episodes.IsGoodChoice(1, infos));
        Assert.Equal(5, episodes.GetChoiceValue(2, infos));
        Assert.Equal(StoryResultPopup.eChoiceType.None, episodes.IsGoodChoice(1, new List<CIMstScenarioInfo>()));
    }

    [Fact]
    public void AnEpisodesMissionComesFromItsScenarioInfo()
    {
        var episodes = MonoSingleton<EpisodeManager>.instance;
        Func<int, EpisodeManager.eMissionType> of = t => episodes.ChkMissionType(new List<CIMstScenarioInfo> { new CIMstScenarioInfo { type = t } });
        Assert.Equal(EpisodeManager.eMissionType.Avatar, of(4));
        Assert.Equal(EpisodeManager.eMissionType.Talk, of(7));
        Assert.Equal(EpisodeManager.eMissionType.Game, of(8));
        Assert.Equal(EpisodeManager.eMissionType.Harlem, of(9));
        Assert.Equal(EpisodeManager.eMissionType.None, of(3));
    }
}
