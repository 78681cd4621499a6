/*
 * Collects the file names of every master resource row whose type column equals the given type and
 * passes them to the callback before returning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CResource : DataControllerBase
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public CResource()
    {
    }

    /// <summary>
    /// リソースリストを取得
    /// </summary>
    /// <param name="ui">UI</param>
    /// <param name="type">リソースの種類 1=持っていればボーナス状態になれるリソース</param>
    /// <param name="result">リソース名のリスト</param>
    public void getResourceList(MonoBehaviour ui, int type, Action<List<string>> result)
    {
        List<string> userData = new List<string>();

        // The int is formatted straight into the where clause, e.g. type 1 gives "type = 1".
        string whereString = string.Format("type = {0}", type);

        ModMasterResource modRes = new ModMasterResource();
        List<MstResource> resourceList = modRes.FindAll(whereString);
        foreach (var obj in resourceList)
        {
            userData.Add(obj.file_name);
        }
        // 取得データを投げ返す
        result(userData);
    }
}
