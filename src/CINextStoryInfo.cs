/// <summary>
/// A story key and episode_id, with a result code that starts at OK.
/// </summary>
public class CINextStoryInfo : InterfaceBase<CINextStoryInfo>
{
    public string story_key;
    public int episode_id;
    public Constants.API_RESULT_CODE result_code;
}
