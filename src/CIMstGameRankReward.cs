/// <summary>
/// TableBase record giving a present_id for the span rank_from to rank_to.
/// </summary>
public class CIMstGameRankReward : TableBase<CIMstGameRankReward>
{
    public int id;
    public int rank_from;
    public int rank_to;
    public int present_id;
}
