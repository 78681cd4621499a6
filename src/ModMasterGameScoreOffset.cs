/*
 * Gives only whole-table reads, which a caller-supplied WHERE string can optionally filter, and
 * bulk loading from JSON. It has no key lookup, save or delete.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterGameScoreOffset : ModMasterBase<MstGameScoreOffset>
{
    public ModMasterGameScoreOffset() : base() { }
   
   public List<MstGameScoreOffset> FindAll(string where = null) { return FindAll<MstGameScoreOffset>(where); }

    public void AddAll(JsonData data)
    {
        MstGameScoreOffset table = new MstGameScoreOffset();
        AddAllByJson<MstGameScoreOffset>(table, data);
    }

}
