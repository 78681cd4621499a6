/*
 * Maps the TblUserPresent table, keyed by uid, onto the ModUserBase helpers. Single rows are
 * found, saved and deleted by uid, and FindAllByStatus filters on one status value. FindAll also
 * forwards ordering and a row limit, and UpdateAll replaces all rows.
 */
using System.Collections.Generic;
using LitJson;

public class ModUserPresent : ModUserBase<TblUserPresent>
{
    public ModUserPresent() : base()
    {
    }

    public TblUserPresent FindByPK(int uid)
    {
        // FindByPK(20) searches with "uid = 20".
        string where = string.Format("uid = {0}", uid);
        return Find(where);
    }

    public List<TblUserPresent> FindAllByStatus(int status)
    {
        // FindAllByStatus(1) builds "status = 1" and passes no ordering or limit.
        string where = string.Format("status = {0}", status);
        return FindAll<TblUserPresent>(where);
    }

    /// <summary>
    /// select all
    /// </summary>
    /// <param name="where"></param>
    /// <returns></returns>
    public List<TblUserPresent> FindAll(string where = null, string orderFields=null, string orderMode = "ASC", int limit = 0)
    {
        // The limit is forwarded unchanged; what its default of 0 means is decided by the base
        // helper.
        return FindAll<TblUserPresent>(where, orderFields, orderMode, limit);
    }

    /// <summary>
    /// insert or update
    /// </summary>
    /// <param name="table"></param>
    public void Save(TblUserPresent table)
    {
        string where = string.Format("uid = {0}", table.uid);
        Save<TblUserPresent>(table, where);
    }

    public void AddAll(List<TblUserPresent> tableList)
    {
        AddAll<TblUserPresent>(tableList);
    }

    public void UpdateAll(List<TblUserPresent> tableList)
    {
        // Clearing first leaves just the rows of tableList.
        DeleteAll();
        AddList(tableList);
    }

    public void DeleteByPK(int uid)
    {
        string where = string.Format("uid = {0}", uid);
        DeleteAll(where);
    }
}
