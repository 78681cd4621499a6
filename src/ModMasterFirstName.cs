/*
 * Reads and writes first-name master rows by integer id. Each id becomes an id = n condition,
 * which is passed to the ModMasterBase helpers.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterFirstName : ModMasterBase<MstFirstName>
{
    public ModMasterFirstName() : base() { }
   
   /// <summary>
   /// For example, FindByPK(12) builds id = 12.
   /// </summary>
   public MstFirstName FindByPK(int id) { string strWhere = string.Format("id = {0}",  id ); return Find(strWhere); }
   public List<MstFirstName> FindAll(string where = null) { return FindAll<MstFirstName>(where); }

    public void Save(MstFirstName table)
    {
        // The key comes from the record itself, so Save and FindByPK(table.id) use the same
        // condition.
        string strWhere = string.Format("id = {0}",  table.id);
        Save<MstFirstName>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstFirstName table = new MstFirstName();
        AddAllByJson<MstFirstName>(table, data);
    }

    public void UpdateAll(List<MstFirstName> tableList)
    {
        // The unfiltered DeleteAll comes first, so after AddList only the given list remains.
        DeleteAll();
        AddList<MstFirstName>(tableList);
    }

    public void DeleteByPK(int id)
    {
        string strWhere = string.Format("id = {0}",  id );
        DeleteAll(strWhere);
    }
}
