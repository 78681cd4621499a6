/*
 * Reads and writes login master rows keyed by the pair type and day. Single-row methods build a
 * two-column condition, while FindAllByType filters on type alone.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterLogin : ModMasterBase<MstLogin>
{
    public ModMasterLogin() : base() { }
   
   /// <summary>
   /// For example, FindByPK(2, 5) builds type = 2 and day = 5.
   /// </summary>
   public MstLogin FindByPK(int type, int day) { string strWhere = string.Format("type = {0} and day = {1}",  type, day ); return Find(strWhere); }
   public List<MstLogin> FindAll(string where = null) { return FindAll<MstLogin>(where); }

   /// <summary>
   /// Only type is matched, so the result holds the rows for every day of that type; for example,
   /// FindAllByType(2) builds type = 2.
   /// </summary>
   public List<MstLogin> FindAllByType(int type ) { string strWhere = string.Format("type = {0}",  type ); return FindAll<MstLogin>(strWhere); }

    public void Save(MstLogin table)
    {
        // Uses both key fields from the record, in the same form that FindByPK uses.
        string strWhere = string.Format("type = {0} and day = {1}",  table.type, table.day);
        Save<MstLogin>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstLogin table = new MstLogin();
        AddAllByJson<MstLogin>(table, data);
    }

    public void UpdateAll(List<MstLogin> tableList)
    {
        // DeleteAll runs without a filter before AddList, so the list replaces the stored rows.
        DeleteAll();
        AddList<MstLogin>(tableList);
    }

    public void DeleteByPK(int type, int day)
    {
        string strWhere = string.Format("type = {0} and day = {1}",  type, day );
        DeleteAll(strWhere);
    }
}
