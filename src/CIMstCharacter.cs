/// <summary>
/// TableBase record of two name strings and three integer settings.
/// </summary>
public class CIMstCharacter : TableBase<CIMstCharacter>
{
    public int id;
    public string first_name;
    public string last_name;
    public int happy_favorability;
    public int default_clothing_id;
}
