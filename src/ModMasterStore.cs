/*
 * Reads and writes store master rows by integer id. Each method formats the id into an id = n
 * WHERE string for the ModMasterBase helpers.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterStore : ModMasterBase<MstStore>
{
    public ModMasterStore() : base() { }
   
   /// <summary>
   /// For example, FindByPK(2) builds id = 2.
   /// </summary>
   public MstStore FindByPK(int id) { string strWhere = string.Format("id = {0}",  id ); return Find(strWhere); }
   public List<MstStore> FindAll(string where = null) { return FindAll<MstStore>(where); }

    public void Save(MstStore table)
    {
        // Uses the record's own id, matching the condition that FindByPK builds.
        string strWhere = string.Format("id = {0}",  table.id);
        Save<MstStore>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstStore table = new MstStore();
        AddAllByJson<MstStore>(table, data);
    }

    public void UpdateAll(List<MstStore> tableList)
    {
        // DeleteAll runs without a filter before AddList, so only tableList remains afterwards.
        DeleteAll();
        AddList<MstStore>(tableList);
    }

    public void DeleteByPK(int id)
    {
        string strWhere = string.Format("id = {0}",  id );
        DeleteAll(strWhere);
    }
}
