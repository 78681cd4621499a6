/// <summary>
/// 想定する順番
/// 
/// Present/GetPresent	プレゼント
/// </summary>
public class APIPresent : APIBase
{
    private const string ControllerID = "Present";

    /// <summary>
    /// プレゼント
    /// </summary>
    public bool GetPresent()
    {
        // Sends GetPresent to Present; APIMaster.GetPresent sends the same action string to
        // Master, and APIUser.GetUserPresent sends GetPresentList.
        var actionID = "GetPresent";

        this.HttpRequest(ControllerID, actionID, null);

		return isHttpSuccess;
    }
}
