/*
 * Keeps one current SysHash key/type/value record that the Key, Type and Value properties edit in
 * place. Find loads the row for a key into that record, Add writes it back keyed on its key, and
 * Delete removes a row by a given key or by the current one. Callers therefore set or find the
 * record before saving or deleting.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class ModSystemHash : ModSystemBase<SysHash>
{
	SysHash tblHash;
	public ModSystemHash() : base()
	{
		tblHash = new SysHash();
	}

	public string Key
	{
		get { return tblHash.key; }
		set { tblHash.key = value; }
	}
	public string Type
	{
		get { return tblHash.type; }
		set { tblHash.type = value; }
	}
	public string Value
	{
		get { return tblHash.value; }
		set { tblHash.value = value; }
	}
	public bool Find (string _Key)
	{
		SysHash found = FindByKey(_Key);
		// On a miss the current record is reset to an empty SysHash, so values from an earlier
		// lookup are not kept.
		tblHash = (found != null) ? found : new SysHash();
		return (found != null) ? true : false;
	}

	SysHash FindByKey(string key)
	{
		string where = string.Format("key = '{0}'", EscapeSql(key));
		return base.Find(where);
	}

	public List<SysHash> FindAll()
	{
		return FindAll<SysHash>();
	}

	void Save()
	{
		string where = string.Format("key = '{0}'", EscapeSql(tblHash.key));
		Save<SysHash>(tblHash, where);
	}


	public void Add()
	{
		Save();
	}

	public void Delete(string _Key = null)
	{
		string where = string.Empty;
		// A null or empty argument falls back to the key of the current record.
		if (string.IsNullOrEmpty(_Key))
		{
			where = string.Format("key = '{0}'", EscapeSql(tblHash.key));
		}
		else
		{
			where = string.Format("key = '{0}'", EscapeSql(_Key));
		}
		DeleteAll(where);
	}

	static string EscapeSql(string value)
	{
		// Doubles each single quote so the key stays inside the quoted literal, e.g. it's becomes
		// it''s; null stays null.
		return (value == null) ? null : value.Replace("'", "''");
	}
}
