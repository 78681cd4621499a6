/// <summary>
/// TableBase record whose episode_from and episode_to bound a talk's episode range.
/// </summary>
public class CIMstTalk : TableBase<CIMstTalk>
{
    public int talk_id;
    public int character_id;
    public int episode_from;
    public int episode_to;
    public int background_id;
    public string page_title;
}
