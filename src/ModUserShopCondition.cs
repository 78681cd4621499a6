/*
 * Stores and reloads shop condition rows through the generic ModUserBase helpers, either filtered
 * by status or by a where clause the caller builds.
 */
using System.Collections.Generic;
using LitJson;

public class ModUserShopCondition : ModUserBase<TblUserShopCondition>
{
    public ModUserShopCondition() : base()
    {
    }

    public List<TblUserShopCondition> FindAllByStatus(int status)
    {
        // The int is written straight into the clause, so status 2 gives "status = 2".
        string where = string.Format("status = {0}", status);
        return FindAll<TblUserShopCondition>(where);
    }

    /// <summary>
    /// select all
    /// </summary>
    /// <param name="where"></param>
    /// <returns></returns>
    public List<TblUserShopCondition> FindAll(string where = null, string orderFields = null, string orderMode = "ASC", int limit = 0)
    {
        return FindAll<TblUserShopCondition>(where, orderFields, orderMode, limit);
    }

    public void AddAll(List<TblUserShopCondition> tableList)
    {
        AddAll<TblUserShopCondition>(tableList);
    }

    /// <summary>
    /// Clears the table with an unconditioned DeleteAll before AddList inserts the new rows, so
    /// rows not in the list are gone.
    /// </summary>
    public void UpdateAll(List<TblUserShopCondition> tableList)
    {
        DeleteAll();
        AddList(tableList);
    }
}
