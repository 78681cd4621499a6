/*
 * Typed access to the config master table through ModMasterBase<MstConfig>, where every lookup,
 * save and delete matches the key column.
 */
using System.Collections.Generic;

using LitJson;

public class ModMasterConfig : ModMasterBase<MstConfig>
{
    public ModMasterConfig()
    {
    }

    public MstConfig FindByPK(int key)
    {
        // The int key is formatted inside quotes, e.g. 3 gives key = '3'. Save and DeleteByPK use
        // the same form.
        string where = string.Format("key = '{0}'", key);
        return Find(where);
    }

    public List<MstConfig> FindAll(string where = null)
    {
        return FindAll<MstConfig>(where);
    }

    public void Save(MstConfig table)
    {
        string where = string.Format("key = '{0}'", table.key);
        Save<MstConfig>(table, where);
    }

    //JSONから一括インサート
    public void AddAll(JsonData data)
    {
        MstConfig mstData = new MstConfig();
        AddAllByJson<MstConfig>(mstData, data);
    }

    public void UpdateAll(List<MstConfig> tableList)
    {
        DeleteAll();
        AddList(tableList);
    }

    public void DeleteByPK(int key)
    {
        string where = string.Format("key = '{0}'", key);
        DeleteAll(where);
    }
}
