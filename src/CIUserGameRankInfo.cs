/*
 * Score and rank fields; ranking_period and avatar_list are plain strings that stay null when the
 * JSON lacks those keys.
 */
using LitJson;

public class CIUserGameRankInfo : InterfaceBase<CIUserGameRankInfo>
{
    public int historical_best_score;
    public int week_best_score;
    public int total_score;
    public int total_unit_value;
    public int week_rank;
    public int get_money;
    public string rank_name;
    public string user_id;
    public string user_name;
    public string ranking_period;
    public string avatar_list;

}
