/*
 * Offers list reads, bulk loading from JSON and whole-table replacement for shop condition rows.
 * There is no single-row lookup, save or delete.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterShopCondition : ModMasterBase<MstShopCondition>
{
    public ModMasterShopCondition() : base() { }
   
   /// <summary>
   /// Filters on base_shop_id and type; for example, FindAllByIdAndtype(3, 2) builds base_shop_id =
   /// 3 AND type = 2.
   /// </summary>
   public List<MstShopCondition> FindAllByIdAndtype(int id,int type) { string strWhere = string.Format ("base_shop_id = {0} AND type = {1}",id,type); return FindAll<MstShopCondition>(strWhere); }
   public List<MstShopCondition> FindAll(string where = null) { return FindAll<MstShopCondition>(where); }

   public void AddAll(JsonData data)
    {
        MstShopCondition table = new MstShopCondition();
        AddAllByJson<MstShopCondition>(table, data);
    }
    

    public void UpdateAll(List<MstShopCondition> tableList)
    {
        // DeleteAll runs without a filter before AddList, so the list replaces the stored rows.
        DeleteAll();
        AddList<MstShopCondition>(tableList);
    }
}
