/*
 * Typed access to the event master table through ModMasterBase<MstEvent>, keyed by numeric id.
 */
using System.Collections.Generic;

using LitJson;

public class ModMasterEvent : ModMasterBase<MstEvent>
{
    public ModMasterEvent()
    {
    }

    public MstEvent FindByPK(int id)
    {
        string where = string.Format("id = {0}", id);
        return Find(where);
    }

    public List<MstEvent> FindAll(string where = null)
    {
        return FindAll<MstEvent>(where);
    }

    public void Save(MstEvent table)
    {
        // Save upserts by id. If the table is empty or no row exists for this id, it adds;
        // otherwise it updates that row.
        string where = string.Format("id = {0}", table.id);
        Save<MstEvent>(table, where);
    }

    //JSONから一括インサート
    public void AddAll(JsonData data)
    {
        MstEvent mstData = new MstEvent();
        AddAllByJson<MstEvent>(mstData, data);
    }

    public void UpdateAll(List<MstEvent> tableList)
    {
        DeleteAll();
        AddList(tableList);
    }

    public void DeleteByPK(int id)
    {
        string where = string.Format("id = {0}", id);
        DeleteAll(where);
    }
}
