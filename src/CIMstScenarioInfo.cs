/// <summary>
/// TableBase record of type and value pairs under an episode_info_id.
/// </summary>
public class CIMstScenarioInfo : TableBase<CIMstScenarioInfo>
{
    public int episode_info_id;
    public int type;
    public int value;
}
