/*
 * Reads and writes talk message rows keyed by the pair id and index. Each condition quotes the
 * index column name with backticks.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterTalkMessage : ModMasterBase<MstTalkMessage>
{
    public ModMasterTalkMessage() : base() { }

    /// <summary>
    /// The backticks are needed because INDEX is a reserved SQL keyword and would not parse as a
    /// bare column name. For example, FindByPK(5, 0) builds id = 5 AND `index` = 0.
    /// </summary>
    public MstTalkMessage FindByPK(int id, int index) { string strWhere = string.Format("id = {0} AND `index` = {1}", id, index); return Find(strWhere); }
    public List<MstTalkMessage> FindAll(string where = null) { return FindAll<MstTalkMessage>(where); }

    public void Save(MstTalkMessage table)
    {
        // Uses the record's id and index fields, in the same form that FindByPK uses.
        string strWhere = string.Format("id = {0} AND `index` = {1}", table.id, table.index);
        Save<MstTalkMessage>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstTalkMessage table = new MstTalkMessage();
        AddAllByJson<MstTalkMessage>(table, data);
    }

    public void UpdateAll(List<MstTalkMessage> tableList)
    {
        // The unfiltered delete runs before AddList, so the list replaces the stored rows.
        DeleteAll();
        AddList<MstTalkMessage>(tableList);
    }

    public void DeleteByPK(int id, int index)
    {
        // Keeps the backtick quoting; without it, the reserved word index would break the
        // condition.
        string strWhere = string.Format("id = {0} AND `index` = {1}", id, index);
        DeleteAll(strWhere);
    }
}
