/// <summary>
/// TableBase record of one gacha setup: gacha_bonus_id, gacha_rarity_id and gacha_reward_id are
/// integer keys, cost sits beside first_flag and first_cost, and colours and image names are
/// strings.
/// </summary>
public class CIMstGacha : TableBase<CIMstGacha>
{
    public int id;
    public string name;
    public int gacha_bonus_id;
    public int gacha_rarity_id;
    public int gacha_reward_id;
    public int money_type;
    public int cost;
    public int first_flag;
    public int first_cost;
    public int duplicate;
    public int count_max;
    public int event_id;
    public string banner_name;
    public string main_image_name;
    public string background_color;
    public string price_string_color;
    public string price_background_color;
    public string pattern_color;
    public int introduction_episode_id;
}
