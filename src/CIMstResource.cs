/// <summary>
/// TableBase record of a file_name with integer type and flag fields.
/// </summary>
public class CIMstResource : TableBase<CIMstResource>
{
    public string file_name;
    public int type;
    public int story_flag;
    public int load_flag;
}
