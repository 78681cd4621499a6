/*
 * Reads help entries from the local master help table and passes them to a callback as CIMstHelp
 * objects, filtered by type; no server call is made and the callback runs before getHelp returns.
 */
using System.Collections.Generic;
using UnityEngine;


public class CHelp : DataControllerBase
{

//--------------------------------------------------------------
#region メンバー変数


	// Modelインスタンス;
	private ModMasterHelp	modMasterHelp;

#endregion

//--------------------------------------------------------------
#region 初期化
//--------------------------------------------------------------

	public CHelp()
	{
		modMasterHelp	= new ModMasterHelp();
	}

#endregion

//--------------------------------------------------------------
#region メンバー関数


	/// <summary>
	/// ヘルプ情報取得処理;
	/// </summary>
	public void getHelp(MonoBehaviour ui, int type, System.Action<List<CIMstHelp>> result)
	{
		List<CIMstHelp> returnValues = new List<CIMstHelp>();
		
		string queryType = "type = " + type;
		// Type 0 means no filter: the query becomes null and every help row is returned.
		if (type == 0){
			queryType = null;
		}
		
		List<MstHelp> dataSet = modMasterHelp.FindAll(queryType);
		
		foreach (MstHelp setValue in dataSet)
		{
			CIMstHelp resultValues = new CIMstHelp();
			resultValues.SetValues(setValue);
			returnValues.Add(resultValues);
		}
		
		result(returnValues);
		
	}

#endregion
}
