/// <summary>
/// 想定する順番
/// 
/// Album/OpenItem	アイテムを開く
/// Album/FinishShow	ショー再生終了
/// </summary>
public class APIAlbum : APIBase
{
    /// <summary>
    /// Every Album action goes to this controller with a null third argument, and each returns
    /// isHttpSuccess as read right after HttpRequest.
    /// </summary>
    private const string ControllerID = "Album";

    /// <summary>
    /// アイテムを開く
    /// </summary>
    public bool OpenItem()
    {
        var actionID = "OpenItem";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }

    /// <summary>
    /// ショー再生終了
    /// </summary>
    public bool closeShow()
    {
        // closeShow sends the FinishShow action.
        var actionID = "FinishShow";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
}
