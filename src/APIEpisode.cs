/// <summary>
/// 想定する順番
/// 
/// Episode/GetNextProgress	次回の進捗情報を取得
/// Episode/SaveProgress	進捗情報を保存
/// Episode/GetEndingStory	エピローグストーリー取得
/// Episode/BuyMissionItem	購入処理
/// </summary>
public class APIEpisode : APIBase
{
    /// <summary>
    /// Each method sends one Episode action with a null third argument and returns isHttpSuccess as
    /// it stands after HttpRequest.
    /// </summary>
    private const string ControllerID = "Episode";

    /// <summary>
    /// 次回の進捗情報を取得
    /// </summary>
    public bool GetNextProgress()
    {
        var actionID = "GetNextProgress";

        // APIEvent has methods with the same names that send Event-prefixed actions, such as
        // GetEventNextProgress, to the Event controller.
        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
    /// <summary>
    /// 進捗情報を保存
    /// </summary>
    public bool SaveProgress()
    {
        var actionID = "SaveProgress";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
    /// <summary>
    /// エピローグストーリー取得
    /// </summary>
    public bool GetEndingStory()
    {
        // Sends GetEndingStory; the Event version sends GetEventEndingStory.
        var actionID = "GetEndingStory";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
    /// <summary>
    /// 購入処理
    /// </summary>
    public bool BuyMissionItem()
    {
        // Sends BuyMissionItem, while APIEvent.BuyMissionItem sends BuyEventMissionItem.
        var actionID = "BuyMissionItem";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
}
