/// <summary>
/// Carries user_mission_value and master_mission_value side by side, plus clear_flag and string
/// times, next to the remaining CIMstDailyMission fields.
/// </summary>
public class CIUserDailyMission : InterfaceBase<CIUserDailyMission>
{
    public int user_mission_value;
    public int clear_flag;
    public string create_time;
    public string update_time;
    public int mission_id;
    public string mission_date;
    public int mission_index;
    public int mission_type;
    public int master_mission_value;
    public int present_id;
    public int event_id;
    public string description;

}
