/// <summary>
/// 想定する順番
/// 
/// Furniture/Sell	家具を売却
/// Furniture/Change	家具を設置
/// </summary>
public class APIFurniture : APIBase
{
    /// <summary>
    /// Uses the same Sell and Change action names as APICloset; this controller ID alone tells the
    /// two apart.
    /// </summary>
    private const string ControllerID = "Furniture";

    /// <summary>
    /// 家具を売却
    /// </summary>
    public bool Sell()
    {
        var actionID = "Sell";

        // No payload is passed, and the bool result is isHttpSuccess read after HttpRequest.
        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
    /// <summary>
    /// 家具を設置
    /// </summary>
    public bool Change()
    {
        var actionID = "Change";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
}
