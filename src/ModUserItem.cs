/*
 * Maps the TblUserItem table, keyed by id, onto the ModUserBase helpers. Lookup, save and delete
 * build an "id = n" condition, and UpdateAll replaces the whole table with a list.
 */
using System.Collections.Generic;
using LitJson;

public class ModUserItem : ModUserBase<TblUserItem>
{
	public ModUserItem() : base()
	{
	}

	public TblUserItem FindByPK(int id)
	{
		// FindByPK(11) searches with "id = 11".
		string where = string.Format("id = {0}", id);
		return Find(where);
	}

	/// <summary>
	/// select all
	/// </summary>
	/// <param name="where"></param>
	/// <returns></returns>
	public List<TblUserItem> FindAll(string where = null, string orderFields = null, string orderMode = "ASC")
	{
		return FindAll<TblUserItem>(where, orderFields, orderMode);
	}

	/// <summary>
	/// insert or update
	/// </summary>
	/// <param name="table"></param>
	public void Save(TblUserItem table)
	{
		string where = string.Format("id = {0}", table.id);
		Save<TblUserItem>(table, where);
	}

	public void AddAll(List<TblUserItem> tableList)
	{
		AddAll<TblUserItem>(tableList);
	}

	public void UpdateAll(List<TblUserItem> tableList)
	{
		// Deleting before adding keeps only the rows of tableList.
		DeleteAll();
		AddList(tableList);
	}

	public void DeleteByPK(int id)
	{
		string where = string.Format("id = {0}", id);
		DeleteAll(where);
	}
}
