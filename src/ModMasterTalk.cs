/*
 * Reads and writes talk master rows keyed by talk_id. A list lookup filters on character_id
 * instead of the key.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterTalk : ModMasterBase<MstTalk>
{
    public ModMasterTalk() : base() { }
   
   /// <summary>
   /// The id argument is matched against talk_id; for example, FindByPK(14) builds talk_id = 14.
   /// </summary>
   public MstTalk FindByPK(int id) { string strWhere = string.Format("talk_id = {0}",  id ); return Find(strWhere); }
   /// <summary>
   /// Here the id argument is a character id, not a talk_id; for example, 2 builds character_id = 2
   /// and returns every talk for that character.
   /// </summary>
   public List<MstTalk> FindAllByCharacterId(int id) { string strWhere = string.Format("character_id = {0}",  id ); return FindAll<MstTalk>(strWhere); }
   public List<MstTalk> FindAll(string where = null) { return FindAll<MstTalk>(where); }

    public void Save(MstTalk table)
    {
        // Takes the key from the record's talk_id field.
        string strWhere = string.Format("talk_id = {0}",  table.talk_id);
        Save<MstTalk>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstTalk table = new MstTalk();
        AddAllByJson<MstTalk>(table, data);
    }

    public void UpdateAll(List<MstTalk> tableList)
    {
        // The unfiltered DeleteAll comes first, so after AddList the rows are exactly the given
        // list.
        DeleteAll();
        AddList<MstTalk>(tableList);
    }

    public void DeleteByPK(int id)
    {
        string strWhere = string.Format("talk_id = {0}",  id );
        DeleteAll(strWhere);
    }
}
