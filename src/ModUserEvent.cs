/*
 * Maps the TblUserEvent table, keyed by event_id, onto the ModUserBase helpers. Keyed methods
 * build an "event_id = n" condition, FindAll forwards ordering options, and UpdateAll replaces all
 * rows with a list.
 */
using System.Collections.Generic;
using LitJson;

public class ModUserEvent : ModUserBase<TblUserEvent>
{
	public ModUserEvent() : base()
	{
	}

	public TblUserEvent FindByPK(int eventId)
	{
		// FindByPK(3) searches with "event_id = 3".
		string where = string.Format("event_id = {0}", eventId);
		return Find(where);
	}

	/// <summary>
	/// select all
	/// </summary>
	/// <param name="where"></param>
	/// <returns></returns>
	public List<TblUserEvent> FindAll(string where = null, string orderFields = null, string orderMode = "ASC")
	{
		return FindAll<TblUserEvent>(where, orderFields, orderMode);
	}

	/// <summary>
	/// insert or update
	/// </summary>
	/// <param name="table"></param>
	public void Save(TblUserEvent table)
	{
		string where = string.Format("event_id = {0}", table.event_id);
		Save<TblUserEvent>(table, where);
	}

	public void AddAll(List<TblUserEvent> tableList)
	{
		AddAll<TblUserEvent>(tableList);
	}

	public void UpdateAll(List<TblUserEvent> tableList)
	{
		// Rows are deleted before the list is added, so only the new list remains.
		DeleteAll();
		AddList(tableList);
	}

	public void DeleteByPK(int eventId)
	{
		string where = string.Format("event_id = {0}", eventId);
		DeleteAll(where);
	}
}
