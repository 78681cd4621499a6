/// <summary>
/// Four integers that InterfaceBase zeroes, then fills by field name.
/// </summary>
public class CIMstGameMissionEvent : InterfaceBase<CIMstGameMissionEvent>
{
    public int game_mission_event_id;
    public int event_id;
    public int clear_count;
    public int mission_point;
}
