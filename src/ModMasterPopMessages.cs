/*
 * Reads and writes pop message master rows. The values in these conditions are wrapped in single
 * quotes, and the lookup uses a second column that saving and deleting do not.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterPopMessages : ModMasterBase<MstPopMessages>
{
    public ModMasterPopMessages() : base() { }
   
   /// <summary>
   /// Matches both id and platform; for example, FindById(3, 1) builds id = '3' AND platform = '1'.
   /// </summary>
   public MstPopMessages FindById(int id, int platform) { string strWhere = string.Format("id = '{0}' AND platform = '{1}'",  id, platform ); return Find(strWhere); }
   public List<MstPopMessages> FindAll(string where = null) { return FindAll<MstPopMessages>(where); }

    public void Save(MstPopMessages table)
    {
        // This condition names only id, not platform; for example, a record with id 3 gives id =
        // '3'.
        string strWhere = string.Format("id = '{0}'",  table.id);
        Save<MstPopMessages>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstPopMessages table = new MstPopMessages();
        AddAllByJson<MstPopMessages>(table, data);
    }

    public void UpdateAll(List<MstPopMessages> tableList)
    {
        // DeleteAll has no filter and runs before AddList, so the given list replaces the stored
        // rows.
        DeleteAll();
        AddList<MstPopMessages>(tableList);
    }

    public void DeleteByPK(int id)
    {
        string strWhere = string.Format("id = '{0}'",  id );
        DeleteAll(strWhere);
    }
}
