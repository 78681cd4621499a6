/*
 * Maps the TblUserAlbum table onto the ModUserBase helpers, with each row identified by id
 * together with type. Keyed lookups, saves and deletes format that pair into a condition, FindAll
 * adds optional ordering, and UpdateAll swaps the table's contents for a new list.
 */
using System.Collections.Generic;
using LitJson;

public class ModUserAlbum : ModUserBase<TblUserAlbum>
{
	public ModUserAlbum() : base()
	{
	}

	public TblUserAlbum FindByPK(int id, int type)
	{
		// FindByPK(4, 2) builds "id = 4 and type = 2", so both columns together pick the row.
		string where = string.Format("id = {0} and type = {1}", id, type);
		return Find(where);
	}

	/// <summary>
	/// select all
	/// </summary>
	/// <param name="where"></param>
	/// <returns></returns>
	public List<TblUserAlbum> FindAll(string where = null, string orderFields = null, string orderMode = "ASC")
	{
		return FindAll<TblUserAlbum>(where, orderFields, orderMode);
	}

	/// <summary>
	/// insert or update
	/// </summary>
	/// <param name="table"></param>
	public void Save(TblUserAlbum table)
	{
		string where = string.Format("id = {0} and type = {1}", table.id, table.type);
		Save<TblUserAlbum>(table, where);
	}

	public void AddAll(List<TblUserAlbum> tableList)
	{
		AddAll<TblUserAlbum>(tableList);
	}

	public void UpdateAll(List<TblUserAlbum> tableList)
	{
		// Deleting first and then adding leaves just the rows of tableList.
		DeleteAll();
		AddList(tableList);
	}

	public void DeleteByPK(int id, int type)
	{
		string where = string.Format("id = {0} and type = {1}", id, type);
		DeleteAll(where);
	}
}
