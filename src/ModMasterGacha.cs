/*
 * Reads and writes gacha master rows by integer id. Lookups, saves and deletes all build an id = n
 * condition for the ModMasterBase helpers.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterGacha : ModMasterBase<MstGacha>
{
    public ModMasterGacha() : base() { }
   
   /// <summary>
   /// For example, FindByPK(2) builds id = 2.
   /// </summary>
   public MstGacha FindByPK(int id) { string strWhere = string.Format("id = {0}",  id ); return Find(strWhere); }
   public List<MstGacha> FindAll(string where = null) { return FindAll<MstGacha>(where); }

    public void Save(MstGacha table)
    {
        // Keyed by the record's own id, matching the condition that FindByPK builds.
        string strWhere = string.Format("id = {0}",  table.id);
        Save<MstGacha>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstGacha table = new MstGacha();
        AddAllByJson<MstGacha>(table, data);
    }

    public void UpdateAll(List<MstGacha> tableList)
    {
        // Clears with the unfiltered DeleteAll before AddList, so the table ends up holding only
        // tableList.
        DeleteAll();
        AddList<MstGacha>(tableList);
    }

    public void DeleteByPK(int id)
    {
        string strWhere = string.Format("id = {0}",  id );
        DeleteAll(strWhere);
    }
}
