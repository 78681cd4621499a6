/// <summary>
/// TableBase record placing a message at pos_x, pos_y, with response, min_point and side episode
/// fields.
/// </summary>
public class CIMstTalkDetail : TableBase<CIMstTalkDetail>
{
    public int talk_id;
    public int character_id;
    public int pos_x;
    public int pos_y;
    public int message_id;
    public int response_id;
    public int min_point;
    public int side_episode_id;
    public int side_episode_point;
}
