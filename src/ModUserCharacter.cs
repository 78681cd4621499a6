/*
 * Maps the TblUserCharacter table, keyed by id, onto the ModUserBase helpers. Keyed methods format
 * an "id = n" condition, FindAll passes optional ordering through, and UpdateAll replaces all rows
 * with a given list.
 */
using System.Collections.Generic;
using LitJson;

public class ModUserCharacter : ModUserBase<TblUserCharacter>
{
	public ModUserCharacter() : base()
	{
	}

	public TblUserCharacter FindByPK(int id)
	{
		// FindByPK(7) searches with "id = 7".
		string where = string.Format("id = {0}", id);
		return Find(where);
	}

	/// <summary>
	/// select all
	/// </summary>
	/// <param name="where"></param>
	/// <returns></returns>
	public List<TblUserCharacter> FindAll(string where = null, string orderFields = null, string orderMode = "ASC")
	{
		return FindAll<TblUserCharacter>(where, orderFields, orderMode);
	}

	/// <summary>
	/// insert or update
	/// </summary>
	/// <param name="table"></param>
	public void Save(TblUserCharacter table)
	{
		string where = string.Format("id = {0}", table.id);
		Save<TblUserCharacter>(table, where);
	}

	public void AddAll(List<TblUserCharacter> tableList)
	{
		AddAll<TblUserCharacter>(tableList);
	}

	public void UpdateAll(List<TblUserCharacter> tableList)
	{
		// Rows are cleared before the list is added, so none of the old rows survive.
		DeleteAll();
		AddList(tableList);
	}

	public void DeleteByPK(int id)
	{
		string where = string.Format("id = {0}", id);
		DeleteAll(where);
	}
}
