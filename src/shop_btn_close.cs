/*
 * Closes the open common popup window, found by name, on click.
 */
using UnityEngine;
using UnityEngine.UI;

public class shop_btn_close : MonoBehaviour {

	public void OnClick()
	{
		// ウィンドウを取得して閉じる
		GameObject wind = GameObject.Find ("CommonWindow(Clone)");
		UIPopupWindow win = wind.GetComponent<UIPopupWindow>();
		win.Close();
	}
}
