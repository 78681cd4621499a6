/// <summary>
/// TableBase record of indexed text lines grouped under one id.
/// </summary>
public class CIMstTalkMessage : TableBase<CIMstTalkMessage>
{
    public int id;
    public int index;
    public string text;
    public int point_id;
}
