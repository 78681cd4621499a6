/*
 * Stores and reloads shop set reward rows through the generic ModUserBase helpers, with a status
 * filter and a pass-through query that takes ordering and a limit.
 */
using System.Collections.Generic;
using LitJson;

public class ModUserShopSetreward : ModUserBase<TblUserShopSetreward>
{
    public ModUserShopSetreward() : base()
    {
    }

    public List<TblUserShopSetreward> FindAllByStatus(int status)
    {
        // For example, status 1 produces "status = 1", which FindAll then uses as its where
        // clause.
        string where = string.Format("status = {0}", status);
        return FindAll<TblUserShopSetreward>(where);
    }

    /// <summary>
    /// select all
    /// </summary>
    /// <param name="where"></param>
    /// <returns></returns>
    public List<TblUserShopSetreward> FindAll(string where = null, string orderFields = null, string orderMode = "ASC", int limit = 0)
    {
        return FindAll<TblUserShopSetreward>(where, orderFields, orderMode, limit);
    }

    public void AddAll(List<TblUserShopSetreward> tableList)
    {
        AddAll<TblUserShopSetreward>(tableList);
    }

    /// <summary>
    /// Replacing happens in two steps, delete everything then add the list, so the order must stay
    /// as shown.
    /// </summary>
    public void UpdateAll(List<TblUserShopSetreward> tableList)
    {
        DeleteAll();
        AddList(tableList);
    }
}
