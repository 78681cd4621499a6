/// <summary>
/// The CIUserUserMission fields under an event_id, without the timestamp strings.
/// </summary>
public class CIUserUserMissionEvent : InterfaceBase<CIUserUserMissionEvent>
{
    public int event_id;
    public int character_id;
    public int shop_id;
    public int status;
}
