/// <summary>
/// 想定する順番
/// 
/// Shop/Buy	商品を購入
/// Shop/Purchase	アプリ内課金
/// </summary>
public class APIShop : APIBase
{
    /// <summary>
    /// Buy and Purchase both go to this controller with a null third argument and return
    /// isHttpSuccess read after HttpRequest.
    /// </summary>
    private const string ControllerID = "Shop";

    /// <summary>
    /// 商品を購入
    /// </summary>
    public bool Buy()
    {
        var actionID = "Buy";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
    /// <summary>
    /// アプリ内課金
    /// </summary>
    public bool Purchase()
    {
        // Purchase is its own action, separate from Buy.
        var actionID = "Purchase";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
}
