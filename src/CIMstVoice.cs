/// <summary>
/// TableBase record shaped like CIMstStill: name, character_id, show_catalog and event_id.
/// </summary>
public class CIMstVoice : TableBase<CIMstVoice>
{
    public int id;
    public string name;
    public int character_id;
    public int show_catalog;
    public int event_id;
}
