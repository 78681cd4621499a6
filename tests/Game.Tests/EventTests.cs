using System.Collections.Generic;
using System.Linq;
using Core.Base;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

/// <summary>The running events, each reached from My Page's event banner: entry, story, game and shop, and the rules they rest on.</summary>
// the tests in name order: the story's ending (TheStory…) comes after its first episode, the game and the shop (An…) met its mission
[TestCaseOrderer("EventTests+ByName", "Game.Tests")]
public class EventTests
{
    public class ByName : ITestCaseOrderer
    {
        public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> cases) where T : ITestCase { return cases.OrderBy(c => c.TestMethod.Method.Name); }
    }

    // the scenes the first visit of the spring event (m_event 1, banner 11) went through
    static readonly List<string> Entry = new List<string>();

    static string Scene() { return TestGame.Scene() ?? ""; }
    static bool At(string scene) { return TestGame.RunUntil(() => Scene() == scene && !SceneManager.instance.IsChange); }
    static string Shown() { return Engine.ScreenText(); }
    static void Step(string tap, string scene)
    {
        Assert.True(TestGame.Tap(tap), tap);
        Assert.True(At(scene), "expected " + scene + ", at " + Scene() + Shown());
        Engine.RunFrames(200);
    }

    static MypageBannerIcon[] Banners()
    {
        return Object.FindObjectsOfType<MypageBannerIcon>().Where(b => b.LOAD && b.GetEventData() != null).ToArray();
    }

    // My Page's banner of that m_event row, tapped
    static void Banner(int id)
    {
        TestGame.AtMyPage();
        AppManager.instance.ClearSystemUI();
        Assert.True(TestGame.RunUntil(() => Banners().Any(b => b.GetEventData().id == id)));
        Assert.True(TestGame.Tap(Banners().First(b => b.GetEventData().id == id).name, 1));
        Assert.True(TestGame.RunUntil(() => Scene().StartsWith("21_") && !SceneManager.instance.IsChange));
        Engine.RunFrames(300);
    }

    // the spring event's My Page; until entered, through what the event's state leads to: its opening (unless My Page
    // already jumped to it), its top's entry with the prologue, the character choice
    static void EventMyPage()
    {
        Banner(11);
        for (int i = 0; i < 6 && Scene() != "21_EventMyPage"; i++)
        {
            if (!Entry.Contains(Scene())) Entry.Add(Scene());
            if (Scene() == "21_EventCharacterInfo") TestGame.Tap("Decide");
            var next = new Dictionary<string, string[]> {
                { "21_EventOP", new[] { "BtnNextScene", "21_EventTop" } }, { "21_EventTop", new[] { "Entry", "21_EventCharacterSelect" } },
                { "21_EventCharacterSelect", new[] { "Chara1", "21_EventCharacterInfo" } }, { "21_EventCharacterInfo", new[] { "OK", "21_EventMyPage" } } }[Scene()];
            Step(next[0], next[1]);
        }
        if (!Entry.Contains(Scene())) Entry.Add(Scene());
        Assert.Equal("21_EventMyPage", Scene());
    }

    static CIUserEvent User()
    {
        CIUserEvent u = null;
        new CEvent().GetEventUser(AppManager.instance, 1, r => u = r);
        return u;
    }

    static CIUserCharacterEvent Main()
    {
        CIUserCharacterEvent c = null;
        new CEvent().GetEventMainCharacter(AppManager.instance, 1, r => c = r);
        return c;
    }

    // what a purchase here costs, granted first through the game's debug API: the shared player keeps the jewels other tests left it
    static void Grant(int jewels)
    {
        bool done = false;
        new CDebug().addJewel(AppManager.instance, 2, jewels, r => done = r);
        Assert.True(TestGame.RunUntil(() => done));
    }

    static int Items(int id) { var i = new ModUserItem().FindByPK(id); return i == null ? 0 : i.value; }

    // three touching pieces of one kind (each within the game's reach, 1.2, of the one before), traced by a finger
    static List<EventTumu> Chain()
    {
        var all = Object.FindObjectsOfType<EventTumu>().Where(t => t.State == EventTumu.eTumuState.Move).ToList();
        System.Func<EventTumu, EventTumu, bool> near = (a, b) => a != b && a.TumuName == b.TumuName && Vector2.Distance(a.transform.position, b.transform.position) <= 1.2f;
        foreach (var a in all)
            foreach (var b in all.Where(x => near(a, x)))
                foreach (var c in all.Where(x => x != a && near(b, x)))
                    return new List<EventTumu> { a, b, c };
        return null;
    }
    static void Drag(IEnumerable<EventTumu> path)
    {
        Engine.Drag(string.Join(" ", path.Select(t => { var p = Camera.main.WorldToScreenPoint(t.transform.position); return (int)p.x + "," + (int)p.y; })));
    }

    static int Jewels()
    {
        CIUserProfile p = null;
        new CUser().getUserProfile(AppManager.instance, r => p = r);
        return p.free_stone + p.paid_stone;
    }

    [Fact]
    public void TheBannerLeadsThroughOpeningTopPrologueAndCharacterChoiceToTheEventMyPage()
    {
        EventMyPage();
        Assert.Equal(new[] { "21_EventTop", "21_EventCharacterSelect", "21_EventCharacterInfo", "21_EventMyPage" }, Entry.Where(s => s != "21_EventOP"));
        Assert.Equal(1, User().main_character_id);
        Assert.Contains("BtnEventEpisode", Shown());
        // the early-clear period (m_event_reward type 6: 72 hours from the entry) counts down in the header
        Assert.Contains("両エンドクリア特典終了まで\\n7", Shown());
    }

    [Fact]
    public void AnEventEpisodeIsReadAndItsProgressSaved()
    {
        EventMyPage();
        Assert.Equal(0, Main().story_progress);
        Step("BtnEventEpisode", "04_Story");
        Assert.True(At("04_StoryResult"));
        Assert.True(TestGame.RunUntil(() => Shown().Contains("春の訪れクリア")));
        Step("マイページに戻る", "21_EventMyPage");
        Assert.Equal(1, Main().story_progress);
        // the next one waits for its mission (100 event points): announced, then a tap shows it
        Step("BtnEventEpisode", "21_EventStoryMissionEvent");
        Step("TouchAnim", "21_EventStoryMission");
        Assert.Contains("Event累計スコアを100pt集めよう", Shown());
    }

    [Fact]
    public void ALetterIsBoughtAndReadAndOneCostingMoreJewelsThanHeldIsRefused()
    {
        Banner(12);
        if (Scene() == "21_EventOPTypeB") Step("BtnNextScene", "21_EventStoryMain");
        Grant(30);
        int jewels = Jewels();
        TestGame.Tap("Banner1/Buy");
        Assert.True(Shown().Contains("一通目の手紙"), Shown());
        TestGame.Tap("Decide");
        Assert.True(TestGame.RunUntil(() => Shown().Contains("購入しました")));
        Assert.Equal(jewels - 30, Jewels());
        Step("Read", "04_Story");
        Assert.True(At("21_EventStoryMain"));
        TestGame.Tap("Banner2/Buy");
        TestGame.Tap("Decide");
        Assert.True(TestGame.RunUntil(() => Shown().Contains("ジュエルが不足しています。")));
        Assert.Equal(jewels - 30, Jewels());
        TestGame.Tap("キャンセル");
    }
    [Fact]
    public void ALettersItemShopIsWhereItsBannerLeadsOnceTheOpeningIsSeenAndSellsForJewels()
    {
        Banner(12);
        if (Scene() == "21_EventOPTypeB") { Step("BtnNextScene", "21_EventStoryMain"); Banner(12); }
        Assert.Equal("21_EventBuySpecialItem", Scene());
        Grant(10);
        int jewels = Jewels(), drinks = Items(1);
        TestGame.Tap("ItemBase(Clone)", 120);
        Assert.Contains("トーク回復ドリンクを購入しますか？", Shown());
        TestGame.Tap("BtnBuy");
        Assert.True(TestGame.RunUntil(() => Shown().Contains("トーク回復ドリンクを購入しました")));
        Assert.Equal(jewels - 10, Jewels());
        Assert.Equal(drinks + 1, Items(1));
        TestGame.Tap("BuyPopup(Clone)/BtnClose");
    }

    [Fact]
    public void AnEventGameIsScoredSavedAndRanked()
    {
        EventMyPage();
        int before = User().game_total_point;
        Step("BtnEventGame", "21_EventGameTop");
        Random.InitState(7);
        Step("StartButton", "21_EventGame");
        var game = Object.FindObjectOfType<EventTumuTumuManager>();
        Assert.True(TestGame.RunUntil(() => game.GameState == EventTumuTumuManager.eMiniGameState.GameNow));
        Drag(Chain());
        Assert.True(TestGame.RunUntil(() => game.Score > 0, 200));
        // time up: the server adds the score to the event total and ranks the player
        Assert.True(TestGame.RunUntil(() => Shown().Contains("Value4 \""), 3000));
        int total = User().game_total_point;
        Assert.True(total > before);
        Assert.Contains("Value2 \"" + total + "\"", Shown());
        Assert.Contains("Value3 \"1位\"", Shown());
        Engine.RunFrames(600);
        Step("CloseButton", "21_EventGameTop");
        Step("RankingButton", "21_EventGameRanking");
        Assert.Contains("Text2 \"" + total + "pt\"", Shown());
    }

    [Fact]
    public void AnEventShopSetIsBoughtWithJewelsAndItsItemsGranted()
    {
        EventMyPage();
        Grant(30);
        int jewels = Jewels(), drinks = Items(101), points = User().game_total_point;
        Step("BtnEventShop", "21_EventShop");
        Step("Banner", "21_EventShopSetItem");
        TestGame.Tap("EventItemIcon(Clone)#1");
        Assert.Contains("_name \"イベント回復ドリンク\"", Shown());
        TestGame.Tap("購入する", 300);
        Assert.True(TestGame.RunUntil(() => Shown().Contains("購入しました")));
        Assert.Equal(jewels - 30, Jewels());
        Assert.Equal(drinks + 3, Items(101));
        // the set's point-up item is used at once: 100 event points
        Assert.Equal(points + 100, User().game_total_point);
        TestGame.Tap("OK");
    }

    [Fact]
    public void TheRankRewardsAreListedByRankFromTheEventRewards()
    {
        EventMyPage();
        Step("BtnEventInfo", "21_EventSpecialFavor");
        Engine.RunFrames(300);
        TestGame.Tap("Tab2");
        var shown = Shown();
        Assert.True(shown.Contains("Message \"参加特典\""), shown);
        Assert.Contains("Name \"パーティードレス\"", shown);
        Assert.Contains("RankName \"1位\"", shown);
        Assert.Contains("RankName \"2～10位\"", shown);
    }
    [Fact]
    public void AnEndedEventHasNoBannerAndItsPeriodCheckSendsThePlayerBackToMyPage()
    {
        TestGame.AtMyPage();
        Assert.True(TestGame.RunUntil(() => Banners().Any(b => b.GetEventData().id == 11)));
        // 冬のイベント (m_event 4, its banner 13) ended on 2020-12-31: no banner, and the running event is the one entered
        Assert.DoesNotContain(Banners(), b => b.GetEventData().id == 13);
        var events = EventManager.instance;
        Assert.Equal(1, events.NowEntryEvent);
        events.NowEntryEvent = 4;
        bool open;
        try { open = events.CheckEventPeriod(); } finally { events.NowEntryEvent = 1; }
        Assert.False(open);
        Assert.Contains("イベントの開催期間が過ぎています", Shown());
        Step("OK", "02_MyPage");
    }
    [Fact]
    public void TheStoryEndsAfterItsLastEpisodeWithTheEndingChosen()
    {
        EventMyPage();
        int points = User().game_total_point;
        Assert.True(points >= 100, "the mission of episode 1: 100 event points");
        // the mission met: its clear plays (a tap anywhere once TouchAnim shows), the list offers the next episode
        Step("BtnEventEpisode", "21_EventStoryMissionClear");
        Assert.True(TestGame.RunUntil(() => GameObject.Find("TouchAnim") != null));
        Engine.Drag("320,568");
        Assert.True(At("21_EventStoryMission") && TestGame.RunUntil(() => Shown().Contains("NextButton")));
        Step("NextButton", "04_Story");
        Assert.True(TestGame.RunUntil(() => Shown().Contains("桜並木クリア")));
        // past the last episode: the guide, then the choice; the happy end needs 500 points
        Step("次に進む", "21_EventSelectClear");
        Assert.Contains("TxtToHappyEnd \"" + (500 - points) + "pt\"", Shown());
        TestGame.Tap("BtnNormalEndActive");
        Step("OK", "21_EventEpisodeClear");
        Assert.Equal(1, Main().clear_flag);
        Step("Tap", "21_EventTop");
        Assert.Contains("SelectCharacter", Shown());
    }

    [Fact]
    public void TheStorysClearSheetMarksTheEndingsEachCharacterCleared()
    {
        EventMyPage();
        Step("BtnEventInfo", "21_EventSpecialFavor");
        Engine.Call("EventSpecialFavorManager.OpenClearPopup");
        Assert.True(TestGame.RunUntil(() => Object.FindObjectOfType<EventClearSheetPopup>() != null && Object.FindObjectOfType<EventClearSheetPopup>()._icon_obj[4]._image[0].sprite.name == "face_5"));
        var icons = Object.FindObjectOfType<EventClearSheetPopup>()._icon_obj.Select(i => string.Join(" ", i._image.Select(m => m.sprite.name))).ToArray();
        // sprite 1: cleared; 桐生蓮 (character 1) took the normal ending (TheStoryEnds…), the others none
        Assert.Equal(new[] { "face_1 he_2 ne_1", "face_2 he_2 ne_2" }, icons.Take(2));
        TestGame.Tap("ClearSheet(Clone)/Close");
    }

    [Fact]
    public void WhileTheEventRunsTheGlobalMenuShowsItsButtonsInPlaceOfMyPages()
    {
        EventMyPage();
        TestGame.AtMyPage();
        AppManager.instance.ClearSystemUI();
        TestGame.Tap("TopMenu", 120);
        Assert.Null(GameObject.Find("menu_btn_mypage"));
        Assert.True(TestGame.Tap("EventBtn/EventMyPage", 1));
        Assert.True(At("21_EventMyPage"));
    }
}
