/*
 * Reads and writes login grade master rows. The key column is grade_id, even though the parameters
 * are named id, and every method builds a WHERE string for ModMasterBase.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterLoginGrade : ModMasterBase<MstLoginGrade>
{
    public ModMasterLoginGrade() : base() { }
   
   /// <summary>
   /// The id argument is matched against grade_id; for example, FindByPK(4) builds grade_id = 4.
   /// </summary>
   public MstLoginGrade FindByPK(int id) { string strWhere = string.Format("grade_id = {0}",  id ); return Find(strWhere); }
   public List<MstLoginGrade> FindAll(string where = null) { return FindAll<MstLoginGrade>(where); }

    public void Save(MstLoginGrade table)
    {
        // Takes the key from the record's grade_id field.
        string strWhere = string.Format("grade_id = {0}",  table.grade_id);
        Save<MstLoginGrade>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstLoginGrade table = new MstLoginGrade();
        AddAllByJson<MstLoginGrade>(table, data);
    }

    public void UpdateAll(List<MstLoginGrade> tableList)
    {
        // The unfiltered DeleteAll runs before AddList, so the result holds only the given list.
        DeleteAll();
        AddList<MstLoginGrade>(tableList);
    }

    public void DeleteByPK(int id)
    {
        string strWhere = string.Format("grade_id = {0}",  id );
        DeleteAll(strWhere);
    }
}
