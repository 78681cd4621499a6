/*
 * Reads and writes resource master rows keyed by a file name string. Every condition quotes the
 * name and doubles any single quotes inside it before formatting.
 */
using System.Collections.Generic;
using LitJson;

public class ModMasterResource : ModMasterBase<MstResource>
{
    public ModMasterResource() : base() { }
   
   /// <summary>
   /// For example, FindByPK("it's.png") builds file_name = 'it''s.png'.
   /// </summary>
   public MstResource FindByPK(string fileName) { string strWhere = string.Format("file_name = '{0}'",  EscapeValue(fileName) ); return Find(strWhere); }
   public List<MstResource> FindAll(string where = null) { return FindAll<MstResource>(where); }

    public void Save(MstResource table)
    {
        // Escapes the record's file_name in the same way as FindByPK, so the two conditions match.
        string strWhere = string.Format("file_name = '{0}'",  EscapeValue(table.file_name));
        Save<MstResource>(table, strWhere);
    }

    public void AddAll(JsonData data)
    {
        MstResource table = new MstResource();
        AddAllByJson<MstResource>(table, data);
    }

    public void UpdateAll(List<MstResource> tableList)
    {
        // DeleteAll runs without a filter before AddList, so the list replaces the stored rows.
        DeleteAll();
        AddList<MstResource>(tableList);
    }

    public void DeleteByPK(string fileName)
    {
        string strWhere = string.Format("file_name = '{0}'",  EscapeValue(fileName) );
        DeleteAll(strWhere);
    }

    private static string EscapeValue(string value)
    {
        // Doubling each quote keeps it inside the quoted literal. Null stays null, and
        // string.Format writes a null argument as an empty string, giving file_name = ''.
        return value == null ? null : value.Replace("'", "''");
    }
}
