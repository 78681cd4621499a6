/*
 * Keeps tabular data in memory: a table holds ordered column names and a list of rows, each row a
 * dictionary from column name to value, and AddRow pairs values with columns by position.
 */
using System;
using System.Collections.Generic;

public class DataRow : Dictionary<string, object>
{
    public DataRow()
    {
    }
    /// <summary>
    /// Retrieve and set the value in the column for this row
    /// </summary>
    public object this[string column]
    {
        get
        {
            // A missing column reads as null instead of throwing, so null may mean the column is
            // absent or that null was stored.
            if (this.ContainsKey(column))
            {
                return base[column];
            }
            return null;
        }
        set
        {
            if (this.ContainsKey(column))
            {
                base[column] = value;
            }
            else
            {
                this.Add(column, value);
            }
        }
    }
}

public class DataTable
{
    public DataTable()
    {
        Columns = new List<string>();
        Rows = new List<DataRow>();
    }

    public List<string> Columns { get; set; }
    public List<DataRow> Rows { get; set; }

    /// <summary>
    /// Retrieve a row of data at the specificed index
    /// </summary>
    public DataRow this[int row]
    {
        get
        {
            return Rows[row];
        }
    }

    public void AddRow( object[] values)
    {
        // Values map to columns by index: with columns [id, name], AddRow({1, "a"}) stores
        // row["id"]=1 and row["name"]="a". Any other count throws.
        if (values.Length != this.Columns.Count)
        {
            throw new IndexOutOfRangeException("The number of values in the row must match the number of column");
        }
        DataRow row = new DataRow();
        for (int i = 0; i < values.Length; i++)
        {
            row[this.Columns[i]] = values[i];
        }
        this.Rows.Add(row);
    }
}

public class SqliteException : Exception
{
    public SqliteException( string message ) : base(message)
    { }
}
