/// <summary>
/// TableBase record of type, id and value rows under one reward_id.
/// </summary>
public class CIMstReward : TableBase<CIMstReward>
{
    public int reward_id;
    public int type;
    public int id;
    public int value;
}
