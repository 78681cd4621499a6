/*
 * Reads and writes gacha bonus master rows. The key column is bonus_id, even though the parameters
 * are named id, and every method formats that key into a WHERE string for ModMasterBase.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterGachaBonus : ModMasterBase<MstGachaBonus>
{
    public ModMasterGachaBonus() : base() { }
   
   /// <summary>
   /// The id argument is matched against bonus_id; for example, FindByPK(5) builds bonus_id = 5.
   /// </summary>
   public MstGachaBonus FindByPK(int id) { string strWhere = string.Format("bonus_id = {0}",  id ); return Find(strWhere); }
   public List<MstGachaBonus> FindAll(string where = null) { return FindAll<MstGachaBonus>(where); }

    public void Save(MstGachaBonus table)
    {
        // Takes the key from the record's bonus_id field.
        string strWhere = string.Format("bonus_id = {0}",  table.bonus_id);
        Save<MstGachaBonus>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstGachaBonus table = new MstGachaBonus();
        AddAllByJson<MstGachaBonus>(table, data);
    }

    public void UpdateAll(List<MstGachaBonus> tableList)
    {
        // DeleteAll has no filter here, so AddList rebuilds the rows from the given list alone.
        DeleteAll();
        AddList<MstGachaBonus>(tableList);
    }

    public void DeleteByPK(int id)
    {
        string strWhere = string.Format("bonus_id = {0}",  id );
        DeleteAll(strWhere);
    }
}
