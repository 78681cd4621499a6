/// <summary>
/// Flat record of money, stone and ticket counts, vitality counters and codes, all ints or strings;
/// each vitality_update field is an int while create_time and update_time are strings.
/// InterfaceBase zeroes ints and nulls strings on construction, and JSON keys missing from a reply
/// leave those defaults.
/// </summary>
public class CIUserProfile : InterfaceBase<CIUserProfile>
{
    public string user_id;
    public string uuid;
    public string first_name;
    public string last_name;
    public string user_birthday;
    public int money;
    public int paid_stone;
    public int free_stone;
    public int paid_ticket;
    public int free_ticket;
    public string payment_birthday;
    public int main_character_id;
    public int rank_id;
    public int grade_id;
    public int clothing_box;
    public int furniture_box;
    public int story_vitality;
    public int story_vitality_update;
    public int talk_vitality;
    public int talk_vitality_update;
    public int game_vitality;
    public int game_vitality_update;
    public string invitation_code;
    public string invited_code;
    public string create_time;
    public string update_time;
}
