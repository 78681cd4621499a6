/*
 * Maps the TblUserMissionEvent table onto the ModUserBase helpers, with rows keyed by three
 * columns: event_id, character_id and shop_id. Lookup, save and delete all match on the full
 * triple. FindAllByEventIdAndMainCharacter drops shop_id to list every shop row of one event and
 * character. UpdateAll replaces the whole table.
 */
using System.Collections.Generic;
using LitJson;

public class ModUserMissionEvent : ModUserBase<TblUserMissionEvent>
{
    public ModUserMissionEvent() : base()
    {
    }

    public TblUserMissionEvent FindByPK(int eventId, int characterId, int shop_id)
    {
        // FindByPK(4, 2, 8) builds "event_id = 4 and character_id = 2 and shop_id = 8".
        string where = string.Format("event_id = {0} and character_id = {1} and shop_id = {2}", eventId, characterId, shop_id);
        return Find(where);
    }

    public List<TblUserMissionEvent> FindAllByEventIdAndMainCharacter(int eventId, int characterId)
    {
        // Without shop_id in the condition, one row per shop_id can match.
        string where = string.Format("event_id ={0} and character_id = {1}", eventId, characterId);
        return FindAll<TblUserMissionEvent>(where);
    }

    /// <summary>
    /// select all
    /// </summary>
    /// <param name="where"></param>
    /// <returns></returns>
    public List<TblUserMissionEvent> FindAll(string where = null, string orderFields = null, string orderMode = "ASC")
    {
        return FindAll<TblUserMissionEvent>(where, orderFields, orderMode);
    }

    /// <summary>
    /// insert or update
    /// </summary>
    /// <param name="table"></param>
    public void Save(TblUserMissionEvent table)
    {
        string where = string.Format("event_id = {0} and character_id = {1} and shop_id = {2}", table.event_id, table.character_id, table.shop_id);
        Save<TblUserMissionEvent>(table, where);
    }

    public void AddAll(List<TblUserMissionEvent> tableList)
    {
        AddAll<TblUserMissionEvent>(tableList);
    }

    public void UpdateAll(List<TblUserMissionEvent> tableList)
    {
        // Clearing first leaves only the rows of tableList.
        DeleteAll();
        AddList(tableList);
    }

    /// <summary>
    /// The third argument is matched against the shop_id column.
    /// </summary>
    public void DeleteByPK(int eventId, int characterId,int id)
    {
        string where = string.Format("event_id = {0} and character_id = {1} and shop_id = {2}", eventId, characterId, id);
        DeleteAll(where);
    }
}
