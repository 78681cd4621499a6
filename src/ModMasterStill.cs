/*
 * Reads and writes still master rows by integer id. Each operation builds an id = n condition and
 * passes it to the ModMasterBase helpers.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterStill : ModMasterBase<MstStill>
{
    public ModMasterStill() : base() { }
   
   /// <summary>
   /// For example, FindByPK(30) builds id = 30.
   /// </summary>
   public MstStill FindByPK(int id) { string strWhere = string.Format("id = {0}",  id ); return Find(strWhere); }
   public List<MstStill> FindAll(string where = null) { return FindAll<MstStill>(where); }

    public void Save(MstStill table)
    {
        // Uses the record's own id as the key.
        string strWhere = string.Format("id = {0}",  table.id);
        Save<MstStill>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstStill table = new MstStill();
        AddAllByJson<MstStill>(table, data);
    }

    public void UpdateAll(List<MstStill> tableList)
    {
        // Clears with the unfiltered DeleteAll before AddList, so the list replaces the stored
        // rows.
        DeleteAll();
        AddList<MstStill>(tableList);
    }

    public void DeleteByPK(int id)
    {
        string strWhere = string.Format("id = {0}",  id );
        DeleteAll(strWhere);
    }
}
