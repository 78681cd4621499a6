/// <summary>
/// TableBase record of integer ids and flags plus a name; the flags are plain ints, not bools.
/// </summary>
public class CIMstEpisode : TableBase<CIMstEpisode>
{
    public int id;
    public string name;
    public int type;
    public int side_tutorial_flag;
    public int character_id;
    public int show_catalog;
    public int episode_progress;
    public int scenario_info_id;
    public int event_id;
}
