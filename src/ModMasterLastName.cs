/*
 * Reads and writes last-name master rows by integer id. Each id is turned into an id = n condition
 * and passed to the ModMasterBase helpers.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterLastName : ModMasterBase<MstLastName>
{
    public ModMasterLastName() : base() { }
   
   /// <summary>
   /// For example, FindByPK(12) builds id = 12.
   /// </summary>
   public MstLastName FindByPK(int id) { string strWhere = string.Format("id = {0}",  id ); return Find(strWhere); }
   public List<MstLastName> FindAll(string where = null) { return FindAll<MstLastName>(where); }

    public void Save(MstLastName table)
    {
        // The key comes from the record itself, so Save and FindByPK(table.id) use the same
        // condition.
        string strWhere = string.Format("id = {0}",  table.id);
        Save<MstLastName>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstLastName table = new MstLastName();
        AddAllByJson<MstLastName>(table, data);
    }

    public void UpdateAll(List<MstLastName> tableList)
    {
        // The unfiltered DeleteAll comes first, so after AddList only the given list remains.
        DeleteAll();
        AddList<MstLastName>(tableList);
    }

    public void DeleteByPK(int id)
    {
        string strWhere = string.Format("id = {0}",  id );
        DeleteAll(strWhere);
    }
}
