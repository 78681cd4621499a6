/// <summary>
/// TableBase record linking a base_shop_id to a target_shop_id by type.
/// </summary>
public class CIMstShopCondition : TableBase<CIMstShopCondition>
{
    public int base_shop_id;
    public int type;
    public int target_shop_id;
}
