/*
 * Reads and writes invitation master rows by integer id. Each method turns the id into an id = n
 * WHERE string and hands it to the ModMasterBase helpers.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterInvitation : ModMasterBase<MstInvitation>
{
    public ModMasterInvitation() : base() { }
   
   /// <summary>
   /// For example, FindByPK(8) builds id = 8.
   /// </summary>
   public MstInvitation FindByPK(int id) { string strWhere = string.Format("id = {0}",  id ); return Find(strWhere); }
   public List<MstInvitation> FindAll(string where = null) { return FindAll<MstInvitation>(where); }

    public void Save(MstInvitation table)
    {
        // Keyed by the record's own id, matching the condition that FindByPK and DeleteByPK use.
        string strWhere = string.Format("id = {0}",  table.id);
        Save<MstInvitation>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstInvitation table = new MstInvitation();
        AddAllByJson<MstInvitation>(table, data);
    }

    public void UpdateAll(List<MstInvitation> tableList)
    {
        // The unfiltered delete runs first, so after AddList the table holds only the given list.
        DeleteAll();
        AddList<MstInvitation>(tableList);
    }

    public void DeleteByPK(int id)
    {
        string strWhere = string.Format("id = {0}",  id );
        DeleteAll(strWhere);
    }
}
