/*
 * Reads and writes game rank reward master rows by integer id. Each id is formatted into an id = n
 * condition and passed to the ModMasterBase helpers.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterGameRankReward : ModMasterBase<MstGameRankReward>
{
    public ModMasterGameRankReward() : base() { }
   
   /// <summary>
   /// For example, FindByPK(6) builds id = 6.
   /// </summary>
   public MstGameRankReward FindByPK(int id) { string strWhere = string.Format("id = {0}",  id ); return Find(strWhere); }
   public List<MstGameRankReward> FindAll(string where = null) { return FindAll<MstGameRankReward>(where); }

    public void Save(MstGameRankReward table)
    {
        // Uses the record's own id, so Save and FindByPK(table.id) share one condition.
        string strWhere = string.Format("id = {0}",  table.id);
        Save<MstGameRankReward>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstGameRankReward table = new MstGameRankReward();
        AddAllByJson<MstGameRankReward>(table, data);
    }

    public void UpdateAll(List<MstGameRankReward> tableList)
    {
        // The unfiltered DeleteAll comes first, so after AddList the rows are exactly the given
        // list.
        DeleteAll();
        AddList<MstGameRankReward>(tableList);
    }

    public void DeleteByPK(int id)
    {
        string strWhere = string.Format("id = {0}",  id );
        DeleteAll(strWhere);
    }
}
