/// <summary>
/// Before and after values for talk_point and favorability, plus side_episode_id.
/// </summary>
public class CIUserTalkResultInfo : InterfaceBase<CIUserTalkResultInfo>
{
    public int before_talk_point;
    public int after_talk_point;
    public int before_favorability;
    public int after_favorability;
    public int side_episode_id;
}
