using UnityEngine;
using Core.Base;
using Core.UI;
using Core.NCMB;

public class Debug_ShareDebuglog : MonoBehaviour {

	public void OnClick( )
	{
		DebugCommon.SendDebugLog();
	}
}
