/// <summary>
/// TableBase record naming a present_id and pointing it at a reward_id.
/// </summary>
public class CIMstPresent : TableBase<CIMstPresent>
{
    public int present_id;
    public string present_name;
    public int reward_id;
}
