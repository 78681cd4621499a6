/// <summary>
/// A name and present_id, with a result code that starts at OK.
/// </summary>
public class CIRegistSerialCode : InterfaceBase<CIRegistSerialCode>
{
    public string name;
    public int present_id;
    public Constants.API_RESULT_CODE result_code;
}
