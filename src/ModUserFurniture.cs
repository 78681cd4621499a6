using System.Collections.Generic;
using LitJson;

public class ModUserFurniture : ModUserBase<TblUserFurniture>
{
	public ModUserFurniture() : base()
	{
	}

	public TblUserFurniture FindByPK(int uid)
	{
        string where = string.Format("uid = {0}", uid);
		return Find(where);
	}

	/// <summary>
	/// select all
	/// </summary>
	/// <param name="where"></param>
	/// <returns></returns>
	public List<TblUserFurniture> FindAll(string where = null, string orderFields = null, string orderMode = "ASC")
	{
		return FindAll<TblUserFurniture>(where, orderFields, orderMode);
	}
	/// <summary>
	/// select all by group id.
	/// </summary>
	/// <param name="groupBy"></param>
	/// <param name="sumField"></param>
	/// <param name="where"></param>
	/// <param name="orderFields"></param>
	/// <param name="orderMode"></param>
	/// <returns></returns>
	public List<TblUserFurniture> FindAllWithGroupBy(string groupBy, string sumField , string where = null, string orderFields = null, string orderMode = "ASC")
	{
		return FindAllWithGroupBy<TblUserFurniture>(groupBy, sumField , where, orderFields, orderMode);
	}

	/// <summary>
	/// insert or update
	/// </summary>
	/// <param name="table"></param>
	public void Save(TblUserFurniture table)
	{
		string where = string.Format("uid = {0}", table.uid);
		Save<TblUserFurniture>(table, where);
	}

	public void AddAll(List<TblUserFurniture> tableList)
	{
		AddAll<TblUserFurniture>(tableList);
	}

	public void UpdateAll(List<TblUserFurniture> tableList)
	{
		DeleteAll();
		AddList(tableList);
	}

	public void DeleteByPK(int uid)
	{
		string where = string.Format("uid = {0}", uid);
		DeleteAll(where);
	}
}
