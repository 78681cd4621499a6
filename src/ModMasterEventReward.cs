/*
 * Reads and writes event reward master rows keyed by three integers: event id, type and character
 * id. Every lookup, save and delete turns those values into the same WHERE string and hands it to
 * the generic ModMasterBase helpers.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterEventReward : ModMasterBase<MstEventReward>
{
    public ModMasterEventReward() : base() { }
   /// <summary>
   /// For example, FindByPK(3, 1, 7) builds event_id = 3 AND type = 1 AND character_id = 7.
   /// </summary>
   public MstEventReward FindByPK(int eventId, int type, int characterId) { string strWhere = string.Format("event_id = {0} AND type = {1} AND character_id = {2}", eventId, type, characterId); return Find(strWhere); }
   public List<MstEventReward> FindAll(string where = null) { return FindAll<MstEventReward>(where); }
   
    public void Save(MstEventReward table)
    {
        // The condition is built from the record's own three key fields, so it names the same row
        // that FindByPK would find for them.
        string strWhere = string.Format("event_id = {0} AND type = {1} AND character_id = {2}", table.event_id, table.type, table.character_id);
        Save<MstEventReward>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstEventReward table = new MstEventReward();
        AddAllByJson<MstEventReward>(table, data);
    }

    public void UpdateAll(List<MstEventReward> tableList)
    {
        // DeleteAll runs with no filter before AddList, so the stored rows are replaced by the
        // given list rather than merged with it.
        DeleteAll();
        AddList<MstEventReward>(tableList);
    }

    public void DeleteByPK(int eventId, int type, int characterId)
    {
        string strWhere = string.Format("event_id = {0} AND type = {1} AND character_id = {2}", eventId, type, characterId);
        DeleteAll(strWhere);
    }
}
