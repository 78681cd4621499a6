/// <summary>
/// TableBase record of scheduled present sends; buy and send dates are strings.
/// </summary>
public class CIMstShopSetreward : TableBase<CIMstShopSetreward>
{
    public int shop_id;
    public int send_index;
    public int present_id;
    public string buy_from;
    public string buy_to;
    public string send_date;
}
