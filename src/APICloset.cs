/// <summary>
/// 想定する順番
/// 
/// Closet/Sell	クローゼットを売却
/// Closet/Change	クローゼットを設置
/// </summary>
public class APICloset : APIBase
{
    /// <summary>
    /// Sell and Change both target this controller with a null third argument, and their only
    /// result is isHttpSuccess read after the call.
    /// </summary>
    private const string ControllerID = "Closet";

    /// <summary>
    /// クローゼットを売却
    /// </summary>
    public bool Sell()
    {
        var actionID = "Sell";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
    /// <summary>
    /// クローゼットを設置
    /// </summary>
    public bool Change()
    {
        // Same action name as in APIFurniture; only the controller ID differs.
        var actionID = "Change";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
}
