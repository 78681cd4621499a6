/*
 * Reads and writes talk detail rows keyed by the pair talk_id and character_id. The single-row
 * methods need both values, and FindAllByCharacterId uses only the character.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterTalkDetail : ModMasterBase<MstTalkDetail>
{
    public ModMasterTalkDetail() : base() { }
   
   /// <summary>
   /// For example, FindByPK(14, 2) builds talk_id = 14 and character_id = 2.
   /// </summary>
   public MstTalkDetail FindByPK(int talk_id, int character_id) { string strWhere = string.Format("talk_id = {0} and character_id = {1}",  talk_id, character_id ); return Find(strWhere); }
   /// <summary>
   /// Leaves out talk_id, so the list holds every talk detail for that character.
   /// </summary>
   public List<MstTalkDetail> FindAllByCharacterId(int character_id) { string strWhere = string.Format("character_id = {0}",  character_id ); return FindAll<MstTalkDetail>(strWhere); }
   public List<MstTalkDetail> FindAll(string where = null) { return FindAll<MstTalkDetail>(where); }

    public void Save(MstTalkDetail table)
    {
        // Uses both key fields from the record, in the same form as FindByPK and DeleteByPK.
        string strWhere = string.Format("talk_id = {0} and character_id = {1}",  table.talk_id, table.character_id);
        Save<MstTalkDetail>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstTalkDetail table = new MstTalkDetail();
        AddAllByJson<MstTalkDetail>(table, data);
    }

    public void UpdateAll(List<MstTalkDetail> tableList)
    {
        // DeleteAll has no filter and runs before AddList, so the given list replaces the stored
        // rows rather than adding to them.
        DeleteAll();
        AddList<MstTalkDetail>(tableList);
    }

    public void DeleteByPK(int talk_id, int character_id)
    {
        string strWhere = string.Format("talk_id = {0} and character_id = {1}",  talk_id, character_id );
        DeleteAll(strWhere);
    }
}
