/// <summary>
/// TableBase record pairing an integer id with a name string, shaped like CIMstFirstName.
/// </summary>
public class CIMstLastName : TableBase<CIMstLastName>
{
    public int id;
    public string name;
}
