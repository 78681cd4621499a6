/// <summary>
/// 想定する順番
/// 
/// Debug/AddUserJewel	ジュエルを追加(精算用)
/// Debug/AddUserTicket	チケットを追加(精算用)
/// Debug/AddUserStar	スペシャルチケットを追加(精算用)
/// Debug/SendPresent	プレゼントを送る(テスト用)
/// Debug/SetStoryProgress	ストーリー進捗ステータスを更新
/// Debug/SetLoginDay	ログイン日を設定
/// Debug/SetEventStoryProgress	イベントストーリー進捗ステータスを更新
/// </summary>
public class APIDebug : APIBase
{

    /// <summary>
    /// Every Debug action is sent to this controller with a null third argument, so these wrappers
    /// supply no amount, target or date, and each returns isHttpSuccess read after HttpRequest.
    /// </summary>
    private const string ControllerID = "Debug";
    /// <summary>
    /// ジュエルを追加(精算用)
    /// </summary>
    public bool AddUserJewel()
    {
        // AddUserJewel, AddUserTicket and AddUserStar are three separate actions, one request
        // each.
        var actionID = "AddUserJewel";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
    /// <summary>
    /// チケットを追加(精算用)
    /// </summary>
    public bool AddUserTicket()
    {
        var actionID = "AddUserTicket";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    /// <summary>
    /// スペシャルチケットを追加(精算用)
    /// </summary>
    public bool AddUserStar()
    {
        var actionID = "AddUserStar";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    /// <summary>
    /// プレゼントを送る(テスト用)
    /// </summary>
    public bool SendPresent()
    {
        // Sends SendPresent; APIUser.GetUserPresent reads presents through GetPresentList.
        var actionID = "SendPresent";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
    /// <summary>
    /// ストーリー進捗ステータスを更新
    /// </summary>
    public bool SetStoryProgress()
    {
        // Sends SetStoryProgress to Debug, separate from APIEpisode's SaveProgress on the Episode
        // controller.
        var actionID = "SetStoryProgress";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
    /// <summary>
    /// ログイン日を設定
    /// </summary>
    public bool SetLoginDay()
    {
        // No day value is passed, because the third argument is null.
        var actionID = "SetLoginDay";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }

    /// <summary>
    /// イベントストーリー進捗ステータスを更新
    /// </summary>
    public bool SetEventStoryProgress()
    {
        // The event counterpart of SetStoryProgress; APIEvent sends SaveEventProgress to the Event
        // controller.
        var actionID = "SetEventStoryProgress";

        this.HttpRequest(ControllerID, actionID, null);
        return isHttpSuccess;
    }


}
