/// <summary>
/// Item fields with value, effect_type and effect_value, plus unparsed string create and update
/// times.
/// </summary>
public class CIUserItem : InterfaceBase<CIUserItem>
{
    public int id;
    public string name;
    public string description;
    public int value;
    public int effect_type;
    public int effect_value;
    public string create_time;
    public string update_time;
}
