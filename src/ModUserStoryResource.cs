/*
 * Tracks story resources by file name. Each lookup, save and delete builds a where clause on the
 * quoted file_name column, and EscapeSql is applied to every name placed in that literal. Save
 * always writes a fresh row that holds only the name.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class ModUserStoryResource : ModUserBase<TblUserStoryResource>
{
	public ModUserStoryResource() : base()
	{
	}

	public TblUserStoryResource FindByPK(string fileName)
	{
		// The name sits inside single quotes, so it has to be escaped before formatting.
		string where = string.Format("file_name = '{0}'", EscapeSql(fileName));
		return Find(where);
	}

	/// <summary>
	/// select all
	/// </summary>
	/// <param name="where"></param>
	/// <returns></returns>
	public List<TblUserStoryResource> FindAll(string where = null, string orderFields = null, string orderMode = "ASC")
	{
		return FindAll<TblUserStoryResource>(where, orderFields, orderMode);
	}

	/// <summary>
	/// insert or update
	/// </summary>
	/// <param name="fileName"></param>
	public void Save(string fileName)
	{
		// The new row has only file_name set and is matched against existing rows by that name.
		TblUserStoryResource table = new TblUserStoryResource();
		table.file_name = fileName;
		string where = string.Format("file_name = '{0}'", EscapeSql(table.file_name));
		Save<TblUserStoryResource>(table, where);
	}

	public void AddAll(List<TblUserStoryResource> tableList)
	{
		AddAll<TblUserStoryResource>(tableList);
	}

	public void UpdateAll(List<TblUserStoryResource> tableList)
	{
		DeleteAll();
		AddList(tableList);
	}

	public void DeleteByPK(string fileName)
	{
		string where = string.Format("file_name = '{0}'", EscapeSql(fileName));
		DeleteAll(where);
	}

	/// <summary>
	/// Doubles each single quote so that "a'b" becomes "a''b" inside the literal. Null stays null.
	/// </summary>
	static string EscapeSql(string value)
	{
		return (value == null) ? null : value.Replace("'", "''");
	}
}
