/// <summary>
/// TableBase record of a scheduled send keyed by shop_id and send_index, with status.
/// </summary>
public class CIUserShopSetreward : TableBase<CIUserShopSetreward>
{
    public int shop_id;
    public int send_index;
    public int present_id;
    public string send_date;
    public int status;
    public int event_id;
}
