/// <summary>
/// TableBase record of one reward entry under reward_id, with integer rate.
/// </summary>
public class CIMstGachaReward : TableBase<CIMstGachaReward>
{
    public int reward_id;
    public int type;
    public int rarity;
    public int id;
    public int rate;
    public int duplicate;
}
