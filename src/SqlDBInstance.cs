/// <summary>
/// Keeps one lazily opened SqliteDatabase per table prefix in static fields: t maps to user.db, s
/// to system.db and m to master.db, and any other prefix gets null. A connection is created and
/// opened on its first request and returned as it is afterwards. Closing sets the field back to
/// null, so the next getInstance call opens a fresh connection. closeMsterDB and closeUserDB each
/// close a single connection, while closeAllDB and Finalize close all three. dbName records the
/// file most recently opened.
/// </summary>
public class SqlDBInstance
{
    private static string dbName;
    private static string tableName;
    private static SqliteDatabase MstDbInstance;
    private static SqliteDatabase UsrDbInstance;
    private static SqliteDatabase SysDbInstance;

    private static string USER_DB   = "user.db";
    private static string SYS_DB    = "system.db";
    private static string MASTER_DB = "master.db";

    //継承元から接続先DBインスタンスを取得する
    public static SqliteDatabase getInstance(string tablePref)
    {
        switch (tablePref)
        {
            case "t":

                if (UsrDbInstance == null)
                {
                    dbName = USER_DB;
                    UsrDbInstance = new SqliteDatabase(dbName);
                    UsrDbInstance.Open();
                }
                return UsrDbInstance;

            case "s":

                if (SysDbInstance == null)
                {
                    dbName = SYS_DB;
                    SysDbInstance = new SqliteDatabase(dbName);
                    SysDbInstance.Open();
                }
                return SysDbInstance;

            case "m":

                if (MstDbInstance == null)
                {
                    dbName = MASTER_DB;
                    MstDbInstance = new SqliteDatabase(dbName);
                    MstDbInstance.Open();
                }
                return MstDbInstance;

            default:

                break;
        }

        return null;
    }

    /** about DB終了処理 **/

    //アプリ終了時はDBをコネクションを解除する
    public static void closeMsterDB()
    {
        if (MstDbInstance != null)
        {
            MstDbInstance.Close();
            MstDbInstance = null;
        }
    }

    public static void closeUserDB()
    {
        if (UsrDbInstance != null)
        {
            UsrDbInstance.Close();
            UsrDbInstance = null;
        }
    }

    public static void closeAllDB()
    {
        if (UsrDbInstance != null)
        {
            UsrDbInstance.Close();
            UsrDbInstance = null;
        }

        if (SysDbInstance != null)
        {
            SysDbInstance.Close();
            SysDbInstance = null;
        }

        if (MstDbInstance != null)
        {
            MstDbInstance.Close();
            MstDbInstance = null;
        }
    }

    public static void Finalize()
    {
        if (UsrDbInstance != null)
        {
            UsrDbInstance.Close();
            UsrDbInstance = null;
        }

        if (SysDbInstance != null)
        {
            SysDbInstance.Close();
            SysDbInstance = null;
        }

        if (MstDbInstance != null)
        {
            MstDbInstance.Close();
            MstDbInstance = null;
        }
    }
}
