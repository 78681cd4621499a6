/*
 * Stores talk points keyed by the pair of main character and character. The lookup, save and
 * delete methods each build the same two-column where clause, while FindAllByMainCharacter filters
 * on the first column only.
 */
using System.Collections.Generic;
using LitJson;

public class ModUserTalkPoint : ModUserBase<TblUserTalkPoint>
{
	public ModUserTalkPoint() : base()
	{
	}

	public TblUserTalkPoint FindByPK(int main_id, int character_id)
	{
		// The main_id parameter maps to the main_character_id column, so FindByPK(3, 7) gives
		// "main_character_id = 3 and character_id = 7".
		string where = string.Format("main_character_id = {0} and character_id = {1}", main_id, character_id);
		return Find(where);
	}

	public List<TblUserTalkPoint> FindAllByMainCharacter(int id)
	{
		string where = string.Format("main_character_id = {0}", id);
		return FindAll<TblUserTalkPoint>(where);
	}

	/// <summary>
	/// select all
	/// </summary>
	/// <param name="where"></param>
	/// <returns></returns>
	public List<TblUserTalkPoint> FindAll(string where = null, string orderFields = null, string orderMode = "ASC")
	{
		return FindAll<TblUserTalkPoint>(where, orderFields, orderMode);
	}

	/// <summary>
	/// insert or update
	/// </summary>
	/// <param name="table"></param>
	public void Save(TblUserTalkPoint table)
	{
		// Both key columns come from the row itself, so a save matches only the row with that
		// exact pair.
		string where = string.Format("main_character_id = {0} and character_id = {1}", table.main_character_id, table.character_id);
		Save<TblUserTalkPoint>(table, where);
	}

	public void AddAll(List<TblUserTalkPoint> tableList)
	{
		AddAll<TblUserTalkPoint>(tableList);
	}

	/// <summary>
	/// Wipes every talk point for every main character before adding the list.
	/// </summary>
	public void UpdateAll(List<TblUserTalkPoint> tableList)
	{
		DeleteAll();
		AddList(tableList);
	}

	public void DeleteByPK(int main_id, int character_id)
	{
		string where = string.Format("main_character_id = {0} and character_id = {1}", main_id, character_id);
		DeleteAll(where);
	}
}
