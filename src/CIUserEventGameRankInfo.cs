/*
 * Score and rank fields; avatar_list is held as one string, not a list, and is set from JSON as a
 * string.
 */
using LitJson;

public class CIUserEventGameRankInfo : InterfaceBase<CIUserEventGameRankInfo>
{
    public int best_score;
    public int total_score;
    public int event_rank;
    public int get_money;
    public string rank_name;
    public string user_id;
    public string user_name;
    public string avatar_list;
}
