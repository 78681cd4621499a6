/// <summary>
/// 想定する順番
/// 
/// Character/SelectCharacter	スタジオでキャラクターを選択
/// Character/ResetCharacter	ホームでキャラクターをリセット(初期状態に戻す)
/// </summary>
public class APICharacter : APIBase
{
	/// <summary>
	/// Both Character actions use this controller ID with a null third argument, so neither sends a
	/// payload of its own.
	/// </summary>
	private const string ControllerID = "Character";
    /// <summary>
    /// スタジオでキャラクターを選択
    /// </summary>
    public bool SelectCharacter()
    {
        var actionID = "SelectCharacter";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
    /// <summary>
    /// ホームでキャラクターをリセット(初期状態に戻す)
    /// </summary>
    public bool ResetCharacter()
    {
        // Returns only the isHttpSuccess flag; no response data comes back through this method.
        var actionID = "ResetCharacter";

        this.HttpRequest(ControllerID, actionID, null);

        return isHttpSuccess;
    }
}
