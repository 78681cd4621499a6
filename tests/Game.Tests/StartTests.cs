using System.Linq;
using Core.Base;
using UnityEngine;
using Xunit;

/// <summary>The first run (title to My Page) and a second start, through the game's own classes against the server stand-in.</summary>
public class StartTests
{
    [Fact]
    public void TitleTapRegistersTheUserAndStartsThePrologue()
    {
        TestGame.AtMyPage();
        Assert.Equal(new[] { "01_Title", "04_Story", "18_PrologFitting" }, TestGame.FirstRun.Take(3));
        Assert.Equal(1, CHash.Get<int>(chash_key.USER_REGIST_FLAG));
        CIUserProfile profile = null;
        new CUser().getUserProfile(AppManager.instance, p => profile = p);
        Assert.True(TestGame.RunUntil(() => profile != null));
        Assert.Equal(Utiles.getUserID(), profile.user_id);
        Assert.False(string.IsNullOrEmpty(profile.user_id));
    }

    [Fact]
    public void AnEmptyNameIsRefusedAndTheChoiceCanBeRetried()
    {
        TestGame.AtMyPage();
        Assert.Contains(TestGame.FirstRun, s => s.Contains("名前登録エラー"));
        Assert.Equal("04_Story", TestGame.FirstRun[TestGame.FirstRun.FindIndex(s => s.Contains("名前登録エラー")) + 1]);
    }

    [Fact]
    public void NamesThatAreEmptyOrSpacedAreNotGiven()
    {
        TestGame.Boot();
        var p = Object.Instantiate(Resources.Load<GameObject>("characterSelector.firstSetPlayerName")).GetComponent<FirstPlayerName>();
        p.LastNameInput.text = "山 田";
        p.FirstNameInput.text = "花子";
        Assert.Null(p.GetNames());
        p.LastNameInput.text = "山田";
        Assert.Equal(new[] { "花子", "山田" }, p.GetNames());
        Object.DestroyImmediate(p.gameObject);
    }

    [Fact]
    public void MyPageShowsTheTypedNameAndTheChosenCharacter()
    {
        TestGame.AtMyPage();
        Assert.Equal("02_MyPage", TestGame.Scene());
        Assert.Equal((int)TutorialManager.eTutorialSate.End, CHash.Get<int>(chash_key.PROLOGUE_CLEAR_FLAG));
        int chara = 0;
        new CUser().getMainCharacter(AppManager.instance, c => chara = c.id);
        Assert.Equal(1, chara);
        Assert.True(TestGame.Tap("TopMenu"));
        Assert.True(TestGame.Tap("menu_btn_info", 120));
        string screen = Engine.ScreenText();
        Assert.Contains("\"" + TestGame.LastName + "\"", screen);
        Assert.Contains("\"" + TestGame.FirstName + "\"", screen);
        // a name the server refuses (a blank of another width, which the window lets through) is not reported as registered
        Engine.Type("FirstNameBase", "\u2003");
        TestGame.Tap("CommonWindow(Clone)/OK", 200);
        Assert.DoesNotContain("登録完了", Engine.ScreenText());
        AppManager.instance.ClearSystemUI();
        TestGame.Tap("close");
        // the daily missions' window, opened right after a long frame (a third of a second), still closes
        Time.timeScale = 10;
        Engine.RunFrames(1);
        TestGame.Tap("DailyMissionIcon", 0);
        bool opened = TestGame.RunUntil(() => Engine.ScreenText().Contains("CloseButton"), 300);
        Time.timeScale = 1;
        Assert.True(opened);
        TestGame.Tap("CloseButton", 60);
        Assert.DoesNotContain("CloseButton", Engine.ScreenText());
    }

    [Fact]
    public void ANewPlayerWhoChoosesAnotherCharacterReadsHisFirstEpisodeAndReachesMyPage()
    {
        TestGame.AtMyPage();
        // a new player (a start of the player with a new data folder) choosing 早瀬律 (Chara1, character 4)
        string output = TestGame.SecondStart("call TitleScene.Next\nframes 300\ntap skip\nframes 900\ntap 1001\ntap 1101\ntap 1301\ntap 1201\ntap BtnOk\nframes 600\n"
            + "tap skip\nframes 900\ntap Chara1\ntap CharaButton\ntype LastNameInput 山田\ntype FirstNameInput 花子\ntap さっそく恋をする\nframes 900\ntap OK\ntap マイページに戻る\nframes 900\nquit\n", true);
        var scenes = output.Split('\n').Where(l => l.StartsWith("[ChangeScene]")).Select(l => l.Substring(13).Trim()).SkipWhile(s => s != "20_SelectChara").ToArray();
        Assert.True(scenes.SequenceEqual(new[] { "20_SelectChara", "04_Story", "04_StoryResult", "02_MyPage" }), output);
        Assert.DoesNotContain("[Exception]", output);
        Assert.DoesNotContain("[Error]", output);
    }

    [Fact]
    public void ASecondStartGoesFromTheTitleStraightToMyPage()
    {
        TestGame.AtMyPage();
        // a second start of the player with (a copy of) the same data folder; the game's log shows the scene changes
        string output = TestGame.SecondStart("call TitleScene.Next\nframes 1500\nquit\n");
        var scenes = output.Split('\n').Where(l => l.StartsWith("[ChangeScene]")).Select(l => l.Substring(13).Trim()).ToArray();
        Assert.True(scenes.SequenceEqual(new[] { "01_Title", "13_Init", "02_MyPage" }), output);
    }
}
