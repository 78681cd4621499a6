/// <summary>
/// story_status and clear_flag are plain ints here, so both default to zero.
/// </summary>
public class CIUserCharacterEvent : InterfaceBase<CIUserCharacterEvent>
{
    public int event_id;
    public int character_id;
    public int game_point;
    public int story_progress;
    public int story_status;
    public int clear_flag;
}
