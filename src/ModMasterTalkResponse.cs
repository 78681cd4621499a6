/*
 * Wraps the MstTalkResponse table for the generic ModMasterBase helpers, turning a pair of ids
 * into the row condition used by lookup, save and delete. Rows are keyed by response_id together
 * with response_index. Bulk data comes either from JSON or from a list that replaces the table.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterTalkResponse : ModMasterBase<MstTalkResponse>
{
    public ModMasterTalkResponse() : base()
    {
    }

    public MstTalkResponse FindByPK(int id, int idx)
    {
        // The condition matches on both key columns, so FindByPK(3, 1) builds "response_id = 3 and
        // response_index = 1".
        string where = string.Format("response_id = {0} and response_index = {1}", id, idx);
        return Find(where);
    }

    /// <summary>
    /// select all
    /// </summary>
    /// <param name="where"></param>
    /// <returns></returns>
    public List<MstTalkResponse> FindAll(string where = null)
    {
        return FindAll<MstTalkResponse>(where);
    }

    /// <summary>
    /// insert or update
    /// </summary>
    /// <param name="table"></param>
    public void Save(MstTalkResponse table)
    {
        string where = string.Format("response_id = {0} and response_index = {1}", table.response_id, table.response_index);
        Save<MstTalkResponse>(table, where);
    }

    public void AddAll(JsonData data)
    {
        MstTalkResponse table = new MstTalkResponse();
        // A fresh MstTalkResponse goes to AddAllByJson along with the JSON, and the base helper
        // decides how rows are built from them.
        AddAllByJson<MstTalkResponse>(table, data);
    }

    public void UpdateAll(List<MstTalkResponse> tableList)
    {
        // Clearing first and adding second leaves the table with the rows of tableList; in the
        // other order the new rows would be deleted too.
        DeleteAll();
        AddList(tableList);
    }

    public void DeleteByPK(int id, int idx)
    {
        string where = string.Format("response_id = {0} and response_index = {1}", id, idx);
        DeleteAll(where);
    }
}
