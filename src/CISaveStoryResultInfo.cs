/// <summary>
/// story_status starts as NOT_CLEAR and is read from JSON as an integer, then cast.
/// </summary>
public class CISaveStoryResultInfo : InterfaceBase<CISaveStoryResultInfo>
{
    public int episode_id;
    public int scenario_info_id;
    public int story_progress;
    public Constants.STORY_STATUS story_status;
    public int side_tutorial_flag;
}
