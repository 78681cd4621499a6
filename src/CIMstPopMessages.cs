/// <summary>
/// TableBase record of a message per platform, with priority and string date bounds.
/// </summary>
public class CIMstPopMessages : TableBase<CIMstPopMessages>
{
    public int id;
    public int platform;
    public string message;
    public string date_from;
    public string date_to;
    public int priority;
}
