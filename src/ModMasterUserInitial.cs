/*
 * Gives read access to the MstUserInitial table and fills it from JSON through the ModMasterBase
 * helpers; it has no keyed lookup, save or delete.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterUserInitial : ModMasterBase<MstUserInitial>
{
    public ModMasterUserInitial() :
        base()
    {
    }

    /// <summary>
    /// select all
    /// </summary>
    /// <param name="where"></param>
    /// <returns></returns>
    public List<MstUserInitial> FindAll(string where = null)
    {
        return FindAll<MstUserInitial>(where);
    }

    public void AddAll(JsonData data)
    {
        // An empty MstUserInitial goes to AddAllByJson together with the JSON data.
        MstUserInitial table = new MstUserInitial();
        AddAllByJson<MstUserInitial>(table, data);
    }
}
