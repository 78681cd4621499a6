/*
 * Maps the TblUserMission table onto the ModUserBase helpers, with rows keyed by shop_id together
 * with character_id. Single rows are found, saved and deleted by that pair. FindAllByMainCharacter
 * lists one character's rows across all shops, and UpdateAll replaces the table.
 */
using System.Collections.Generic;
using LitJson;

public class ModUserMission : ModUserBase<TblUserMission>
{
	public ModUserMission() : base()
	{
	}

	public TblUserMission FindByPK(int shop_id, int character_id)
	{
		// FindByPK(6, 1) builds "shop_id = 6 and character_id = 1".
		string where = string.Format("shop_id = {0} and character_id = {1}", shop_id, character_id);
		return Find(where);
	}

	public List<TblUserMission> FindAllByMainCharacter(int character_id)
	{
		// Only character_id is matched, so the result holds that character's row for each shop_id.
		string where = string.Format("character_id = {0}", character_id);
		return FindAll<TblUserMission>(where);
	}

	/// <summary>
	/// select all
	/// </summary>
	/// <param name="where"></param>
	/// <returns></returns>
	public List<TblUserMission> FindAll(string where = null, string orderFields = null, string orderMode = "ASC")
	{
		return FindAll<TblUserMission>(where, orderFields, orderMode);
	}

	/// <summary>
	/// insert or update
	/// </summary>
	/// <param name="table"></param>
	public void Save(TblUserMission table)
	{
		// The save condition uses the same key pair as FindByPK and DeleteByPK.
		string where = string.Format("shop_id = {0} and character_id = {1}", table.shop_id, table.character_id);
		Save<TblUserMission>(table, where);
	}

	public void AddAll(List<TblUserMission> tableList)
	{
		AddAll<TblUserMission>(tableList);
	}

	public void UpdateAll(List<TblUserMission> tableList)
	{
		// Clearing first leaves just the rows of tableList.
		DeleteAll();
		AddList(tableList);
	}

	public void DeleteByPK(int shop_id, int character_id)
	{
		string where = string.Format("shop_id = {0} and character_id = {1}", shop_id, character_id);
		DeleteAll(where);
	}


}
