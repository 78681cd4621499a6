/*
 * Runs SQL against one SQLite table, built by joining strings. A subclass calls init with a table
 * name; the name's first character picks the database through SqlDBInstance.getInstance. Every
 * helper then joins tableName with caller text for where, order, group and join clauses into a
 * statement run by Query or NoneQuery. Add and Update turn an object's public instance fields into
 * column lists by reflection, quoting strings and doubling single quotes. init must run before any
 * query, since sqlDB stays null until then.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public class DataModelException : Exception
{
    public DataModelException(string message) : base(message)
    {
    }
}

/// <summary>
/// データベースのモデルは弊社から仕様でもらっているDBの情報を入れる必要があります
/// ここが最終受け口でファイル名を間違うと怒られる
/// </summary>
public abstract class DataModelBase
{
    /// <summary>
    /// Set only by init; every SQL helper inserts it unquoted, so it must be a valid table
    /// identifier.
    /// </summary>
    protected string tableName;

    protected DataModelBase()
    {
    }

    /// <summary>
    /// Null until init runs; calling any query helper first throws NullReferenceException.
    /// </summary>
    private SqliteDatabase sqlDB;

    /// <summary>
    /// Exposes the database init chose, so callers can run their own statements against the same
    /// connection.
    /// </summary>
    public SqliteDatabase dbInstance
    {
        get
        {
            return sqlDB;
        }
    }

    /// <summary>
    /// The table's first character is the database id: for "xyz" getInstance receives "x". An empty
    /// name makes Substring throw ArgumentOutOfRangeException, and a null one throws
    /// NullReferenceException.
    /// </summary>
    protected void init(string tblName)
    {
        tableName = tblName;

        string dbid = tblName.Substring(0, 1);
        sqlDB = SqlDBInstance.getInstance(dbid);
    }

    #region クエリ実行

    /// <summary>
    /// Passes the SQL to ExecuteQuery unchanged and returns its DataTable; FindAll,
    /// FindAllWithGroupBy, Find, RecordCount and Join all read through here.
    /// </summary>
    protected DataTable Query(string sqlQuery)
    {
        DataTable table = null;

        table = sqlDB.ExecuteQuery(sqlQuery);

        return table;
    }

    /// <summary>
    /// Runs statements that return no rows; Add, Update and DeleteAll go through it.
    /// </summary>
    protected void NoneQuery(string sqlQuery)
    {
        sqlDB.ExecuteNonQuery(sqlQuery);
    }

    /// <summary>
    /// スクリプト実行
    /// </summary>
    /// <param name="script"></param>
    protected void ExecScript(string script)
    {
        // The transaction opens before the script runs, so a script that fails with
        // SqliteException leaves none of its statements applied; the bare throw rethrows with the
        // stack intact.
        sqlDB.transactionStart();
        try
        {
            sqlDB.ExecuteScriptEx(script);
            // Commit sits inside the try, so a SqliteException raised by the commit itself also
            // triggers the rollback.
            sqlDB.transactionCommit();
        }
        catch (SqliteException)
        {
            sqlDB.transactionRollBack();
            throw;
        }
    }

    #endregion

    #region CRUD Utility

    /// <summary>
    /// テーブルの全件検索
    /// </summary>
    /// <param name="where"></param>
    /// <param name="limit"></param>
    /// <returns></returns>
    protected virtual DataTable FindAll(string where = null, string orderFields = null, string orderMode = "ASC", int limit = 0)
    {
        string sqlQuery = string.Empty;

        // Picks one of four select forms depending on whether where and orderFields are empty;
        // null and empty count as absent, and orderMode is added only when orderFields is given.
        if (string.IsNullOrEmpty (where)) 
        {
            if (string.IsNullOrEmpty(orderFields))
            {
                sqlQuery = "select * from " + tableName;
            }
            else
            {
                sqlQuery = "select * from " + tableName + " order by " + orderFields + " " + orderMode;
            }
        }
        else 
        {
            if (string.IsNullOrEmpty(orderFields))
            {
                sqlQuery = "select * from " + tableName + " where " + where;
            }
            else
            {
                sqlQuery = "select * from " + tableName + " where " + where + " order by " + orderFields + " " + orderMode;
            }
        }

        // A limit of 0 means no limit clause; any other value is added as text. Example: where "id
        // > 3", orderFields "id", limit 5 gives select * from T where id > 3 order by id ASC limit
        // 5;
        if (limit != 0) 
        {
            sqlQuery = sqlQuery + " limit " + limit.ToString();
        }
        // The semicolon is added last so the limit clause can still go in before it.
        sqlQuery += ";";

        DataTable table = Query(sqlQuery);

        return table;
    }

    /// <summary>
    /// グループ化して合計を取得
    /// </summary>
    /// <param name="where"></param>
    /// <returns></returns>
    protected virtual DataTable FindAllWithGroupBy(string groupBy, string sumField, string where = null, string orderFields = null, string orderMode = "ASC")
    {
        string sqlQuery = string.Empty;

        // Adds sum(sumField) as a column named sum beside all columns of each group; group by
        // comes before order by in every form, and there is no limit. Example: groupBy "type",
        // sumField "value" gives select *, sum(value) as sum from T group by type;
        if (string.IsNullOrEmpty(where))
        {
            if (string.IsNullOrEmpty(orderFields))
            {
                sqlQuery = "select *, sum(" + sumField + ") as sum from " + tableName + " group by " + groupBy + ";";
            }
            else
            {
                sqlQuery = "select *, sum(" + sumField + ") as sum from " + tableName + " group by " + groupBy + " order by " + orderFields + " " + orderMode + ";";
            }
        }
        else
        {
            if (string.IsNullOrEmpty(orderFields))
            {
                sqlQuery = "select *, sum(" + sumField + ") as sum from " + tableName + " where " + where + " group by " + groupBy + ";";
            }
            else
            {
                sqlQuery = "select *, sum(" + sumField + ") as sum from " + tableName + " where " + where + " group by " + groupBy + " order by " + orderFields + " " + orderMode + ";";
            }
        }

        DataTable table = Query(sqlQuery);

        return table;
    }

    /// <summary>
    /// 条件検索
    /// </summary>
    /// <param name="where"></param>
    /// <returns></returns>
    protected virtual DataTable Find(string where = null)
    {
        string sqlQuery = string.Empty;

        // Like FindAll without ordering or limit; a null or empty where selects every row.
        if (string.IsNullOrEmpty(where))
        {
            sqlQuery = "select * from " + tableName + ";";
        }
        else
        {
            sqlQuery = "select * from " + tableName + " where " + where + ";";
        }

        DataTable table = Query(sqlQuery);

        return table;
    }

    /// <summary>
    /// テーブルの件数取得
    /// </summary>
    /// <returns></returns>
    protected virtual int RecordCount()
    {
        // count(*) returns exactly one row even for an empty table, so Rows[0] exists and holds 0
        // in that case.
        string sqlQuery = "select count(*) as count from " + tableName + ";";

        DataTable table = Query(sqlQuery);
        DataRow row = table.Rows[0];

        // The value is unboxed directly, so SqliteDatabase must return the count boxed as an int.
        return (int)row["count"];
    }

    /// <summary>
    /// 任意のオブジェクトをローカルDBに保存
    /// </summary>
    /// <param name="obj"></param>
    protected virtual void Add(System.Object obj)
    {
        // Writes every public instance field of obj, in GetFields order, as one column; properties
        // and non-public fields are not written, and column names are single-quoted.
        string sqlQuery = "insert into " + tableName;
        string strFields = "(";
        string strValues = "values(";

        // 必要なデータフィールドを保持するためのパラメータ
        List<string> lstFields = new List<string>();
        List<string> lstValues = new List<string>();

        // Names and values are added in the same loop pass, so both lists stay in the same order.
        FieldInfo[] fieldInfos = obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);

        for (int i = 0; i < fieldInfos.Length; i++)
        {
            // field name is need a single quotation.
            lstFields.Add("'" + fieldInfos[i].Name + "'");

            // Convert.ToString turns a null value into an empty string, so a null string field is
            // stored as '' and not as NULL.
            object val = fieldInfos[i].GetValue(obj);

            // 暗黙の型変換(Object型がstringとintの２通りなのでint -> stringに変換で済みます)
            string strVal = Convert.ToString(val, System.Globalization.CultureInfo.InvariantCulture);

            // エスケープ処理
            strVal = strVal.Replace("'", "''");

            // string
            if (fieldInfos[i].FieldType == typeof(string))
            {
                // Stringは' ' で囲います
                lstValues.Add("'" + strVal + "'");
            }
            else
            {
                // Non-string values go in unquoted: ints as digits, bools as True or False, floats
                // in invariant form such as 1.5.
                lstValues.Add(strVal);
            }
        }
        


        // フィールド名をくっつけてローカルDBへ送るべき文字列を生成
        strFields = strFields + string.Join(",", lstFields.ToArray()) + ")";

        // 各要素に括弧をつけてクエリで送るフォーマットに保存
        strValues = strValues + string.Join(",", lstValues.ToArray()) + ")";

        // Example: fields id=3 and name "it's" give insert into T('id','name') values(3,'it''s');
        sqlQuery = sqlQuery + strFields + " " + strValues + ";";

        NoneQuery(sqlQuery);
    }

    /// <summary>
    /// 任意のオブジェクトでローカルDBを更新
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="where"></param>
    protected virtual void Update(System.Object obj, string where = null)
    {
        string sqlQuery;

        // Assigns every public instance field, key fields included, with the same quoting as Add,
        // so any field left at 0 or null overwrites its column with 0 or ''.
        sqlQuery = sqlQuery = "update " + tableName + " set ";

        List<string> lstFields = new List<string>();


        FieldInfo[] fieldInfos = obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);

        for (int i = 0; i < fieldInfos.Length; i++)
        {
            object val = fieldInfos[i].GetValue(obj);

            string strVal = Convert.ToString(val, System.Globalization.CultureInfo.InvariantCulture);

            // クォートの置換
            strVal = strVal.Replace("'", "''");

            // string
            if (fieldInfos[i].FieldType == typeof(string))
            {
                // Stringは' ' で囲います
                lstFields.Add("'" + fieldInfos[i].Name + "' = '" + strVal + "'");
            }
            else
            {
                lstFields.Add("'" + fieldInfos[i].Name + "' = " + strVal);
            }
        }
        
        string sqlQueryA = string.Join(",", lstFields.ToArray());

        // Without where, every row gets the same values. Example: id=3, name "x", where "id = 3"
        // gives update T set 'id' = 3,'name' = 'x' where id = 3;
        if (string.IsNullOrEmpty (where))
        {
            sqlQuery = sqlQuery + sqlQueryA + ";";
        }
        else
        {
            sqlQuery = sqlQuery + sqlQueryA + " where " + where + ";";
        }
        
        NoneQuery(sqlQuery);
    }

    /// <summary>
    /// テーブルを結合してローカルデータベースから検索
    /// </summary>
    /// <param name="where"></param>
    /// <returns></returns>
    protected virtual DataTable Join(string joinTableName, string joinField, string where = null)
    {
        string sqlQuery = string.Empty;

        // The own table is aliased A and the other B, so joinField is a full condition such as
        // A.id = B.id; the left join keeps A rows with no match and fills their B columns with
        // null.
        if (string.IsNullOrEmpty(where))
        {
            sqlQuery = "select * from " + tableName + " as A left join " + joinTableName + " as B on " + joinField + ";";
        }
        else
        {
            sqlQuery = "select * from " + tableName + " as A left join " + joinTableName + " as B on " + joinField + " where " + where + ";";
        }

        DataTable table = Query(sqlQuery);

        return table;
    }

    /// <summary>
    /// 削除
    /// </summary>
    /// <param name="where"></param>
    protected virtual void DeleteAll(string where = null)
    {
        string sqlQuery = string.Empty;

        // A null or empty where deletes every row of the table.
        if (string.IsNullOrEmpty(where))
        {
            sqlQuery = "delete from " + tableName + ";";
        }
        else
        {
            sqlQuery = "delete from " + tableName + " where " + where + ";";
        }

        NoneQuery(sqlQuery);
    }

    // 初回ダウンロード時に使う
    public void Begin()
    {
        string sqlQuery = "BEGIN EXCLUSIVE";
    }

    public void Commit()
    {
        string sqlQuery = "COMMIT";
    }

    public void Rollback()
    {
        string sqlQuery = "ROLLBACK";
    }

    #endregion
}
