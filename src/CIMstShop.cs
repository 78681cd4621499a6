/// <summary>
/// TableBase record holding shop pricing (money_type, money) together with item, clothing and
/// furniture attribute fields such as effect_type, group_id and size_x, all in one flat row.
/// </summary>
public class CIMstShop : TableBase<CIMstShop>
{
    public int shop_id;
    public int type;
    public int ext_type;
    public int money_type;
    public int money;
    public int id;
    public int value;
    public int event_id;
    public string name;
    public int effect_type;
    public int effect_value;
    public string description;
    public int rarity;
    public int sense;
    public int bonus_type;
    public int bonus_id;
    public string arrival_date;
    public int group_id;
    public int size_x;
    public int size_y;
}
