/// <summary>
/// JSON filling skips these float and bool fields; SetValues maps 80 to 0.8 and any positive
/// integer to true.
/// </summary>
public class CIUserOption : InterfaceBase<CIUserOption>
{
    public float bgm_volume;
    public float se_volume;
    public float voice_volume;
    public bool vibration;
    public int my_page_menu;
    public bool push_msg;
    public int my_page_menu_type;
    public int still_id;
    public bool still_high_quality;
}
