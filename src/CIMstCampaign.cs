/// <summary>
/// TableBase record whose date and time bounds are strings, not parsed dates.
/// </summary>
public class CIMstCampaign : TableBase<CIMstCampaign>
{
    public int id;
    public int type;
    public int cycle;
    public string date_from;
    public string date_to;
    public string time_from;
    public string time_to;
    public int week;
    public int bonus_id;
    public int event_id;
}
