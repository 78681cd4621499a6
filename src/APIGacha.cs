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
        // The chosen gacha and the draw count travel in SendJson ({"id", "count"}, set by CGacha); the
        // null third argument is the session id. Success is read from isHttpSuccess.
        var actionID = "Run";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
}
