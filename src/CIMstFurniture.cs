/// <summary>
/// TableBase record with the same attributes as CIMstClothing, except integer size_x and size_y
/// replace group_id.
/// </summary>
public class CIMstFurniture : TableBase<CIMstFurniture>
{
    public int id;
    public int type;
    public int rarity;
    public string name;
    public int sense;
    public int price;
    public int size_x;
    public int size_y;
    public int bonus_type;
    public int bonus_id;
    public string arrival_date;
}
