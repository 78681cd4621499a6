/*
 * Typed access to the episode master table through ModMasterBase<MstEpisode>, keyed by numeric id,
 * with bulk insert from JSON and full replacement from a list.
 */
using System.Collections.Generic;

using LitJson;

public class ModMasterEpisode : ModMasterBase<MstEpisode>
{
    public ModMasterEpisode()
    {
    }

    public MstEpisode FindByPK(int id)
    {
        string where = string.Format("id = {0}", id);
        return Find(where);
    }

    public List<MstEpisode> FindAll(string where = null)
    {
        return FindAll<MstEpisode>(where);
    }

    public void Save(MstEpisode table)
    {
        string where = string.Format("id = {0}", table.id);
        Save<MstEpisode>(table, where);
    }

    //JSONから一括インサート
    public void AddAll(JsonData data)
    {
        MstEpisode mstData = new MstEpisode();
        AddAllByJson<MstEpisode>(mstData, data);
    }

    public void UpdateAll(List<MstEpisode> tableList)
    {
        // Replacement works as delete-then-add: the unconditioned DeleteAll empties the table,
        // then AddList adds each record separately.
        DeleteAll();
        AddList(tableList);
    }

    public void DeleteByPK(int id)
    {
        string where = string.Format("id = {0}", id);
        DeleteAll(where);
    }
}
