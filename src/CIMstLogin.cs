/// <summary>
/// TableBase record giving a present_id for each type and day.
/// </summary>
public class CIMstLogin : TableBase<CIMstLogin>
{
    public int type;
    public int day;
    public int present_id;
}
