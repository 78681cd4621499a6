/*
 * Reads and writes gacha reward master rows by integer id. Each operation builds an id = n
 * condition and hands it to the generic ModMasterBase helpers.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterGachaReward : ModMasterBase<MstGachaReward>
{
    public ModMasterGachaReward() : base() { }
   
   /// <summary>
   /// For example, FindByPK(9) builds id = 9.
   /// </summary>
   public MstGachaReward FindByPK(int id) { string strWhere = string.Format("id = {0}",  id ); return Find(strWhere); }
   public List<MstGachaReward> FindAll(string where = null) { return FindAll<MstGachaReward>(where); }

    public void Save(MstGachaReward table)
    {
        // Uses the record's own id, so the condition matches the one FindByPK and DeleteByPK
        // build.
        string strWhere = string.Format("id = {0}",  table.id);
        Save<MstGachaReward>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstGachaReward table = new MstGachaReward();
        AddAllByJson<MstGachaReward>(table, data);
    }

    public void UpdateAll(List<MstGachaReward> tableList)
    {
        // The unfiltered delete must come before AddList; otherwise it would also remove the rows
        // that AddList had just added.
        DeleteAll();
        AddList<MstGachaReward>(tableList);
    }

    public void DeleteByPK(int id)
    {
        string strWhere = string.Format("id = {0}",  id );
        DeleteAll(strWhere);
    }
}
