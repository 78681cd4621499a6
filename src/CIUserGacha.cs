/// <summary>
/// InterfaceBase record of one gacha result row, with integer status and string timestamps.
/// </summary>
public class CIUserGacha : InterfaceBase<CIUserGacha>
{
    public int uid;
    public int gacha_id;
    public int rarity;
    public int type;
    public int id;
    public int get_bonus;
    public int status;
    public string create_time;
    public string update_time;
}
