/// <summary>
/// TableBase record of a shop_id with its status and event_id.
/// </summary>
public class CIUserShopCondition : TableBase<CIUserShopCondition>
{
    public int shop_id;
    public int status;
    public int event_id;
}
