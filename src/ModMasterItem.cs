/*
 * Reads and writes item master rows by integer id. Each operation formats the id into an id = n
 * condition for the ModMasterBase helpers.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterItem : ModMasterBase<MstItem>
{
    public ModMasterItem() : base() { }
   
   /// <summary>
   /// For example, FindByPK(101) builds id = 101.
   /// </summary>
   public MstItem FindByPK(int id) { string strWhere = string.Format("id = {0}",  id ); return Find(strWhere); }
   public List<MstItem> FindAll(string where = null) { return FindAll<MstItem>(where); }

    public void Save(MstItem table)
    {
        // Uses the record's own id as the key.
        string strWhere = string.Format("id = {0}",  table.id);
        Save<MstItem>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstItem table = new MstItem();
        AddAllByJson<MstItem>(table, data);
    }

    public void UpdateAll(List<MstItem> tableList)
    {
        // Clears with the unfiltered DeleteAll before AddList, so the list replaces the stored
        // rows.
        DeleteAll();
        AddList<MstItem>(tableList);
    }

    public void DeleteByPK(int id)
    {
        string strWhere = string.Format("id = {0}",  id );
        DeleteAll(strWhere);
    }
}
