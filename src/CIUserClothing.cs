/// <summary>
/// Adds status, value, shop_id and create and update times to the CIMstClothing attribute set; the
/// times stay strings and are null until filled.
/// </summary>
public class CIUserClothing : InterfaceBase<CIUserClothing>
{
    public int id;
    public int shop_id;
    public string name;
    public int type;
    public int group_id;
    public int rarity;
    public int sense;
    public int price;
    public int bonus_type;
    public int bonus_id;
    public string create_time;
    public string update_time;
    public string arrival_date;
    public int value;
    public int status;
}
