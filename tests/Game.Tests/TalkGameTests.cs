using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core.Base;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TalkGameTests : IDisposable
{
    static bool Shows(string text) { return Engine.ScreenText(true).Contains(text); }
    static bool At(string scene) { return TestGame.RunUntil(() => TestGame.Scene() == scene && !CachedMonoSingleton<SceneManager>.instance.IsChange); }
    static bool Active(string name) { var go = GameObject.Find(name); return go != null && go.activeInHierarchy; }

    // the story progress the debug tool sets (Talk opens at the end of chapter 1, progress 5); the player's own is put back
    // after the test (at 5 or more My Page would start the events' openings)
    int progressBefore = -1;
    void Progress(int progress)
    {
        if (progressBefore < 0) new CUser().getMainCharacter(null, r => progressBefore = r.story_progress);
        bool done = false;
        new CDebug().SetStoryProgress(AppManager.instance, progress, r => done = r);
        Assert.True(TestGame.RunUntil(() => done));
    }
    public void Dispose()
    {
        // the popups a test leaves open (a refusal, a failed step's) are closed
        foreach (var popup in UnityEngine.Object.FindObjectsOfType<UIPopupWindow>()) popup.Close();
        if (progressBefore >= 0) Progress(progressBefore);
    }
    static int TalkVitality() { return DataCommon.getTalkCurrentData(new ModUserProfile().TalkVitality, new ModUserProfile().TalkVitalityUpdate)[0]; }
    static int GameVitality() { return DataCommon.getGameCurrentData(new ModUserProfile().GameVitality, new ModUserProfile().GameVitalityUpdate)[0]; }
    // a point back the way the game's item flow gives it: a recovery drink bought in the shop and used; its price (10 jewels,
    // 200 stars) first given by the debug tool, so that the player's money stays as the other tests expect it
    static void Recover(int shopId, int itemId, Constants.ITEM_EFECT_TYPE effect)
    {
        bool used = false;
        Action<bool> buy = paid => new CShop().buyGameShopItem(AppManager.instance, new List<DataSet> { new DataSet { id = shopId, value = 1 } },
            r => new CItem().useItem(AppManager.instance, itemId, effect, 1, new ModUserProfile().MainCharacterId, ok => used = ok));
        if (shopId == 103) new CDebug().addJewel(AppManager.instance, 0, 10, buy); else new CDebug().addStar(AppManager.instance, 200, buy);
        Assert.True(TestGame.RunUntil(() => used));
    }
    static void TalkPoints(int atLeast) { while (TalkVitality() < atLeast) Recover(103, 1, Constants.ITEM_EFECT_TYPE.RECOVER_TALK_VITALITY); }
    static void GamePoints(int atLeast) { while (GameVitality() < atLeast) Recover(105, 2, Constants.ITEM_EFECT_TYPE.RECOVER_GAME_VITALITY); }
    static int TalkPoint(int character)
    {
        int point = -1;
        new CTalk().GetCharacterTalkPoint(AppManager.instance, new ModUserProfile().MainCharacterId, character, r => point = r[0].talk_point);
        return point;
    }

    // ---------- talk ----------
    static bool tutorialRan;
    void ToTalkTop()
    {
        TestGame.AtMyPage();
        Progress(5);
        TalkPoints(2);
        CachedMonoSingleton<AppManager>.instance.menu_btn_talk();
        Assert.True(At("05_TalkTop") && TestGame.RunUntil(() => Active("TapArea") || GameObject.Find("Icon_2") != null));
        // the tutorial leaves the page of its talk (talk 2); the left arrow's page lists 陽向 (Icon_2)
        if (Active("TapArea")) { Tutorial(); Engine.Call("TalkTopManager.ArrowClick", "-1"); }
        Assert.True(TestGame.RunUntil(() => GameObject.Find("Icon_2") != null && GameObject.Find("TalkTutorialManager(Clone)") == null));
    }
    // one answer while message n (from 1) shows, then the result button
    static void Answer(int n, string response)
    {
        Assert.True(TestGame.RunUntil(() => UnityEngine.Object.FindObjectsOfType<MessageBase>().Length == 2 * n - 1 && GameObject.Find("MessageButton_1").GetComponent<Button>().interactable));
        Assert.True(Engine.Call("TalkScene.SendMessage", response));
    }
    static void Result()
    {
        Assert.True(TestGame.RunUntil(() => Active("ResultButton") && GameObject.Find("ResultButton").GetComponent<Button>().interactable));
        Engine.Call("MessageManager.OnClicResult");
        Assert.True(TestGame.RunUntil(() => Shows("Talk結果")));
        // the first talk of the day also clears a daily mission: its popup opens after the result and is closed first
        if (TestGame.RunUntil(() => Shows("デイリーミッションクリア!"), 200)) { Engine.RunFrames(30); TestGame.Tap("OK"); }
    }
    // the first visit's tutorial: guide taps, a talk with the marked character, its side story, back to the page and its complete sheet
    static void Tutorial()
    {
        tutorialRan = true;
        for (int i = 0; i < 4; i++) TestGame.Tap("TapArea", 30);
        TestGame.Tap("Icon_1/uiButton");
        Assert.True(At("05_Talk") && TestGame.RunUntil(() => Active("TapArea")));
        TestGame.Tap("TapArea", 1);
        Answer(1, "1");
        Result();
        TestGame.Tap("TapArea", 30);
        TestGame.Tap("カレ目線ストーリーを読む");
        Assert.True(At("04_Story"), Engine.ScreenText());
        // read by taps; the side story's title card (04_StorySidestory, stacked twice) closes on a touch of the screen
        for (int i = 0; i < 100 && TestGame.Scene() != "05_TalkTop"; i++)
            if (TestGame.Scene() == "04_StorySidestory") { Engine.RunFrames(90); Engine.Drag("320,568"); Engine.RunFrames(30); }
            else TestGame.Tap("nextCollider", 30);
        Assert.True(At("05_TalkTop") && TestGame.RunUntil(() => Active("TapArea")));
        for (int i = 0; i < 40 && GameObject.Find("TalkTutorialManager(Clone)") != null; i++)
            TestGame.Tap(Active("SheetButton(Clone)") && GameObject.Find("SheetButton(Clone)").transform.parent != null ? "SheetButton(Clone)" : "TapArea", 60);
        Assert.Equal(20, CHash.Get<int>("TALK_TUTORIAL_STATUS"));
    }

    [Fact]
    public void TheFirstTalkVisitRunsTheTutorialAndTheTalkPageListsCharactersWithTheirPoints()
    {
        ToTalkTop();
        Assert.True(tutorialRan && new ModUserCharacter().FindAll("side_tutorial_clear = 1").Count > 0);
        // the bar shows one point per Item_off turned off, the countdown the time to the next point
        int shown = GameObject.Find("TalkBar/Points").transform.Cast<Transform>().Count(p => !p.Find("Item_off").gameObject.activeSelf);
        Assert.Equal(TalkVitality(), shown);
        Assert.Matches(@"\d\d:\d\d:\d\d", GameObject.Find("TalkBar/Countdown").GetComponent<Text>().text);
    }

    [Fact]
    public void ATalkRunsToItsResultWhichTheServerRecords()
    {
        ToTalkTop();
        int vitality = TalkVitality(), before = TalkPoint(2);
        TestGame.Tap("Icon_2/uiButton");
        Assert.True(At("05_Talk"));
        Answer(1, "1");
        Result();
        // message 1 of 陽向's talk (point_id 3): response 1 gives 3 talk points (m_talk_msg_point)
        Assert.Equal(before + 3, TalkPoint(2));
        Assert.True(Shows(string.Format("\"{0}→{1}\"", before, before + 3)));
        Assert.Equal(vitality - 1, TalkVitality());
    }

    [Fact]
    public void TheAnswersGivenChangeTheTalkPoints()
    {
        TestGame.AtMyPage();
        TalkPoints(2);
        var gained = new List<int>();
        foreach (int response in new[] { 1, 2 })
        {
            CIUserTalkResultInfo result = null;
            new CTalk().StartTalk(AppManager.instance, 1, 1, start =>
                new CTalk().setTalkResult(AppManager.instance, start.talk_key, new List<TalkResponseInfo> { new TalkResponseInfo { talkMsgIndex = 1, talkResponseIndex = response } }, r => result = r));
            Assert.True(TestGame.RunUntil(() => result != null));
            gained.Add(result.after_talk_point - result.before_talk_point);
        }
        Assert.Equal(new[] { 5, 1 }, gained);
    }

    [Fact]
    public void ATalkWithAnotherCharacterRaisesTheMainCharactersLoveAsTheResultShows()
    {
        TestGame.AtMyPage();
        TalkPoints(1);
        // a talk with 陽向 (talk 1) raises the main character's love by the result's gain, as the result popup shows it
        CIUserCharacter main = null;
        new CUser().getMainCharacter(null, r => main = r);
        Assert.NotEqual(2, main.id);
        int before = main.favorability;
        CIUserTalkResultInfo result = null;
        new CTalk().StartTalk(AppManager.instance, 1, 2, start =>
            new CTalk().setTalkResult(AppManager.instance, start.talk_key, new List<TalkResponseInfo> { new TalkResponseInfo { talkMsgIndex = 1, talkResponseIndex = 1 } }, r => result = r));
        Assert.True(TestGame.RunUntil(() => result != null));
        Assert.True(result.after_favorability > result.before_favorability);
        new CUser().getMainCharacter(null, r => main = r);
        Assert.Equal(before + result.after_favorability - result.before_favorability, main.favorability);
    }

    [Fact]
    public void TalkAndGamePointsComeBackOneEveryTwentyMinutesUpToFive()
    {
        int now = DataCommon.getCurrentUnixTime();
        Assert.Equal(new[] { 2, 1200 - 2500 % 1200 }, DataCommon.getTalkCurrentData(0, now - 2500));
        Assert.Equal(5, DataCommon.getTalkCurrentData(4, now - 100000)[0]);
        Assert.Equal(new[] { 1, 1200 - 1300 % 1200 }, DataCommon.getGameCurrentData(0, now - 1300));
    }

    [Fact]
    public void TalkingWithNoTalkPointsIsRefused()
    {
        ToTalkTop();
        // talk until none is left (the server's StartTalk answers result_code 3 then; each result refreshes the profile)
        for (int code = 0; code == 0; )
        {
            CIUserTalkResultInfo done = null;
            new CTalk().StartTalk(AppManager.instance, 1, 2, r =>
            {
                code = (int)r.result_code;
                if (code == 0) new CTalk().setTalkResult(AppManager.instance, r.talk_key, new List<TalkResponseInfo> { new TalkResponseInfo() }, x => done = x);
                else done = new CIUserTalkResultInfo();
            });
            Assert.True(TestGame.RunUntil(() => done != null));
        }
        Assert.Equal(0, TalkVitality());
        TestGame.Tap("Icon_2/uiButton");
        Assert.True(TestGame.RunUntil(() => Shows("体力が足りません")));
        Assert.Equal("05_TalkTop", TestGame.Scene());
        TalkPoints(1);
    }

    // ---------- mini game ----------
    static void ToGameTop()
    {
        TestGame.AtMyPage();
        GamePoints(1);
        CachedMonoSingleton<AppManager>.instance.menu_btn_game();
        Assert.True(At("10_MiniGame_Top") && TestGame.RunUntil(() => Shows("累計Score")));
    }
    static List<Tumu> Pieces() { return UnityEngine.Object.FindObjectsOfType<Tumu>().Where(t => t.State == Tumu.eTumuState.Move).ToList(); }
    static float Dist(Tumu a, Tumu b) { return Vector2.Distance(a.transform.position, b.transform.position); }
    // three touching pieces of one kind (each within MiniGameGlobalValue.LINE_DIST of the one before)
    static List<Tumu> Chain()
    {
        var all = Pieces();
        foreach (var a in all)
            foreach (var b in all.Where(x => x != a && x.TumuName == a.TumuName && Dist(a, x) <= MiniGameGlobalValue.LINE_DIST))
                foreach (var c in all.Where(x => x != a && x != b && x.TumuName == a.TumuName && Dist(b, x) <= MiniGameGlobalValue.LINE_DIST))
                    return new List<Tumu> { a, b, c };
        return null;
    }
    static void Drag(IEnumerable<Tumu> path)
    {
        Engine.Drag(string.Join(" ", path.Select(t => { var p = Camera.main.WorldToScreenPoint(t.transform.position); return (int)p.x + "," + (int)p.y; })));
    }
    static TumuTumuManager StartGame()
    {
        ToGameTop();
        UnityEngine.Random.InitState(7);
        Engine.Call("MiniGameTopManager.StartGame");
        Assert.True(At("10_MiniGame"));
        var game = CachedMonoSingleton<TumuTumuManager>.instance;
        Assert.True(TestGame.RunUntil(() => game.GameState == TumuTumuManager.eMiniGameState.GameNow && !Active("StateText")));
        return game;
    }

    [Fact]
    public void ATracedChainClearsScoresAndGoesToTheServerWhenTheTimeRunsOut()
    {
        var game = StartGame();
        var chain = Chain();
        Drag(chain);
        // the three go back to the piece pool (and fall in again as new pieces); three score 100
        Assert.True(TestGame.RunUntil(() => game.Score >= 99.9 && GameObject.Find("Score").GetComponent<Text>().text == "100pt", 200));
        // time up: the result shows this week's best and the rank the server computed from the saved score
        Assert.True(TestGame.RunUntil(() => Shows("MONEY \""), 1500));
        CIUserGameRankInfo rank = null;
        new CMiniGame().GetRankInfo(AppManager.instance, r => rank = r);
        Assert.True(TestGame.RunUntil(() => rank != null) && rank.week_best_score >= 100);
        Assert.True(Shows("THIS_WEEK_HIGH_SCORE \"" + rank.week_best_score + "pt\"") && Shows("RANKING \"" + rank.week_rank + "位\""));
    }

    [Fact]
    public void ChainsOfTwoOrOfMixedKindsDoNotClearAndLongerChainsScoreMore()
    {
        var game = StartGame();
        var chain = Chain();
        Drag(chain.Take(2));
        var other = Pieces().First(t => t.TumuName != chain[0].TumuName && Dist(t, chain[1]) <= MiniGameGlobalValue.LINE_DIST);
        Drag(new[] { chain[0], chain[1], other });
        Engine.RunFrames(60);
        Assert.True(chain.All(t => t.gameObject.activeSelf) && game.Score == 0);
        // the chain bonus: 3 -> 100, 4 -> 250, 5 -> 550, 6 -> 1000, then 800 for each piece over five
        var bonus = typeof(TumuTumuManager).GetMethod("ChainBonus", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.Equal(new[] { 0, 100, 250, 550, 1000, 1600, 2400 }, new[] { 2, 3, 4, 5, 6, 7, 8 }.Select(n => (int)bonus.Invoke(game, new object[] { n })));
    }

    [Fact]
    public void RankingsListTheWeeksScoresAndTheRewardsByRank()
    {
        ToGameTop();
        Engine.Call("MiniGameTopManager.ChangeSceneToGameRanking");
        // the player's own row heads the list; the rows below are the server's ranking of the week
        Assert.True(At("10_MiniGame_Ranking") && TestGame.RunUntil(() => Shows("RankingPlayerRow(Clone)")));
        CIUserGameRankInfo mine = null;
        new CMiniGame().GetRankInfo(AppManager.instance, r => mine = r);
        Assert.True(TestGame.RunUntil(() => mine != null) && Shows("NAME \"" + mine.user_name + "\""));
        Engine.Call("MiniGameRanking.PushRankButton");
        Assert.True(At("10_MiniGame_RankingItem") && TestGame.RunUntil(() => Shows("RankingItemRow(Clone)")));
        Assert.True(Shows("\"1位～\"") && Shows("\"スター\""));
    }

    [Fact]
    public void PlayingWithNoGamePointsIsRefused()
    {
        ToGameTop();
        // start games until none is left (result_code 4), saving each as given up (which refreshes the profile)
        for (int code = 0; code == 0; )
        {
            CIUserGameRankInfo done = null;
            new CMiniGame().StartMiniGame(AppManager.instance, r =>
            {
                code = (int)r.result_code;
                if (code == 0) new CMiniGame().SaveGameResult(AppManager.instance, r.game_key, 0, 0, x => done = x);
                else done = new CIUserGameRankInfo();
            });
            Assert.True(TestGame.RunUntil(() => done != null));
        }
        Assert.Equal(0, GameVitality());
        Engine.Call("MiniGameTopManager.StartGame");
        Assert.True(TestGame.RunUntil(() => Shows("体力が足りません")));
        Assert.Equal("10_MiniGame_Top", TestGame.Scene());
        GamePoints(1);
    }
}
