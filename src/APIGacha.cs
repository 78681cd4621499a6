/// <summary>
/// 想定する順番
/// 
/// Gacha/Run	ガチャを引く
/// </summary>
public class APIGacha : APIBase
{
    private const string ControllerID = "Gacha";

    /// <summary>
    /// ガチャを引く
    /// </summary>
    public bool Run()
    {
        // Run is sent with a null third argument, so this call chooses no gacha, and success is
        // read from isHttpSuccess.
        var actionID = "Run";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
}
