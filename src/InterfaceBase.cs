/*
 * Gives each derived record reflection-based filling of its public instance fields from three
 * sources: a DataRow by column name, a JSON object by key, or another object's public field of the
 * same name. The constructor caches the field list and sets defaults by type first, so a field the
 * source lacks keeps 0, null, false, OK or NOT_CLEAR. The JSON path converts only string, int and
 * the two Constants enums, while SetValues also handles float, double and bool with scaling and a
 * threshold; setFields assigns raw column values with no conversion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using LitJson;
using UnityEngine;

public abstract class InterfaceBase<T>
{
    /// <summary>
    /// Cached in the constructor and read by initFields and setFields; the other fill methods look
    /// up the fields again themselves.
    /// </summary>
    System.Reflection.FieldInfo[] fieldInfos;

    /// <summary>
    /// コンストラクタ
    /// 
    /// 引数：なし
    /// 戻値：なし
    /// </summary>
    public InterfaceBase()
    {
        // GetType returns the derived class, so the list holds the subclass's public fields, and
        // it has to be set before initFields reads it.
        fieldInfos = this.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
        this.initFields();
    }

    /// <summary>
    /// 取得用基底クラスの各プロパティ初期化メソッド
    /// こいつが必要な理由は、setFieldsは共通のためプロパティ名にインデックスへの参照があると怒られるから
    /// </summary>
    private void initFields()
    {
        // Only the seven listed types get a value here; a field of any other type, such as a List,
        // is left untouched.
        for (int i = 0; i < this.fieldInfos.Length; i++)
        {
            FieldInfo field = fieldInfos[i];

            if (field.FieldType == typeof(int))
            {
                field.SetValue(this, 0);
            }
            else if (field.FieldType == typeof(string))
            {
                field.SetValue(this, null);
            }
            else if (field.FieldType == typeof(double))
            {
                field.SetValue(this, 0.0);
            }
            else if (field.FieldType == typeof(float))
            {
                field.SetValue(this, 0f);
            }
            else if (field.FieldType == typeof(bool))
            {
                field.SetValue(this, false);
            }
            else if (field.FieldType == typeof(Constants.API_RESULT_CODE))
            {
                field.SetValue(this, Constants.API_RESULT_CODE.OK);
            }
            else if (field.FieldType == typeof(Constants.STORY_STATUS))
            {
                field.SetValue(this, Constants.STORY_STATUS.NOT_CLEAR);
            }
        }
    }


    public void setFields(DataRow rec)
    {
        for (int i = 0; i < this.fieldInfos.Length; i++)
        {
            FieldInfo field = fieldInfos[i];

            // SetValue does no conversion, so each stored value's runtime type must match its
            // field type exactly; for example, a long value cannot go into an int field.
            field.SetValue(this, rec[field.Name]);
        }
    }

    /// <summary>
    /// netからの呼び出しを想定
    /// </summary>
    /// <param name="strJson"></param>
    public void SetFieldsFromJson(string strJson)
    {
        // Parses the whole text with LitJson first; if the result is not an object,
        // SetFieldsFromArray finds no keys and every field keeps its value.
        JsonData src = JsonMapper.ToObject(strJson);
        SetFieldsFromArray(src);
    }

    public void SetFieldsFromArray(JsonData data)
    {
        // Looks up the field list again rather than using the cache; the result is the same.
        System.Reflection.FieldInfo[] fieldInfos = this.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);

        for (int i = 0; i < fieldInfos.Length; i++)
        {
            // 型を判った上で強制キャストして一気に各パラメータに格納してしまう
            System.Reflection.FieldInfo field = fieldInfos[i];

            // Keys that are absent leave the current value, so defaults from the constructor or an
            // earlier fill survive.
            if (JsonDataContainsKey(data, field.Name))
            {
                if (field.FieldType == typeof(string))
                {
                    // Strings go through LitJson's explicit string cast rather than ToString.
                    field.SetValue(this, (string)data[field.Name]);
                }
                else if (field.FieldType == typeof(int))
                {
                    // Ints go through ToString and int.Parse, so a JSON number 5 and a JSON string
                    // "5" both give 5; float, double and bool fields have no branch and are
                    // skipped.
                    field.SetValue(this, int.Parse(data[field.Name].ToString()));
                }
                else if (field.FieldType == typeof(Constants.API_RESULT_CODE))
                {
                    // Enums are parsed as integers and cast, so a number that matches no member is
                    // still stored as that value.
                    field.SetValue(this, (Constants.API_RESULT_CODE)int.Parse(data[field.Name].ToString()));
                }
                else if (field.FieldType == typeof(Constants.STORY_STATUS))
                {
                    field.SetValue(this, (Constants.STORY_STATUS)int.Parse(data[field.Name].ToString()));
                }
            }
        }
    }

    /// <summary>
    /// サーバから持ってきたjsonがサーバの想定通りならなくても起こる可能性が
    /// なっている感じです
    /// </summary>
    /// <returns><c>true</c>, if data contains key was jsoned, <c>false</c> otherwise.</returns>
    /// <param name="data">Data.</param>
    /// <param name="key">Key.</param>
    public static bool JsonDataContainsKey(JsonData data, string key)
    {
        // Returns false instead of throwing for null data, arrays and scalars, so
        // SetFieldsFromArray can accept any JSON shape.
        bool result = false;
        
        // まずはnullに対するガード、ガードというか当たり前だけど
        if (data == null)
        {
            return result;
        }

        if (data.IsObject == false)
        {
            return result;
        }

        if ((data as IDictionary) == null)
        {
            return result;
        }

        // Contains matches the key exactly, so a JSON key's case must equal the field name.
        if ((data as IDictionary).Contains(key))
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// 
    /// 全てのプロパティに格納できるのかは不安要素がありますが・・・
    /// </summary>
    /// <param name="obj">Object.</param>
    public void SetValues(System.Object obj)
    {
        System.Reflection.FieldInfo[] fieldInfos = this.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);

        // Each own field is looked up by name on obj; obj fields with no match are ignored, and
        // own fields missing from obj keep their value.
        for (int i = 0; i < fieldInfos.Length; i++)
        {
            // 型を判った上で強制キャストして一気に各パラメータに格納してしまう
            System.Reflection.FieldInfo source = obj.GetType().GetField(fieldInfos[i].Name);

            if (source != null)
            {
                if (fieldInfos[i].FieldType == typeof(float))
                {
                    // Float and double targets are scaled by 0.01: a source value of 75 becomes
                    // 0.75.
                    fieldInfos[i].SetValue(this, Convert.ToSingle(source.GetValue(obj)) * 0.01f);
                }
                else if (fieldInfos[i].FieldType == typeof(double))
                {
                    fieldInfos[i].SetValue(this, Convert.ToDouble(source.GetValue(obj)) * 0.01f);
                }
                else if (fieldInfos[i].FieldType == typeof(bool))
                {
                    // Any integer above 0 becomes true; 0 and negative values become false.
                    fieldInfos[i].SetValue(this, (Convert.ToInt32(source.GetValue(obj)) > 0 ? true : false));
                }
                else if (fieldInfos[i].FieldType == typeof(Constants.API_RESULT_CODE))
                {
                    fieldInfos[i].SetValue(this, (Constants.API_RESULT_CODE)Convert.ToInt32(source.GetValue(obj)));
                }
                else if (fieldInfos[i].FieldType == typeof(Constants.STORY_STATUS))
                {
                    fieldInfos[i].SetValue(this, (Constants.STORY_STATUS)Convert.ToInt32(source.GetValue(obj)));
                }
                else
                {
                    // Other types are assigned without conversion, so the source field must have
                    // the same type, such as int to int or string to string.
                    source = obj.GetType().GetField(fieldInfos[i].Name);
                    fieldInfos[i].SetValue(this, source.GetValue(obj));
                }
            }
        }
    }
    
    /// <summary>
    /// キーが設定したオブジェクトに存在しているかを確認する
    /// </summary>
    /// <returns></returns>
    public bool keyExistInObject(string key, System.Object obj)
    {
        // Only public fields are checked, by exact name; properties are not found.
        System.Reflection.FieldInfo source = obj.GetType().GetField(key);
        
        return (source != null ? true : false);
    }
    
    /// <summary>
    /// デバッグ用
    /// </summary>
    public void PrintFields()
    {
        // Logs each public field as name=value through Unity's Debug.Log, one line per field.
        System.Reflection.FieldInfo[] fieldInfos = this.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);

        for (int i = 0; i < fieldInfos.Length; i++)
        {
            Debug.Log(fieldInfos[i].Name + "=" + fieldInfos[i].GetValue(this));
        }
    }
}
