/// <summary>
/// InterfaceBase record of notice text and priority; date_from and date_to stay unparsed strings.
/// </summary>
public class CIMstInformation : InterfaceBase<CIMstInformation>
{
    public int id;
    public string title;
    public string resource_name;
    public string contents;
    public int priority;
    public int type;
    public string date_from;
    public string date_to;
}
