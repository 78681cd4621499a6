/*
 * Reads and writes reward master rows keyed by the reward_id column. Each method formats an
 * integer into a reward_id = n condition for ModMasterBase.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterReward : ModMasterBase<MstReward>
{
    public ModMasterReward() : base() { }
   
   /// <summary>
   /// For example, FindByPK(11) builds reward_id = 11.
   /// </summary>
   public MstReward FindByPK(int id) { string strWhere = string.Format("reward_id = {0}",  id ); return Find(strWhere); }
   public List<MstReward> FindAll(string where = null) { return FindAll<MstReward>(where); }

    public void Save(MstReward table)
    {
        // The value for the reward_id condition is read from the record's id field.
        string strWhere = string.Format("reward_id = {0}",  table.id);
        Save<MstReward>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstReward table = new MstReward();
        AddAllByJson<MstReward>(table, data);
    }

    public void UpdateAll(List<MstReward> tableList)
    {
        // Clears with the unfiltered DeleteAll before AddList, so only the given list remains.
        DeleteAll();
        AddList<MstReward>(tableList);
    }

    public void DeleteByPK(int id)
    {
        string strWhere = string.Format("reward_id = {0}",  id );
        DeleteAll(strWhere);
    }
}
