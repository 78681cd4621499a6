/// <summary>
/// 想定する順番
/// 
/// Item/UseItem	アイテムを使用
/// </summary>
public class APIItem : APIBase
{
    private const string ControllerID = "Item";

    /// <summary>
    /// アイテムを使用
    /// </summary>
    public bool UseItem()
    {
        // Sends UseItem with a null third argument, so the item to use is not passed here; returns
        // isHttpSuccess.
        var actionID = "UseItem";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
}
