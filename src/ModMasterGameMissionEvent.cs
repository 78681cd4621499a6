/*
 * Gives whole-table reads, which a caller-supplied WHERE string can optionally filter, and bulk
 * loading from JSON. It has no key lookup, save or delete.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterGameMissionEvent : ModMasterBase<MstGameMissionEvent>
{
    public ModMasterGameMissionEvent() : base() { }
   
   public List<MstGameMissionEvent> FindAll(string where = null) { return FindAll<MstGameMissionEvent>(where); }

    public void AddAll(JsonData data)
    {
        MstGameMissionEvent table = new MstGameMissionEvent();
        AddAllByJson<MstGameMissionEvent>(table, data);
    }

}
