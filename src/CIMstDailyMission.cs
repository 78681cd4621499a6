/// <summary>
/// TableBase record for one mission entry; mission_date stays a string and is not parsed.
/// </summary>
public class CIMstDailyMission : TableBase<CIMstDailyMission>
{
    public int mission_id;
    public string mission_date;
    public int mission_index;
    public int mission_type;
    public int mission_value;
    public int present_id;
    public int event_id;
    public string description;
}
