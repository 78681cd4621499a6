/// <summary>
/// Integer and name fields; story_status here is an int, not Constants.STORY_STATUS, so
/// InterfaceBase fills it like any integer and defaults it to zero.
/// </summary>
public class CIUserCharacter : InterfaceBase<CIUserCharacter>
{
    public int id;
    public string first_name;
    public string last_name;
    public int favorability;
    public int happy_favorability;
    public int game_unit_value;
    public int game_total_point;
    public int game_max_point;
    public int story_progress;
    public int story_status;
    public int complate_flag;
    public int side_tutorial_clear;
    public int default_clothing_id;
}
