/// <summary>
/// TableBase record of title and description text with an integer parent_id.
/// </summary>
public class CIMstHelp : TableBase<CIMstHelp>
{
    public int id;
    public int parent_id;
    public int type;
    public string title;
    public string description;
}
