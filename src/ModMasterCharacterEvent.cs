/*
 * Typed access to character-event master records through ModMasterBase<MstCharacterEvent>, where
 * every lookup, save and delete matches event_id together with character_id.
 */
using System.Collections.Generic;

using LitJson;

public class ModMasterCharacterEvent : ModMasterBase<MstCharacterEvent>
{
    public ModMasterCharacterEvent()
    {
    }

    public MstCharacterEvent FindByPK(int eventId, int characterId)
    {
        // Example: eventId 2 and characterId 15 give event_id = 2 AND character_id = 15. Save
        // takes both parts from the record, so a record whose pair has no row is added rather than
        // updated.
        string where = string.Format("event_id = {0} AND character_id = {1}", eventId, characterId);
        return Find(where);
    }

    public List<MstCharacterEvent> FindAll(string where = null)
    {
        return FindAll<MstCharacterEvent>(where);
    }

    public void Save(MstCharacterEvent table)
    {
        string where = string.Format("event_id = {0} AND character_id = {1}", table.event_id, table.character_id);
        Save<MstCharacterEvent>(table, where);
    }

    //JSONから一括インサート
    public void AddAll(JsonData data)
    {
        MstCharacterEvent mstData = new MstCharacterEvent();
        AddAllByJson<MstCharacterEvent>(mstData, data);
    }

    public void UpdateAll(List<MstCharacterEvent> tableList)
    {
        DeleteAll();
        AddList(tableList);
    }

    public void DeleteByPK(int eventId, int characterId)
    {
        string where = string.Format("event_id = {0} AND character_id = {1}", eventId, characterId);
        DeleteAll(where);
    }
}
