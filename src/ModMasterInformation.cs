/*
 * Reads and writes information master rows by integer id. This is the only class here whose
 * FindAll also forwards an ordering to ModMasterBase.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterInformation : ModMasterBase<MstInformation>
{
    public ModMasterInformation() : base() { }
   
   public MstInformation FindByPK(int id) { string strWhere = string.Format("id = {0}",  id ); return Find(strWhere); }
   /// <summary>
   /// All three arguments are passed through unchanged: where and orderFields default to null and
   /// orderMode defaults to ASC. For example, FindAll(null, "id", "DESC") asks for every row
   /// ordered by id, descending.
   /// </summary>
   public List<MstInformation> FindAll(string where = null, string orderFields = null, string orderMode = "ASC") { return FindAll<MstInformation>(where, orderFields, orderMode); }

    public void Save(MstInformation table)
    {
        string strWhere = string.Format("id = {0}",  table.id);
        // Uses the record's own id, which gives the same condition that FindByPK builds.
        Save<MstInformation>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstInformation table = new MstInformation();
        AddAllByJson<MstInformation>(table, data);
    }

    public void UpdateAll(List<MstInformation> tableList)
    {
        // DeleteAll runs without a filter before AddList, so the given list replaces the stored
        // rows.
        DeleteAll();
        AddList<MstInformation>(tableList);
    }

    public void DeleteByPK(int id)
    {
        string strWhere = string.Format("id = {0}",  id );
        DeleteAll(strWhere);
    }
}
