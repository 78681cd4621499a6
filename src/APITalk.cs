/// <summary>
/// 想定する順番
/// 
/// Talk/StartTalk	会話開始
/// Talk/SetResult	会話結果記録
/// </summary>
public class APITalk : APIBase
{
    /// <summary>
    /// StartTalk and SetResult both use this controller with a null third argument and return
    /// isHttpSuccess after the call.
    /// </summary>
    private const string ControllerID = "Talk";
    /// <summary>
    /// 会話開始
    /// </summary>
    public bool StartTalk()
    {
        var actionID = "StartTalk";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
    /// <summary>
    /// 会話結果記録
    /// </summary>
    public bool SetResult()
    {
        // SetResult passes no result data itself, because the third argument is null.
        var actionID = "SetResult";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
}
