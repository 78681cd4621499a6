/// <summary>
/// A talk_point for each main_character_id and character_id pair.
/// </summary>
public class CIUserTalkPoint : InterfaceBase<CIUserTalkPoint>
{
    public int main_character_id;
    public int character_id;
    public int talk_point;
}
