/// <summary>
/// Size and position fields are floats: InterfaceBase's JSON path skips floats, while SetValues
/// scales the source number by 0.01, so 150 becomes 1.5.
/// </summary>
public class CIUserFurniture : InterfaceBase<CIUserFurniture>
{
    public int uid;
    public int furniture_id;
    public string name;
    public int value;
    public int type;
    public int rarity;
    public int sense;
    public int price;
    public float size_x;
    public float size_y;
    public float pos_x;
    public float pos_y;
    public int direction;
    public int status;
    public int bonus_type;
    public int bonus_id;
    public string create_time;
    public string update_time;
    public string arrival_date;
}
