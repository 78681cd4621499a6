/*
 * Reads and writes game appellation master rows by integer id. Each method turns the id into an id
 * = n WHERE string for the ModMasterBase helpers.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterGameAppellation : ModMasterBase<MstGameAppellation>
{
    public ModMasterGameAppellation() : base() { }
   
   /// <summary>
   /// For example, FindByPK(4) builds id = 4.
   /// </summary>
   public MstGameAppellation FindByPK(int id) { string strWhere = string.Format("id = {0}",  id ); return Find(strWhere); }
   public List<MstGameAppellation> FindAll(string where = null) { return FindAll<MstGameAppellation>(where); }

    public void Save(MstGameAppellation table)
    {
        // Takes the key from the record's id field, which gives the same condition that FindByPK
        // uses.
        string strWhere = string.Format("id = {0}",  table.id);
        Save<MstGameAppellation>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstGameAppellation table = new MstGameAppellation();
        AddAllByJson<MstGameAppellation>(table, data);
    }

    public void UpdateAll(List<MstGameAppellation> tableList)
    {
        // DeleteAll runs without a condition and before AddList, so the given list replaces the
        // stored rows rather than merging with them.
        DeleteAll();
        AddList<MstGameAppellation>(tableList);
    }

    public void DeleteByPK(int id)
    {
        string strWhere = string.Format("id = {0}",  id );
        DeleteAll(strWhere);
    }
}
