/*
 * Gives list-based access to the TblUserGacha table through the ModUserBase helpers, with no key
 * lookup or keyed delete. Rows are read with FindAll, added singly or in bulk, and replaced
 * wholesale by UpdateAll.
 */
using System.Collections.Generic;
using LitJson;

public class ModUserGacha : ModUserBase<TblUserGacha>
{
	public ModUserGacha() : base()
	{
	}

	/// <summary>
	/// select all
	/// </summary>
	/// <param name="where"></param>
	/// <returns></returns>
	public List<TblUserGacha> FindAll(string where = null, string orderFields = null, string orderMode = "ASC")
	{
		return FindAll<TblUserGacha>(where, orderFields, orderMode);
	}

	/// <summary>
	/// insert or update
	/// </summary>
	/// <param name="table"></param>
	public void Save(TblUserGacha table)
	{
		// No key condition is passed, so which row is written is decided entirely by the base
		// Save.
		Save<TblUserGacha>(table, null);
	}

	public void AddAll(List<TblUserGacha> tableList)
	{
		AddAll<TblUserGacha>(tableList);
	}

	public void Add(TblUserGacha table)
	{
		Add<TblUserGacha>(table);
	}

	public void UpdateAll(List<TblUserGacha> tableList)
	{
		// Clearing first means the table afterwards holds only tableList.
		DeleteAll();
		AddList(tableList);
	}
}
