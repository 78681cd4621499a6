/// <summary>
/// TableBase record pairing an integer id with a name string.
/// </summary>
public class CIMstFirstName : TableBase<CIMstFirstName>
{
    public int id;
    public string name;
}
