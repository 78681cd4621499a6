/// <summary>
/// TableBase record tying a bonus_id and count to a present_id.
/// </summary>
public class CIMstGachaBonus : TableBase<CIMstGachaBonus>
{
    public int bonus_id;
    public int count;
    public int present_id;
}
