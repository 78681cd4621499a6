/*
 * Reads and writes present master rows keyed by present_id. There is both a single-row lookup and
 * a list lookup, and the two build the same condition.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterPresent : ModMasterBase<MstPresent>
{
    public ModMasterPresent() : base() { }
   
   /// <summary>
   /// The id argument is matched against present_id; for example, FindByPK(7) builds present_id =
   /// 7.
   /// </summary>
   public MstPresent FindByPK(int id) { string strWhere = string.Format("present_id = {0}",  id ); return Find(strWhere); }
   public List<MstPresent> FindAll(string where = null) { return FindAll<MstPresent>(where); }

   /// <summary>
   /// Builds the same present_id = n condition as FindByPK but returns every matching row as a list
   /// instead of a single record.
   /// </summary>
   public List<MstPresent> FindAllById(int id) { string strWhere = string.Format("present_id = {0}",  id ); return FindAll<MstPresent>(strWhere); }

    public void AddAll(JsonData data)
    {
        MstPresent table = new MstPresent();
        AddAllByJson<MstPresent>(table, data);
    }

    public void Save(MstPresent table)
    {
        // Takes the key from the record's present_id field.
        string strWhere = string.Format("present_id = {0}",  table.present_id);
        Save<MstPresent>(table, strWhere);
    }

    public void UpdateAll(List<MstPresent> tableList)
    {
        // The unfiltered DeleteAll comes first, so after AddList the rows are exactly tableList.
        DeleteAll();
        AddList<MstPresent>(tableList);
    }

    public void DeleteByPK(int id)
    {
        string strWhere = string.Format("present_id = {0}",  id );
        DeleteAll(strWhere);
    }
}
