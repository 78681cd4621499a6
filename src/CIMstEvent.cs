/// <summary>
/// TableBase record of event text fields, with date bounds held as strings.
/// </summary>
public class CIMstEvent : TableBase<CIMstEvent>
{
    public int id;
    public string name;
    public int type;
    public string option;
    public string resource_name;
    public string date_from;
    public string date_to;
}
