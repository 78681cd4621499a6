/*
 * Maps the TblUserCharacterEvent table onto the ModUserBase helpers, with rows keyed by event_id
 * together with character_id. One overload of FindByPK narrows only by event, and UpdateAll
 * replaces every row with a new list.
 */
using System.Collections.Generic;
using LitJson;

public class ModUserCharacterEvent : ModUserBase<TblUserCharacterEvent>
{
	public ModUserCharacterEvent() : base()
	{
	}

	public TblUserCharacterEvent FindByPK(int eventId, int characterId)
	{
		// FindByPK(5, 2) builds "event_id = 5 AND character_id = 2".
		string where = string.Format("event_id = {0} AND character_id = {1}", eventId, characterId);
		return Find(where);
	}

	public TblUserCharacterEvent FindByPK(int eventId)
	{
		// Only event_id is matched here, so several rows can qualify; which of them comes back is
		// left to the base Find.
		string where = string.Format("event_id = {0}", eventId);
		return Find(where);
	}

	/// <summary>
	/// select all
	/// </summary>
	/// <param name="where"></param>
	/// <returns></returns>
	public List<TblUserCharacterEvent> FindAll(string where = null, string orderFields = null, string orderMode = "ASC")
	{
		return FindAll<TblUserCharacterEvent>(where, orderFields, orderMode);
	}

	/// <summary>
	/// insert or update
	/// </summary>
	/// <param name="table"></param>
	public void Save(TblUserCharacterEvent table)
	{
		// The save condition uses the same two columns as the two-argument lookup and DeleteByPK.
		string where = string.Format("event_id = {0} AND character_id = {1}", table.event_id, table.character_id);
		Save<TblUserCharacterEvent>(table, where);
	}

	public void AddAll(List<TblUserCharacterEvent> tableList)
	{
		AddAll<TblUserCharacterEvent>(tableList);
	}

	public void UpdateAll(List<TblUserCharacterEvent> tableList)
	{
		// Clearing before adding leaves only the rows of tableList.
		DeleteAll();
		AddList(tableList);
	}

	public void DeleteByPK(int eventId, int characterId)
	{
		string where = string.Format("event_id = {0} AND character_id = {1}", eventId, characterId);
		DeleteAll(where);
	}
}
