/*
 * Maps the MstVoice table, keyed by the single id column, onto the ModMasterBase helpers. Each
 * keyed method formats an "id = n" condition, AddAll loads rows from JSON, and UpdateAll replaces
 * the whole table with a list.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterVoice : ModMasterBase<MstVoice>
{
    public ModMasterVoice() : base()
    {
    }

    public MstVoice FindByPK(int id)
    {
        // FindByPK(12) searches with the condition "id = 12".
        string where = string.Format("id = {0}", id);
        return Find(where);
    }

    /// <summary>
    /// select all
    /// </summary>
    /// <param name="where"></param>
    /// <returns></returns>
    public List<MstVoice> FindAll(string where = null)
    {
        return FindAll<MstVoice>(where);
    }

    /// <summary>
    /// insert or update
    /// </summary>
    /// <param name="table"></param>
    public void Save(MstVoice table)
    {
        string where = string.Format("id = {0}", table.id);
        Save<MstVoice>(table, where);
    }

    public void AddAll(JsonData data)
    {
        MstVoice table = new MstVoice();
        AddAllByJson<MstVoice>(table, data);
    }

    public void UpdateAll(List<MstVoice> tableList)
    {
        // Delete runs before add so only the rows of tableList remain; the other order would
        // remove them as well.
        DeleteAll();
        AddList(tableList);
    }

    public void DeleteByPK(int id)
    {
        string where = string.Format("id = {0}", id);
        DeleteAll(where);
    }
}
