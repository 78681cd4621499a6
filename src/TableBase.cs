/*
 * Gives table record classes reflection-based copying between their public instance fields and
 * outside sources. The constructor caches the fields of the runtime type and resets them to
 * defaults. setFields fills them from a DataRow by column name, SetFieldsFromJson and
 * SetFieldsFromArray fill string and int fields from JSON, and SetValues copies same-named fields
 * from any object with type conversions.
 */
using System;
using System.Collections;
using System.Data;
using System.Reflection;
using LitJson;
using UnityEngine;

public abstract class TableBase<T>
{
	FieldInfo[] fieldInfos;

	public TableBase()
	{
		// GetType returns the derived class, so the cached fields are those of the concrete record
		// type.
		fieldInfos = this.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
		initFields();
	}

	private void initFields()
	{
		foreach (FieldInfo fi in fieldInfos)
		{
			if (fi.FieldType == typeof(int))
			{
				fi.SetValue(this, 0);
			}
			else if (fi.FieldType == typeof(string))
			{
				fi.SetValue(this, null);
			}
			else if (fi.FieldType == typeof(double))
			{
				fi.SetValue(this, 0.0);
			}
		}
	}

	public void setFields(DataRow rec)
	{
		foreach (FieldInfo fi in fieldInfos)
		{
			// Each public field needs a column of the same name in the row; the DataRow indexer
			// throws for a missing column.
			object value = rec[fi.Name];
			if (value is DBNull)
			{
				// Database nulls become the type's default, e.g. 0 for an int field, and null for
				// reference types.
				value = fi.FieldType.IsValueType ? Activator.CreateInstance(fi.FieldType) : null;
			}
			fi.SetValue(this, value);
		}
	}

    public void SetFieldsFromJson(string strJson)
    {
        JsonData data = JsonMapper.ToObject(strJson);
        SetFieldsFromArray(data);
    }

	public void SetFieldsFromArray(JsonData data)
    {
		FieldInfo[] fliedInfoArray = (this.GetType().GetFields (BindingFlags.Public | BindingFlags.Instance));
			foreach (FieldInfo fi in fliedInfoArray)
			{		
				// Fields of other types, and keys missing from the JSON, leave the current value
				// unchanged.
				if(JsonDataContainsKey(data, fi.Name))
				{
					if (fi.FieldType == typeof(string))
					{
						fi.SetValue(this, (string)data[fi.Name]);
					}
					else if (fi.FieldType == typeof(int))
					{
						// A JSON int is read through its text, so 12 or "12" both give 12, while
						// an empty value gives 0; non-numeric text makes int.Parse throw.
						if(data[fi.Name] != null && !string.IsNullOrEmpty(data[fi.Name].ToString()))
						{
							fi.SetValue(this, int.Parse( data[fi.Name].ToString() ));
						}
						else
						{
							fi.SetValue(this, 0);
						}

					}
				}
			}
		
    }

	public static bool JsonDataContainsKey(JsonData data, string key)
	{
		bool result = false;
		if (data == null) 
		{
			return result;
		}
		if (!data.IsObject)
		{
			return result;
		}

		// JsonData exposes its object members through IDictionary, so key lookup works without
		// enumerating.
		IDictionary dict = data;
		if (dict == null)
		{
			return result;
		}
		
		if (dict.Contains(key))
		{
			result = true;
		}

		return result;
	}

    public void SetValues(System.Object obj)
    {
        FieldInfo field;
        FieldInfo[] fields = this.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
        foreach (FieldInfo fi in fields)
        {
            field = obj.GetType().GetField(fi.Name);
            if (field != null)
            {
                if (field.FieldType == typeof(float))
                {
                    // Floats are stored as hundredths truncated to int, e.g. 1.25f becomes 125.
                    fi.SetValue(this, (int)(((float)field.GetValue(obj)) * 100));
                }
                else if (field.FieldType == typeof(Boolean))
                {
                    // Booleans are stored as 1 or 0.
                    fi.SetValue(this, ((bool)field.GetValue(obj)) ? 1 : 0);
                }
                else
                {
                    field = obj.GetType().GetField(fi.Name);
                    // Any other type is copied as is, so its field type must be assignable to the
                    // target field or SetValue throws.
                    fi.SetValue(this, field.GetValue(obj));
                }
            }
        }
    }

    public bool keyExistInObject(string key, object obj)
    {
        // GetField with only a name finds public fields, so private fields count as absent.
        FieldInfo field = obj.GetType().GetField(key);
        return (field != null) ? true : false;

    }

    public void PrintFields()
    {
        FieldInfo[] fields = this.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
        foreach (FieldInfo fi in fields)
        {
            Debug.Log(fi.Name + "=" + fi.GetValue(this));
        }
    }
}
