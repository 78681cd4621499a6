/*
 * Reads and writes grade bonus master rows keyed by bonus_id. Every lookup, save and delete builds
 * a bonus_id = n WHERE string for the ModMasterBase helpers.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterGradeBonus : ModMasterBase<MstGradeBonus>
{
    public ModMasterGradeBonus() : base() { }
   
   /// <summary>
   /// For example, FindByPK(3) builds bonus_id = 3.
   /// </summary>
   public MstGradeBonus FindByPK(int bonus_id) { string strWhere = string.Format("bonus_id = {0}",  bonus_id ); return Find(strWhere); }
   public List<MstGradeBonus> FindAll(string where = null) { return FindAll<MstGradeBonus>(where); }

    public void Save(MstGradeBonus table)
    {
        // Takes the key from the record's own bonus_id, which matches the condition that FindByPK
        // builds.
        string strWhere = string.Format("bonus_id = {0}",  table.bonus_id);
        Save<MstGradeBonus>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstGradeBonus table = new MstGradeBonus();
        AddAllByJson<MstGradeBonus>(table, data);
    }

    public void UpdateAll(List<MstGradeBonus> tableList)
    {
        // DeleteAll has no filter and runs before AddList, so the list replaces the stored rows
        // rather than adding to them.
        DeleteAll();
        AddList<MstGradeBonus>(tableList);
    }

    public void DeleteByPK(int bonus_id)
    {
        string strWhere = string.Format("bonus_id = {0}",  bonus_id );
        DeleteAll(strWhere);
    }
}
