/// <summary>
/// TableBase record mapping an integer unit_value to a name string.
/// </summary>
public class CIMstGameAppellation : TableBase<CIMstGameAppellation>
{
    public int id;
    public int unit_value;
    public string name;
}
