/// <summary>
/// A talk_key string with a result code that starts at OK.
/// </summary>
public class CITalkStartInfo : InterfaceBase<CITalkStartInfo>
{
    public string talk_key;
    public Constants.API_RESULT_CODE result_code;
}
