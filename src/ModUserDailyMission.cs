/*
 * Maps the TblUserDailyMission table onto the ModUserBase helpers, with rows keyed by mission_id
 * together with mission_index. Single rows are found, saved and deleted by that pair.
 * FindAllByMissionId gathers every row of one mission, and UpdateAll replaces the table's
 * contents.
 */
using System.Collections.Generic;
using LitJson;

public class ModUserDailyMission : ModUserBase<TblUserDailyMission>
{
	public ModUserDailyMission() : base()
	{
	}

	/// <summary>
	/// user_daily_mission
	/// </summary>
	/// <param name="missionId"></param>
	/// <param name="missionIndex"></param>
	/// <returns></returns>
	public TblUserDailyMission FindByPK(int missionId, int missionIndex)
	{
		// FindByPK(2, 0) builds "mission_id = 2 and mission_index = 0".
		string where = string.Format("mission_id = {0} and mission_index = {1}", missionId, missionIndex);
		return Find(where);
	}

	public List<TblUserDailyMission> FindAllByMissionId(int missionId)
	{
		// Filters on mission_id alone, so every mission_index stored for that mission is returned,
		// with no ordering given.
		string where = string.Format("mission_id = {0}", missionId);
		return FindAll<TblUserDailyMission>(where);
	}

	/// <summary>
	/// select all
	/// </summary>
	/// <param name="where"></param>
	/// <returns></returns>
	public List<TblUserDailyMission> FindAll(string where = null, string orderFields = null, string orderMode = "ASC")
	{
		return FindAll<TblUserDailyMission>(where, orderFields, orderMode);
	}

	/// <summary>
	/// insert or update
	/// </summary>
	/// <param name="table"></param>
	public void Save(TblUserDailyMission table)
	{
		string where = string.Format("mission_id = {0} and mission_index = {1}", table.mission_id, table.mission_index);
		Save<TblUserDailyMission>(table, where);
	}

	public void AddAll(List<TblUserDailyMission> tableList)
	{
		AddAll<TblUserDailyMission>(tableList);
	}

	public void UpdateAll(List<TblUserDailyMission> tableList)
	{
		// Clearing before adding leaves only the rows of tableList.
		DeleteAll();
		AddList(tableList);
	}

	public void DeleteByPK(int missionId, int missionIndex)
	{
		string where = string.Format("mission_id = {0} and mission_index = {1}", missionId, missionIndex);
		DeleteAll(where);
	}
}
