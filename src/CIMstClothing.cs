/// <summary>
/// TableBase record of clothing attributes; arrival_date is a string, not a parsed date.
/// </summary>
public class CIMstClothing : TableBase<CIMstClothing>
{
    public int id;
    public int type;
    public int group_id;
    public int rarity;
    public string name;
    public int sense;
    public int price;
    public int bonus_type;
    public int bonus_id;
    public string arrival_date;
}
