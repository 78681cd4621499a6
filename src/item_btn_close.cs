/*
 * Closes the popup window found by its clone name through its UIPopupWindow.
 */
using UnityEngine;
using UnityEngine.UI;


public class item_btn_close : MonoBehaviour
{
	public void OnClick()
	{
		GameObject commonwindow = GameObject.Find ("CommonWindow(Clone)");
		UIPopupWindow uiPopup = commonwindow.GetComponent<UIPopupWindow> ();
		uiPopup.Close ();
	}
}
