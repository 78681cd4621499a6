/// <summary>
/// Integer event counters; game_vitality_update is an int while create_time and update_time are
/// strings, so InterfaceBase zeroes the first and nulls the others.
/// </summary>
public class CIUserEvent : InterfaceBase<CIUserEvent>
{
    public int event_id;
    public int main_character_id;
    public int clear_count;
    public int game_vitality;
    public int game_vitality_update;
    public int game_max_point;
    public int game_total_point;
    public int max_unit_value;
    public int total_unit_value;
    public string create_time;
    public string update_time;
}
