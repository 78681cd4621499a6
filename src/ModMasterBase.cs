/*
 * Three generic bases, ModMasterBase, ModSystemBase and ModUserBase, give typed record access on
 * top of DataModelBase and name their table from the record type with the prefix m, s or t. Each
 * one keeps a single record in table and a list of records in list. Load and Find fill table from
 * the first matching row through the record's setFields method, and Save() with no argument writes
 * it back. FindAll rebuilds list by copying columns into public fields of the same name, and
 * AddList() with no argument inserts it. Save picks Add or Update from RecordCount and a base Find
 * query.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Reflection;

using LitJson;

/// <summary>
/// Base for master tables. table is created once with new T() and reused by Load, Find and Save().
/// list is replaced on each FindAll and is what AddList() inserts. tmpTable only holds the record
/// FindAll is filling for the current row.
/// </summary>
public class ModMasterBase<T> : DataModelBase where T : new()
{
    //Find用テーブル
    private T table = new T();

    //FindAll用List
    private List<T> list = new List<T>();

    //FindAll用TempTable
    private T tmpTable = default(T);

    //コンストラクタ
    public ModMasterBase()
    {
        //クラス型取得
        string tName = typeof(T).FullName;

        //m + _ + テーブル名
        //-> MstUserXxxあげ ===> m_user_xxx
        string initTblName = "m" + Regex.Replace(tName.Substring(3), "[A-Z]", MatchEvaluate);

        // The first three characters of the full type name are dropped, and MatchEvaluate turns
        // each remaining capital A–Z into an underscore plus its lowercase form before m is
        // prefixed: MstDailyMission → DailyMission → _daily_mission → m_daily_mission. The name
        // needs at least three characters for Substring(3). m is also the prefix
        // SqlDBInstance.getInstance maps to master.db.
        init(initTblName);
    }

    //アッパーキャメルをアンダースコア区切りに変換
    private static string MatchEvaluate(Match m)
    {
        // Regex.Replace calls this once per matched capital and substitutes the returned text for
        // that single letter, e.g. C becomes _c.
        string tblName = m.ToString();
        tblName = "_" + tblName.ToLower();
        return tblName;
    }

    #region Getter Setter

    protected T getTable()
    {
        return table;
    }

    /// <summary>
    /// The (T)(object) cast compiles for any T1 but throws InvalidCastException unless pTable is a
    /// T or null. The record set here is what Save() with no argument writes.
    /// </summary>
    protected void setTable<T1>(T1 pTable)
    {
        table = (T)(object)pTable;
    }

    protected List<T> getList()
    {
        return list;
    }

    /// <summary>
    /// List&lt;T&gt; is invariant, so this cast only succeeds when T1 is exactly T or the argument
    /// is null. The list then becomes the source for AddList() with no argument.
    /// </summary>
    protected void setTableList<T1>(List<T1> pTableList)
    {
        list = (List<T>)(object)pTableList;
    }

    #endregion

    #region CRUD Method

    //Load
    protected void Load()
    {
        //全件検索で取得した結果データより、
        //数ある行から先頭の行のみ検索し保持する
        DataTable dt = base.Find(null);

        //テーブルフィールド取得
        MethodInfo mi = table.GetType().GetMethod("setFields");

        // Only the first row of the unconditioned query is used, and with no rows table keeps its
        // earlier values. setFields is looked up by name on table's runtime type and invoked with
        // the row, so the record type needs exactly one public method of that name that accepts
        // it.
        if (dt.Rows.Count > 0)
        {
            DataRow dr = (DataRow)dt.Rows[0];
            mi.Invoke(table, new object[] { dr });
        }
    }

    //Save
    protected void Save(string where = null)
    {
        // An empty table gets Add without any query. Otherwise base.Find(where) decides: no rows
        // means Add, any row means Update with the same where. What gets written is the held
        // table, so fill it first through Load, Find or setTable.
        if (RecordCount() < 1)
        {
            Add(table);
        }
        else
        {
            DataTable dt = base.Find(where);
            if (dt.Rows.Count == 0)
            {
                Add(table);
            }
            else
            {
                Update(table, where);
            }
        }
    }

    /// <summary>
    /// Unlike Save(), a null or empty where never leads to Update: once the table has rows, a call
    /// without a condition always goes to Add. Example: with rows present, Save(rec, null) adds,
    /// while Save(rec, "id = 7") updates when base.Find returns a row and adds otherwise.
    /// </summary>
    protected void Save<T1>(T1 tableRec, string where = null)
    {
        if (RecordCount() < 1)
        {
            Add(tableRec);
        }
        else
        {
            if (!string.IsNullOrEmpty(where))
            {
                DataTable dt = base.Find(where);
                if (dt.Rows.Count == 0)
                {
                    Add(tableRec);
                }
                else
                {
                    Update(tableRec, where);
                }
            }
            else
            {
                Add(tableRec);
            }
        }
    }

    //AddAllByJson
    protected void AddAllByJson<T1>(T1 mMstData, JsonData data)
    {
        // One insert statement is built per element of data, and all of them run together in a
        // single ExecScript call after the loop. mMstData only supplies its type: its public
        // instance fields give both the column names and the keys read from each JSON element.
        // Column and value are added in the same iteration, so they stay paired whatever order
        // GetFields returns.
        string bulkDbScrpt = string.Empty;
        for (int i = 0; i < data.Count; i++)
        {
            string q = "insert into " + tableName;
            string fields = "(";
            string values = "values(";
            List<string> fieldsList = new List<string>();
            List<string> valuesList = new List<string>();

            JsonData dic = data[i];

            FieldInfo[] fieldFuncArr = mMstData.GetType().GetFields(BindingFlags.Public |
                                                                    BindingFlags.Instance);

            foreach (FieldInfo fi in fieldFuncArr)
            {
                fieldsList.Add("'" + fi.Name + "'");
                if (fi.FieldType == typeof(string))
                {
                    //文字列型はエスケープ処理と''で括る
                    valuesList.Add("'" + System.Convert.ToString(dic[fi.Name]).Replace("'", "''") + "'");
                }
                else if (fi.FieldType == typeof(int))
                {
                    // Convert.ToString turns a JSON null into an empty string, which is written as
                    // 0. Text that parses as a long is written back in invariant form, so a value
                    // past the int range still goes out as a number. Anything else, such as 3.5,
                    // is written quoted.
                    string numText = System.Convert.ToString(dic[fi.Name]);
                    if(!string.IsNullOrEmpty(numText))
                    {
                        long numVal;
                        if (long.TryParse(numText, NumberStyles.Integer, CultureInfo.InvariantCulture, out numVal))
                        {
                            valuesList.Add(numVal.ToString(CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            //数値以外はリテラルとしてエスケープ処理と''で括る
                            valuesList.Add("'" + numText.Replace("'", "''") + "'");
                        }
                    }
                    else
                    {
                        valuesList.Add("0");
                    }
                }
                else
                {
                    //その他の型はJSON表記で設定する
                    JsonData jv = dic[fi.Name];
                    // JSON null becomes NULL, and a JSON string is quoted with its embedded quotes
                    // doubled. Numbers and booleans are written as their ToJson text, such as 1.5
                    // or true.
                    valuesList.Add(jv == null ? "NULL" : jv.IsString ? "'" + jv.ToString().Replace("'", "''") + "'" : jv.ToJson());
                }
            }

            fields += string.Join(",", fieldsList.ToArray()) + ")";
            values += string.Join(",", valuesList.ToArray()) + ")";
            // Example: with an int field id and a string field name, the element
            // {"id":12,"name":"O'Neil"} gives insert into <tableName>('id','name')
            // values(12,'O''Neil'); and that statement is appended to the script.
            q += fields + " " + values + ";";
            bulkDbScrpt += q;
        }
        ExecScript(bulkDbScrpt);
    }

    //AddAll
    protected void AddAll<T1>(List<T1> objList)
    {
        // Unlike AddAllByJson, values come from the objects themselves. Each public field is
        // converted with the invariant culture (1.5 stays 1.5) and single quotes are doubled in
        // every value. Only fields declared as string are wrapped in quotes, and a null string
        // becomes ''. Columns come from each object's runtime type, so objects of different types
        // in one list give statements with different columns.
        string bulkDbScrpt = string.Empty;
        string q = string.Empty;

        foreach (T1 obj in objList)
        {
            q = "insert into " + tableName;
            string fields = "(";
            string values = "values(";
            List<string> fieldsList = new List<string>();
            List<string> valuesList = new List<string>();

            FieldInfo[] fieldFuncArr = obj.GetType().GetFields(BindingFlags.Public |
                                                               BindingFlags.Instance);

            foreach (FieldInfo fi in fieldFuncArr)
            {
                fieldsList.Add("'" + fi.Name + "'");
                object objVal = fi.GetValue(obj);
                string value = System.Convert.ToString(objVal, CultureInfo.InvariantCulture);
                value = value.Replace("'", "''");
                if (fi.FieldType == typeof(string))
                {
                    valuesList.Add("'" + value + "'");
                }
                else
                {
                    valuesList.Add(value);
                }
            }

            fields += string.Join(",", fieldsList.ToArray()) + ")";
            values += string.Join(",", valuesList.ToArray()) + ")";
            q += fields + " " + values + ";";
            bulkDbScrpt += q;
            // Each statement is also logged to the Unity console as it is built.
            UnityEngine.Debug.Log(q);
        }
        ExecScript(bulkDbScrpt);
    }

    //AddList
    protected void AddList(List<T> pList = null)
    {
        // With no argument the held list, as filled by FindAll or setTableList, is inserted. In
        // both cases each record gets its own Add call rather than one combined script.
        if (pList == null)
        {
            foreach (T tblData in list)
            {
                Add(tblData);
            }
        }
        else {
            foreach (T tblData in pList)
            {
                Add(tblData);
            }
        }
    }

    /// <summary>
    /// The same rule as setTableList applies: the cast only succeeds when T1 is exactly T.
    /// </summary>
    protected void AddList<T1>(List<T1> pList)
    {
        AddList((List<T>)(object)pList);
    }

    //Find
    protected T Find(string where = null)
    {
        //テーブルフィールド取得
        MethodInfo mi = table.GetType().GetMethod("setFields");

        //指定条件で取得した結果データより、
        //数ある行から先頭の行のみ検索し保持する
        DataTable dt = base.Find(where);

        // Only the first row is copied, into the held table, and that same object is returned. For
        // a class type, a later Find or Load therefore rewrites what an earlier call returned.
        // With no rows, default(T) comes back and table is left unchanged.
        if (dt.Rows.Count > 0)
        {
            DataRow dr = (DataRow)dt.Rows[0];
            mi.Invoke(table, new object[] { dr });
            return table;
        }

        return default(T);
    }

    //FindAll
    protected List<T1> FindAll<T1>(
        string where = null,
        string orderFields = null,
        string orderMode = "ASC",
        int limit = 0) where T1 : new()
    {
        // The held list is replaced by a fresh List<T1>, which requires T1 to be exactly T. Each
        // row gets a new T1 whose public fields are set from the columns of the same names, so
        // every public field needs a column holding a value FieldInfo.SetValue can assign to its
        // type. The returned list is the same object now held in list.
        list = (List<T>)(object)new List<T1>();

        //条件に該当するテーブルを検索し、リストに保持する
        DataTable dtAll = base.FindAll(where, orderFields, orderMode, limit);

        foreach (DataRow dr in dtAll.Rows)
        {
            tmpTable = (T)(object)new T1();
            FieldInfo[] fieldFuncArr = tmpTable.GetType().GetFields(BindingFlags.Public |
                                                                    BindingFlags.Instance);
            foreach (FieldInfo fi in fieldFuncArr)
            {
                fi.SetValue(tmpTable, dr[fi.Name]);
            }
            list.Add(tmpTable);
        }

        return (List<T1>)(object)list;
    }

    //Delete
    public void DeleteAll(string where = null)
    {
        // Public pass-through. The subclasses' UpdateAll calls it with no condition to clear the
        // table before adding the new records.
        base.DeleteAll(where);
    }

    //RecordCount
    public int RecordCount()
    {
        return base.RecordCount();
    }

    #endregion
}

/// <summary>
/// Base for system tables with prefix s, which SqlDBInstance.getInstance maps to system.db; for
/// example, MstConfig would give s_config. Record handling matches ModMasterBase, but there are no
/// bulk JSON or object inserts and FindAll takes no limit.
/// </summary>
public class ModSystemBase<T> : DataModelBase where T : new()
{
    //Find用テーブル
    private T table = new T();

    //FindAll用List
    private List<T> list = new List<T>();

    //FindAll用TempTable
    private T tmpTable = default(T);

    //コンストラクタ
    public ModSystemBase()
    {
        //クラス型取得
        string tName = typeof(T).FullName;

        //s + _ + テーブル名
        //-> MstUserXxxあげ ===> s_user_xxx
        string initTblName = "s" + Regex.Replace(tName.Substring(3), "[A-Z]", MatchEvaluate);

        init(initTblName);
    }

    //アッパーキャメルをアンダースコア区切りに変換
    private static string MatchEvaluate(Match m)
    {
        string tblName = m.ToString();
        tblName = "_" + tblName.ToLower();
        return tblName;
    }

    #region Getter Setter

    protected T getTable()
    {
        return table;
    }

    protected void setTable<T1>(T1 pTable)
    {
        table = (T)(object)pTable;
    }

    protected List<T> getList()
    {
        return list;
    }

    protected void setTableList<T1>(List<T1> pTableList)
    {
        list = (List<T>)(object)pTableList;
    }

    #endregion

    #region CRUD Method

    //Load
    protected void Load()
    {
        //全件検索で取得した結果データより、
        //数ある行から先頭の行のみ検索し保持する
        DataTable dt = base.Find(null);

        //テーブルフィールド取得
        MethodInfo mi = table.GetType().GetMethod("setFields");

        if (dt.Rows.Count > 0)
        {
            DataRow dr = (DataRow)dt.Rows[0];
            mi.Invoke(table, new object[] { dr });
        }
    }

    //Save
    protected void Save(string where = null)
    {
        if (RecordCount() < 1)
        {
            Add(table);
        }
        else
        {
            DataTable dt = base.Find(where);
            if (dt.Rows.Count == 0)
            {
                Add(table);
            }
            else
            {
                Update(table, where);
            }
        }
    }

    /// <summary>
    /// As in ModMasterBase, a call without a where always goes to Add once the table has rows.
    /// </summary>
    protected void Save<T1>(T1 tableRec, string where = null)
    {
        if (RecordCount() < 1)
        {
            Add(tableRec);
        }
        else
        {
            if (!string.IsNullOrEmpty(where))
            {
                DataTable dt = base.Find(where);
                if (dt.Rows.Count == 0)
                {
                    Add(tableRec);
                }
                else
                {
                    Update(tableRec, where);
                }
            }
            else
            {
                Add(tableRec);
            }
        }
    }

    //AddList
    protected void AddList(List<T> pList = null)
    {
        if (pList == null)
        {
            foreach (T tblData in list)
            {
                Add(tblData);
            }
        }
        else
        {
            foreach (T tblData in pList)
            {
                Add(tblData);
            }
        }
    }

    //Find
    protected T Find(string where = null)
    {
        //テーブルフィールド取得
        MethodInfo mi = table.GetType().GetMethod("setFields");

        //指定条件で取得した結果データより、
        //数ある行から先頭の行のみ検索し保持する
        DataTable dt = base.Find(where);

        if (dt.Rows.Count > 0)
        {
            DataRow dr = (DataRow)dt.Rows[0];
            mi.Invoke(table, new object[] { dr });
            return table;
        }

        return default(T);
    }

    //FindAll
    protected List<T1> FindAll<T1>(
        string where = null,
        string orderFields = null,
        string orderMode = "ASC") where T1 : new()
    {
        // A fresh list replaces the held one, and the base query always receives limit 0, which is
        // ModMasterBase's default.
        list = (List<T>)(object)new List<T1>();

        //条件に該当するテーブルを検索し、リストに保持する
        DataTable dtAll = base.FindAll(where, orderFields, orderMode, 0);

        foreach (DataRow dr in dtAll.Rows)
        {
            tmpTable = (T)(object)new T1();
            FieldInfo[] fieldFuncArr = tmpTable.GetType().GetFields(BindingFlags.Public |
                                                                    BindingFlags.Instance);
            foreach (FieldInfo fi in fieldFuncArr)
            {
                fi.SetValue(tmpTable, dr[fi.Name]);
            }
            list.Add(tmpTable);
        }

        return (List<T1>)(object)list;
    }

    //Delete
    public void DeleteAll(string where = null)
    {
        base.DeleteAll(where);
    }

    //RecordCount
    public int RecordCount()
    {
        return base.RecordCount();
    }

    #endregion
}

/// <summary>
/// Base for user tables with prefix t, which SqlDBInstance.getInstance maps to user.db; for
/// example, MstCharacter would give t_character. It differs from ModMasterBase in four ways:
/// Add&lt;T1&gt; is declared here, Save&lt;T1&gt; without a where updates an existing row instead
/// of adding, AddAll does not log, and FindAllWithGroupBy maps a summed column.
/// </summary>
public class ModUserBase<T> : DataModelBase where T : new()
{
    //Find用テーブル
    private T table = new T();

    //FindAll用List
    private List<T> list = new List<T>();

    //FindAll用TempTable
    private T tmpTable = default(T);

    //コンストラクタ
    public ModUserBase()
    {
        //クラス型取得
        string tName = typeof(T).FullName;

        //t + _ + テーブル名
        //-> MstUserXxxあげ ===> t_user_xxx
        string initTblName = "t" + Regex.Replace(tName.Substring(3), "[A-Z]", MatchEvaluate);

        init(initTblName);
    }

    //アッパーキャメルをアンダースコア区切りに変換
    private static string MatchEvaluate(Match m)
    {
        string tblName = m.ToString();
        tblName = "_" + tblName.ToLower();
        return tblName;
    }

    #region Getter Setter

    protected T getTable()
    {
        return table;
    }

    protected void setTable<T1>(T1 pTable)
    {
        table = (T)(object)pTable;
    }

    protected List<T> getList()
    {
        return list;
    }

    protected void setTableList<T1>(List<T1> pTableList)
    {
        list = (List<T>)(object)pTableList;
    }

    #endregion

    #region CRUD Method

    //Load
    protected void Load()
    {
        //全件検索で取得した結果データより、
        //数ある行から先頭の行のみ検索し保持する
        DataTable dt = base.Find(null);

        //テーブルフィールド取得
        MethodInfo mi = table.GetType().GetMethod("setFields");

        if (dt.Rows.Count > 0)
        {
            DataRow dr = (DataRow)dt.Rows[0];
            mi.Invoke(table, new object[] { dr });
        }
    }

    /// <summary>
    /// Because this method is declared in this class, the Add calls in Save, Save&lt;T1&gt; and
    /// AddList bind here and are forwarded unchanged to base.Add.
    /// </summary>
    protected void Add<T1>(T1 tableRec)
    {
        base.Add(tableRec);
    }

    //Save
    protected void Save(string where = null)
    {
        if (RecordCount() < 1)
        {
            Add(table);
        }
        else
        {
            DataTable dt = base.Find(where);
            if (dt.Rows.Count == 0)
            {
                Add(table);
            }
            else
            {
                Update(table, where);
            }
        }
    }

    //AddAll
    protected void AddAll<T1>(List<T1> objList)
    {
        string bulkDbScrpt = string.Empty;
        string q = string.Empty;

        foreach (T1 obj in objList)
        {
            q = "insert into " + tableName;
            string fields = "(";
            string values = "values(";
            List<string> fieldsList = new List<string>();
            List<string> valuesList = new List<string>();

            FieldInfo[] fieldFuncArr = obj.GetType().GetFields(BindingFlags.Public |
                                                               BindingFlags.Instance);

            foreach (FieldInfo fi in fieldFuncArr)
            {
                fieldsList.Add("'" + fi.Name + "'");
                object objVal = fi.GetValue(obj);
                string value = System.Convert.ToString(objVal, CultureInfo.InvariantCulture);
                value = value.Replace("'", "''");
                if (fi.FieldType == typeof(string))
                {
                    valuesList.Add("'" + value + "'");
                }
                else
                {
                    valuesList.Add(value);
                }
            }

            fields += string.Join(",", fieldsList.ToArray()) + ")";
            values += string.Join(",", valuesList.ToArray()) + ")";
            q += fields + " " + values + ";";
            bulkDbScrpt += q;
        }
        ExecScript(bulkDbScrpt);
    }

    //Save
    protected void Save<T1>(T1 tableRec, string where = null)
    {
        if (RecordCount() < 1)
        {
            Add(tableRec);
        }
        else
        {
            if (!string.IsNullOrEmpty(where))
            {
                DataTable dt = base.Find(where);
                if (dt.Rows.Count == 0)
                {
                    Add(tableRec);
                }
                else
                {
                    Update(tableRec, where);
                }
            }
            else
            {
                //ユーザテーブルでwhere句がない場合は1レコード前提
                DataTable dt = base.Find(null);
                if (dt.Rows.Count == 0) {
                    Add(tableRec);
                }
                else
                {
                    // Example: with the table holding its single row, Save(rec) finds that row
                    // through base.Find(null) and calls the one-argument Update with no condition.
                    Update(tableRec);
                }
            }
        }
    }

    //AddList
    protected void AddList(List<T> pList = null)
    {
        if (pList == null)
        {
            foreach (T tblData in list)
            {
                Add(tblData);
            }
        }
        else
        {
            foreach (T tblData in pList)
            {
                Add(tblData);
            }
        }
    }

    //Find
    protected T Find(string where = null)
    {
        //テーブルフィールド取得
        MethodInfo mi = table.GetType().GetMethod("setFields");

        //指定条件で取得した結果データより、
        //数ある行から先頭の行のみ検索し保持する
        DataTable dt = base.Find(where);

        if (dt.Rows.Count > 0)
        {
            DataRow dr = (DataRow)dt.Rows[0];
            mi.Invoke(table, new object[] { dr });
            return table;
        }

        return default(T);
    }

    //FindAll
    protected List<T1> FindAll<T1>(
        string where = null,
        string orderFields = null,
        string orderMode = "ASC",
        int limit = 0) where T1 : new()
    {
        list = (List<T>)(object)new List<T1>();

        //条件に該当するテーブルを検索し、リストに保持する
        DataTable dtAll = base.FindAll(where, orderFields, orderMode, limit);

        foreach (DataRow dr in dtAll.Rows)
        {
            tmpTable = (T)(object)new T1();
            FieldInfo[] fieldFuncArr = tmpTable.GetType().GetFields(BindingFlags.Public |
                                                                    BindingFlags.Instance);
            foreach (FieldInfo fi in fieldFuncArr)
            {
                fi.SetValue(tmpTable, dr[fi.Name]);
            }
            list.Add(tmpTable);
        }

        return (List<T1>)(object)list;
    }

    //FindAllWithGroupBy
    protected List<T1> FindAllWithGroupBy<T1>(
        string groupBy,
        string sumField,
        string where = null,
        string orderFields = null,
        string orderMode = "ASC") where T1 : new()
    {
        // Like FindAll, this replaces the held list with a fresh List<T1>, so T1 must be exactly
        // T. Example: with groupBy character_id and sumField count, a result row with character_id
        // 3 and sum 12 becomes an object whose character_id is 3 and count is 12. Every other
        // public field still needs a column of its own name.
        list = (List<T>)(object)new List<T1>();

        //条件に該当するテーブルを検索し、リストに保持する
        DataTable dtAll = base.FindAllWithGroupBy(groupBy, sumField, where, orderFields, orderMode);

        foreach (DataRow dr in dtAll.Rows)
        {
            tmpTable = (T)(object)new T1();
            FieldInfo[] fieldFuncArr = tmpTable.GetType().GetFields(BindingFlags.Public |
                                                                    BindingFlags.Instance);
            foreach (FieldInfo fi in fieldFuncArr)
            {
                if (fi.Name == sumField)
                {
                    //別名でsumしているカラムは、エイリアスの"sum"で取得する
                    fi.SetValue(tmpTable, dr["sum"]);
                }
                else {
                    fi.SetValue(tmpTable, dr[fi.Name]);
                }
            }
            list.Add(tmpTable);
        }

        return (List<T1>)(object)list;
    }

    //Delete
    public void DeleteAll(string where = null)
    {
        base.DeleteAll(where);
    }

    //RecordCount
    public int RecordCount()
    {
        return base.RecordCount();
    }

    #endregion
}
