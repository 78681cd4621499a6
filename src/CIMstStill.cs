/// <summary>
/// TableBase record of a named entry with character_id, show_catalog and event_id.
/// </summary>
public class CIMstStill : TableBase<CIMstStill>
{
    public int id;
    public string name;
    public int character_id;
    public int show_catalog;
    public int event_id;
}
