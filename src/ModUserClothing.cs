/*
 * Maps the TblUserClothing table, keyed by id, onto the ModUserBase helpers. Keyed lookup, save
 * and delete each build an "id = n" condition, and UpdateAll swaps in a complete new list.
 */
using System.Collections.Generic;
using LitJson;

public class ModUserClothing : ModUserBase<TblUserClothing>
{
	public ModUserClothing() : base()
	{
	}

	public TblUserClothing FindByPK(int id)
	{
		// FindByPK(9) builds the condition "id = 9".
		string where = string.Format("id = {0}", id);
		return Find(where);
	}

	/// <summary>
	/// select all
	/// </summary>
	/// <param name="where"></param>
	/// <returns></returns>
	public List<TblUserClothing> FindAll(string where = null, string orderFields = null, string orderMode = "ASC")
	{
		return FindAll<TblUserClothing>(where, orderFields, orderMode);
	}

	/// <summary>
	/// insert or update
	/// </summary>
	/// <param name="table"></param>
	public void Save(TblUserClothing table)
	{
		string where = string.Format("id = {0}", table.id);
		Save<TblUserClothing>(table, where);
	}

	public void AddAll(List<TblUserClothing> tableList)
	{
		AddAll<TblUserClothing>(tableList);
	}

	public void UpdateAll(List<TblUserClothing> tableList)
	{
		// Deletion runs first so the freshly added rows are not removed with the old ones.
		DeleteAll();
		AddList(tableList);
	}

	public void DeleteByPK(int id)
	{
		string where = string.Format("id = {0}", id);
		DeleteAll(where);
	}
}
