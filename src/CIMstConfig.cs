/// <summary>
/// TableBase record of one string key and its string value.
/// </summary>
public class CIMstConfig : TableBase<CIMstConfig>
{
    public string key;
    public string value;
}
