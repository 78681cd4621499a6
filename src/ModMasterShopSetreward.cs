/*
 * Offers only filtered or unfiltered list reads, bulk loading from JSON and whole-table
 * replacement. It has no key lookup, save or delete.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterShopSetreward : ModMasterBase<MstShopSetreward>
{
    public ModMasterShopSetreward() : base() { }
   
   public List<MstShopSetreward> FindAll(string where = null) { return FindAll<MstShopSetreward>(where); }

    public void AddAll(JsonData data)
    {
        MstShopSetreward table = new MstShopSetreward();
        AddAllByJson<MstShopSetreward>(table, data);
    }

    public void UpdateAll(List<MstShopSetreward> tableList)
    {
        // The unfiltered DeleteAll comes first, so after AddList only the given list remains.
        DeleteAll();
        AddList<MstShopSetreward>(tableList);
    }

}
