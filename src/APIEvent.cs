/// <summary>
/// 想定する順番
/// 
/// Event/EntryEvent	イベントへのエントリー処理
/// Event/SelcectCharacter	キャラクターを選択
/// Event/StartGame	ミニゲーム開始
/// Event/SaveResult	ミニゲーム結果記録
/// Event/GetRankInfo	ランク情報取得
/// Event/GetEventRankingList	ランキングリスト情報取得
/// Event/GetNextProgress	次回の進捗情報を取得
/// Event/SaveProgress	進捗情報を保存
/// Event/GetEndingStory	エピローグストーリー取得
/// Event/BuyMissionItem	購入処理
/// Event/BuyEventItems	イベントアイテム購入処理
/// </summary>
public class APIEvent : APIBase
{
    /// <summary>
    /// Each method sends one Event action with a null third argument and returns isHttpSuccess read
    /// after HttpRequest. Several methods send an action string that differs from their name,
    /// usually with Event added.
    /// </summary>
    private const string ControllerID = "Event";

    /// <summary>
    /// イベントへのエントリー処理
    /// </summary>
    public bool EntryEvent()
    {
        // EntryEvent's action equals its name; APIUser.GetUserEvent reads the user's event state
        // on the User controller.
        var actionID = "EntryEvent";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }

    public bool SelcectCharacter()
    {
        // SelcectCharacter sends SelectEventCharacter, not the method name.
        var actionID = "SelectEventCharacter";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
    public bool StartGame()
    {
        // Sends StartEventGame, while APIGame.StartGame sends StartGame to the Game controller.
        var actionID = "StartEventGame";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }

    public bool SaveResult()
    {
        // Sends SaveEventGameResult rather than SaveResult.
        var actionID = "SaveEventGameResult";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }

    public bool GetRankInfo()
    {
        // Sends GetEventRankInfo; APIGame.GetRankInfo is the Game-controller counterpart.
        var actionID = "GetEventRankInfo";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }

    public bool GetEventRankingList()
    {
        // The action equals the method name; APIGame instead splits rankings into this-week and
        // last-week actions.
        var actionID = "GetEventRankingList";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }

    public bool GetNextProgress()
    {
        // Sends GetEventNextProgress; APIEpisode.GetNextProgress sends GetNextProgress to Episode.
        var actionID = "GetEventNextProgress";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }

    public bool SaveProgress()
    {
        // Sends SaveEventProgress.
        var actionID = "SaveEventProgress";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }

    public bool GetEndingStory()
    {
        // Sends GetEventEndingStory.
        var actionID = "GetEventEndingStory";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }

    public bool BuyMissionItem()
    {
        // Sends BuyEventMissionItem, a separate action from BuyEventItems below.
        var actionID = "BuyEventMissionItem";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }

    public bool BuyEventItems()
    {
        // The action equals the method name.
        var actionID = "BuyEventItems";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }


}
