/// <summary>
/// TableBase record whose start and end integers bound a range, beside present and item attribute
/// fields.
/// </summary>
public class CIMstEventReward : TableBase<CIMstEventReward>
{
    public int event_id;
    public int type;
    public int character_id;
    public int start;
    public int end;
    public int present_id;
    public int id;
    public string name;
    public int sense;
    public int object_type;
    public int group_id;
}
