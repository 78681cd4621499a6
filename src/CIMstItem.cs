/// <summary>
/// TableBase record of an item's effect_type, effect_value, name and description.
/// </summary>
public class CIMstItem : TableBase<CIMstItem>
{
    public int id;
    public int effect_type;
    public int effect_value;
    public string name;
    public string description;
}
