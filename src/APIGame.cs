/// <summary>
/// 想定する順番
/// 
///	Game/StartGame	ミニゲーム開始
/// Game/SaveResult	ミニゲーム結果記録
/// Game/GetRankInfo	ランク情報取得
/// Game/GetThisWeekRankingInfo	ランキングリスト情報取得(今週)
/// Game/GetLastWeekRankingInfo	ランキングリスト情報取得(先週)
/// </summary>
public class APIGame : APIBase
{
    /// <summary>
    /// Game-controller wrappers. Each passes a null third argument, so these methods supply no
    /// score or week, and each returns isHttpSuccess read after HttpRequest. APIEvent sends
    /// Event-specific actions such as StartEventGame under its own controller.
    /// </summary>
    private const string ControllerID = "Game";

    /// <summary>
    /// Request on the server to get information to play the Game.
    /// <para>ミニゲーム開始</para>
    /// </summary>
    public bool StartGame()
    {
        var actionID = "StartGame";

        this.HttpRequest(ControllerID, actionID, null);
        return isHttpSuccess;
    }

    /// <summary>
    /// Request on the server to save result of the Game.
    /// </summary>
    public bool SaveResult()
    {
        var actionID = "SaveResult";

        this.HttpRequest(ControllerID, actionID, null);
        return isHttpSuccess;
    }

	/// <summary>
	/// Request to get list rank info game.(Top player list)
	/// </summary>
	public bool GetRankInfo()
	{
		// Same method name as APIEvent.GetRankInfo, which sends GetEventRankInfo instead.
		var actionID = "GetRankInfo";

		this.HttpRequest(ControllerID, actionID, null);
		return isHttpSuccess;
    }

    /// <summary>
    /// Request to get Information rank in this week.
    /// </summary>
    public bool GetThisWeekRankingInfo()
    {
        // This week and last week are two separate actions, not one action with a parameter.
        var actionID = "GetThisWeekRankingInfo";

        this.HttpRequest(ControllerID, actionID, null);
        return isHttpSuccess;
    }

    /// <summary>
    /// Request to get Information rank in last week.
    /// </summary>
    public bool GetLastWeekRankingInfo()
    {
        // Only the action string differs from GetThisWeekRankingInfo.
        var actionID = "GetLastWeekRankingInfo";

        this.HttpRequest(ControllerID, actionID, null);
        return isHttpSuccess;
    }
}
