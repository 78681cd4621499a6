/*
 * Typed access to the clothing master table through ModMasterBase<MstClothing>, keyed by numeric
 * id, with bulk insert from JSON and full replacement from a list.
 */
using System.Collections.Generic;

using LitJson;

public class ModMasterClothing : ModMasterBase<MstClothing>
{
    public ModMasterClothing()
    {
    }

    public MstClothing FindByPK(int id)
    {
        string where = string.Format("id = {0}", id);
        return Find(where);
    }

    public List<MstClothing> FindAll(string where = null)
    {
        return FindAll<MstClothing>(where);
    }

    public void Save(MstClothing table)
    {
        string where = string.Format("id = {0}", table.id);
        Save<MstClothing>(table, where);
    }

    //JSONから一括インサート
    public void AddAll(JsonData data)
    {
        // The blank record only supplies the field list that AddAllByJson reads from each JSON
        // element; its own values are never written.
        MstClothing mstData = new MstClothing();
        AddAllByJson<MstClothing>(mstData, data);
    }

    public void UpdateAll(List<MstClothing> tableList)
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
