/*
 * Typed access to the character master table through ModMasterBase<MstCharacter>, keyed by a bare
 * numeric id such as id = 7, with bulk insert from JSON and full replacement from a list.
 */
using System.Collections.Generic;

using LitJson;

public class ModMasterCharacter : ModMasterBase<MstCharacter>
{
    public ModMasterCharacter()
    {
    }

    public MstCharacter FindByPK(int id)
    {
        string where = string.Format("id = {0}", id);
        return Find(where);
    }

    public List<MstCharacter> FindAll(string where = null)
    {
        return FindAll<MstCharacter>(where);
    }

    public void Save(MstCharacter table)
    {
        string where = string.Format("id = {0}", table.id);
        Save<MstCharacter>(table, where);
    }

    //JSONから一括インサート
    public void AddAll(JsonData data)
    {
        MstCharacter mstData = new MstCharacter();
        AddAllByJson<MstCharacter>(mstData, data);
    }

    public void UpdateAll(List<MstCharacter> tableList)
    {
        // Every row is deleted by the unconditioned DeleteAll, and then the list's records are
        // added one Add at a time.
        DeleteAll();
        AddList(tableList);
    }

    public void DeleteByPK(int id)
    {
        string where = string.Format("id = {0}", id);
        DeleteAll(where);
    }
}
