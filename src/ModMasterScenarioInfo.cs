/*
 * Reads and writes scenario info master rows keyed by the pair episode_info_id and type. The
 * single-row methods need both values, and FindAllById needs only the first.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterScenarioInfo : ModMasterBase<MstScenarioInfo>
{
    public ModMasterScenarioInfo() : base() { }
   
   /// <summary>
   /// For example, FindByPK(20, 1) builds episode_info_id = 20 and type = 1.
   /// </summary>
   public MstScenarioInfo FindByPK(int id, int type) { string strWhere = string.Format("episode_info_id = {0} and type = {1}",  id, type ); return Find(strWhere); }
   /// <summary>
   /// Leaves out type, so the list holds every type for that episode_info_id.
   /// </summary>
   public List<MstScenarioInfo> FindAllById(int id) { string strWhere = string.Format("episode_info_id = {0}",  id ); return FindAll<MstScenarioInfo>(strWhere); }
   public List<MstScenarioInfo> FindAll(string where = null) { return FindAll<MstScenarioInfo>(where); }

    public void Save(MstScenarioInfo table)
    {
        // Uses both key fields from the record, in the same form that FindByPK and DeleteByPK
        // build.
        string strWhere = string.Format("episode_info_id = {0} and type = {1}",  table.episode_info_id, table.type);
        Save<MstScenarioInfo>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstScenarioInfo table = new MstScenarioInfo();
        AddAllByJson<MstScenarioInfo>(table, data);
    }

    public void UpdateAll(List<MstScenarioInfo> tableList)
    {
        // DeleteAll has no filter and runs before AddList, so the given list replaces the stored
        // rows rather than merging with them.
        DeleteAll();
        AddList<MstScenarioInfo>(tableList);
    }

    public void DeleteByPK(int id, int type)
    {
        string strWhere = string.Format("episode_info_id = {0} and type = {1}",  id, type );
        DeleteAll(strWhere);
    }
}
