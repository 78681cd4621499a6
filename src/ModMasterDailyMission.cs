/*
 * Typed access to daily mission master records through ModMasterBase<MstDailyMission>, keyed by
 * mission id, mission date and mission index together.
 */
using System.Collections.Generic;

using LitJson;

public class ModMasterDailyMission : ModMasterBase<MstDailyMission>
{
    public ModMasterDailyMission()
    {
    }

    public MstDailyMission FindByPK(int missionId, string missionDate, int missionIndex)
    {
        // The date text is placed between quotes exactly as given, while the two numbers stay
        // bare: mission 4 with index 1 gives mission_id = 4 AND mission_date = '<date text>' AND
        // mission_index = 1. Save and DeleteByPK build the same three-part condition.
        string where = string.Format("mission_id = {0} AND mission_date = '{1}' AND mission_index = {2}", missionId, missionDate, missionIndex);
        return Find(where);
    }

    public List<MstDailyMission> FindAll(string where = null)
    {
        return FindAll<MstDailyMission>(where);
    }

    public void Save(MstDailyMission table)
    {
        string where = string.Format("mission_id = {0} AND mission_date = '{1}' AND mission_index = {2}", table.mission_id, table.mission_date, table.mission_index);
        Save<MstDailyMission>(table, where);
    }

    //JSONから一括インサート
    public void AddAll(JsonData data)
    {
        MstDailyMission mstData = new MstDailyMission();
        AddAllByJson<MstDailyMission>(mstData, data);
    }

    public void UpdateAll(List<MstDailyMission> tableList)
    {
        DeleteAll();
        AddList(tableList);
    }

    public void DeleteByPK(int missionId, string missionDate, int missionIndex)
    {
        string where = string.Format("mission_id = {0} AND mission_date = '{1}' AND mission_index = {2}", missionId, missionDate, missionIndex);
        DeleteAll(where);
    }
}
