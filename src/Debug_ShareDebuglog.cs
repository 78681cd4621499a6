/*
 * Sends the debug log through DebugCommon when the attached button is clicked.
 */
using UnityEngine;
using Core.Base;

public class Debug_ShareDebuglog : MonoBehaviour {

	public void OnClick( )
	{
		DebugCommon.SendDebugLog();
	}
}
