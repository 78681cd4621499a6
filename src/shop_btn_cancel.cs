/*
 * Replaces the open common popup with one showing the ItemListBase content. Both objects are found
 * by name, the current window is closed, and a close-only popup titled Talk体力回復 then opens with
 * that content.
 */
using UnityEngine;
using UnityEngine.UI;

public class shop_btn_cancel : MonoBehaviour {

	public void OnClick()
	{

		GameObject itemListObject = GameObject.Find ("ItemListBase");
		PopupContentBase itemListContent = itemListObject.GetComponent<PopupContentBase> ();

		GameObject wind = GameObject.Find ("CommonWindow(Clone)");
		UIPopupWindow win = wind.GetComponent<UIPopupWindow>();
		win.Close();
		// ポップアップ開く(今のタブ情報の状態で開く。)
		UIPopupWindow.OpenTemplate( UIPopupWindow.Type.CLOSE        // ウィンドウに表示するボタンの配置
		                          , "Talk体力回復"                   // ウィンドウの名前
		                          , string.Empty             // ウィンドウのコンテンツに表示するテキスト
		                          , itemListContent                   // ウィンドウのコンテンツに表示するGameObject(PopupContentBase継承必須)
		                          , null
		                          , null
		                          );
	}
}
