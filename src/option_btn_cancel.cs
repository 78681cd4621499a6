/*
 * Finds the common popup window by its clone name and closes it.
 */
using UnityEngine;

public class option_btn_cancel : MonoBehaviour
{

	public void OnClick()
	{
		GameObject ppp = GameObject.Find( "CommonWindow(Clone)" );
		UIPopupWindow d = ppp.GetComponent<UIPopupWindow>();
		d.Close();
	}
	
}
