/*
 * Reads and writes help master rows by integer id. Each operation formats the id into an id = n
 * condition for the ModMasterBase helpers.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterHelp : ModMasterBase<MstHelp>
{
    public ModMasterHelp() : base() { }
   
   /// <summary>
   /// For example, FindByPK(15) builds id = 15.
   /// </summary>
   public MstHelp FindByPK(int id) { string strWhere = string.Format("id = {0}",  id ); return Find(strWhere); }
   public List<MstHelp> FindAll(string where = null) { return FindAll<MstHelp>(where); }

    public void Save(MstHelp table)
    {
        // Uses the record's own id as the key.
        string strWhere = string.Format("id = {0}",  table.id);
        Save<MstHelp>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstHelp table = new MstHelp();
        AddAllByJson<MstHelp>(table, data);
    }

    public void UpdateAll(List<MstHelp> tableList)
    {
        // Clears with the unfiltered DeleteAll before AddList, so only tableList remains
        // afterwards.
        DeleteAll();
        AddList<MstHelp>(tableList);
    }

    public void DeleteByPK(int id)
    {
        string strWhere = string.Format("id = {0}",  id );
        DeleteAll(strWhere);
    }
}
