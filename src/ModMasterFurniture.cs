/*
 * Reads and writes furniture master rows by integer id. Each operation formats the id into an id =
 * n WHERE string for the ModMasterBase helpers.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterFurniture : ModMasterBase<MstFurniture>
{
    public ModMasterFurniture() : base() { }
   
   /// <summary>
   /// For example, FindByPK(40) builds id = 40.
   /// </summary>
   public MstFurniture FindByPK(int id) { string strWhere = string.Format("id = {0}",  id ); return Find(strWhere); }
   public List<MstFurniture> FindAll(string where = null) { return FindAll<MstFurniture>(where); }

    public void Save(MstFurniture table)
    {
        // Uses the record's own id, so Save targets the same condition that FindByPK uses.
        string strWhere = string.Format("id = {0}",  table.id);
        Save<MstFurniture>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstFurniture table = new MstFurniture();
        AddAllByJson<MstFurniture>(table, data);
    }

    public void UpdateAll(List<MstFurniture> tableList)
    {
        // DeleteAll runs without a filter before AddList, so the list replaces the stored rows
        // instead of adding to them.
        DeleteAll();
        AddList<MstFurniture>(tableList);
    }

    public void DeleteByPK(int id)
    {
        string strWhere = string.Format("id = {0}",  id );
        DeleteAll(strWhere);
    }
}
