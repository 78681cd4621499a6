// Stands in for the Unity SQLite kit's SqliteDatabase: a database file (relative names under Application.persistentDataPath) run through Microsoft.Data.Sqlite.
using System;
using System.IO;
using UnityEngine;
using Sql = Microsoft.Data.Sqlite;

public class SqliteDatabase
{
    private readonly string pathDB;
    private Sql.SqliteConnection connection;
    private Sql.SqliteTransaction transaction;

    public SqliteDatabase(string dbName)
    {
        pathDB = Path.IsPathRooted(dbName) ? dbName : Path.Combine(Application.persistentDataPath, dbName);
    }

    public void Open()
    {
        if (connection != null)
        {
            return;
        }
        bool created = !File.Exists(pathDB);
        connection = new Sql.SqliteConnection(new Sql.SqliteConnectionStringBuilder { DataSource = pathDB, Pooling = false }.ToString());
        Run(() => { connection.Open(); return 0; });
        // a new file starts from the database the app ships (its schema, Resources/db/<name>.sql)
        TextAsset schema = created ? Resources.Load<TextAsset>("db/" + Path.GetFileNameWithoutExtension(pathDB)) : null;
        if (schema != null)
        {
            ExecuteNonQuery(schema.text);
        }
    }

    public void Close()
    {
        if (transaction != null)
        {
            transaction.Dispose();
            transaction = null;
        }
        if (connection != null)
        {
            connection.Dispose();
            connection = null;
        }
    }

    public DataTable ExecuteQuery(string query)
    {
        return Run(() =>
        {
            DataTable table = new DataTable();
            using (Sql.SqliteCommand command = Command(query))
            using (Sql.SqliteDataReader reader = command.ExecuteReader())
            {
                object[] values = new object[reader.FieldCount];
                for (int i = 0; i < values.Length; i++)
                {
                    table.Columns.Add(reader.GetName(i));
                }
                while (reader.Read())
                {
                    for (int i = 0; i < values.Length; i++)
                    {
                        // INTEGER columns read as int, NULL as null, as the kit hands them out.
                        object value = reader.GetValue(i);
                        values[i] = value is long ? unchecked((int)(long)value) : value is DBNull ? null : value;
                    }
                    table.AddRow(values);
                }
            }
            return table;
        });
    }

    public void ExecuteNonQuery(string query)
    {
        Run(() => { using (Sql.SqliteCommand command = Command(query)) { return command.ExecuteNonQuery(); } });
    }

    public void ExecuteScriptEx(string script)
    {
        // Every statement of the script runs, in order.
        ExecuteNonQuery(script);
    }

    public void transactionStart()
    {
        Run(() => { transaction = Connection.BeginTransaction(); return 0; });
    }

    public void transactionCommit()
    {
        if (transaction != null)
        {
            Run(() => { transaction.Commit(); return 0; });
            transaction.Dispose();
            transaction = null;
        }
    }

    public void transactionRollBack()
    {
        if (transaction != null)
        {
            Run(() => { transaction.Rollback(); return 0; });
            transaction.Dispose();
            transaction = null;
        }
    }

    private Sql.SqliteConnection Connection
    {
        get
        {
            if (connection == null)
            {
                throw new SqliteException("SQLite database is not open: " + pathDB);
            }
            return connection;
        }
    }

    private Sql.SqliteCommand Command(string sql)
    {
        Sql.SqliteCommand command = Connection.CreateCommand();
        command.CommandText = sql;
        command.Transaction = transaction;
        return command;
    }

    private static T Run<T>(Func<T> action)
    {
        try
        {
            return action();
        }
        catch (Sql.SqliteException e)
        {
            throw new SqliteException(e.Message);
        }
    }
}
