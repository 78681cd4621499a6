/// <summary>
/// TableBase record of indexed response text with its reaction text.
/// </summary>
public class CIMstTalkResponse : TableBase<CIMstTalkResponse>
{
    public int response_id;
    public int response_index;
    public string response_text;
    public string reaction_text;
}
