/*
 * Typed access to the campaign master table through ModMasterBase<MstCampaign>: lookup, save and
 * delete by id, bulk insert from JSON, and replacement of all rows from a list.
 */
using System.Collections.Generic;

using LitJson;

public class ModMasterCampaign : ModMasterBase<MstCampaign>
{
    public ModMasterCampaign()
    {
    }

    public MstCampaign FindByPK(int id)
    {
        // The id goes inside quotes, e.g. 5 gives id = '5'. Save and DeleteByPK build the same
        // condition.
        string where = string.Format("id = '{0}'", id);
        return Find(where);
    }

    public List<MstCampaign> FindAll(string where = null)
    {
        return FindAll<MstCampaign>(where);
    }

    public void Save(MstCampaign table)
    {
        string where = string.Format("id = '{0}'", table.id);
        Save<MstCampaign>(table, where);
    }

    //JSONから一括インサート
    public void AddAll(JsonData data)
    {
        MstCampaign mstData = new MstCampaign();
        AddAllByJson<MstCampaign>(mstData, data);
    }

    public void UpdateAll(List<MstCampaign> tableList)
    {
        DeleteAll();
        AddList(tableList);
    }

    public void DeleteByPK(int id)
    {
        string where = string.Format("id = '{0}'", id);
        DeleteAll(where);
    }
}
