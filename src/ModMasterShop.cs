/*
 * Reads and writes shop master rows keyed by shop_id. Each method formats an integer into a
 * shop_id = n WHERE string for the ModMasterBase helpers.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterShop : ModMasterBase<MstShop>
{
    public ModMasterShop() : base() { }
   
   /// <summary>
   /// For example, FindByPK(5) builds shop_id = 5.
   /// </summary>
   public MstShop FindByPK(int id) { string strWhere = string.Format("shop_id = {0}",  id ); return Find(strWhere); }
   public List<MstShop> FindAll(string where = null) { return FindAll<MstShop>(where); }

    public void Save(MstShop table)
    {
        // Takes the key from the record's shop_id field.
        string strWhere = string.Format("shop_id = {0}",  table.shop_id);
        Save<MstShop>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstShop table = new MstShop();
        AddAllByJson<MstShop>(table, data);
    }

    public void UpdateAll(List<MstShop> tableList)
    {
        // The unfiltered delete runs first, so after AddList the table holds only tableList.
        DeleteAll();
        AddList<MstShop>(tableList);
    }

    public void DeleteByPK(int id)
    {
        string strWhere = string.Format("shop_id = {0}",  id );
        DeleteAll(strWhere);
    }
}
