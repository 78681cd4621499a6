/// <summary>
/// TableBase record giving a present_id per invitation type and count.
/// </summary>
public class CIMstInvitation : TableBase<CIMstInvitation>
{
    public int id;
    public int type;
    public int count;
    public int present_id;
}
