/// <summary>
/// A present_id plus a result code that InterfaceBase starts at OK.
/// </summary>
public class CIRegistInvitation : InterfaceBase<CIRegistInvitation>
{
    public int present_id;
    public Constants.API_RESULT_CODE result_code;
}
