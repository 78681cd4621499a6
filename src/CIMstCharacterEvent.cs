/// <summary>
/// TableBase record of three integers joining an event_id to a character_id.
/// </summary>
public class CIMstCharacterEvent : TableBase<CIMstCharacterEvent>
{
    public int event_id;
    public int character_id;
    public int happy_point;
}
