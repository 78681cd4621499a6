using UnityEngine;
using UnityEngine.UI;

using PointItemUseAPI = CommunicationPointItemUse.ServerAPI<CommunicationPointItemUse.PointItemUseSet>;

public class item_btn_close : MonoBehaviour
{
	public void OnClick()
	{
		GameObject commonwindow = GameObject.Find ("CommonWindow(Clone)");
		UIPopupWindow uiPopup = commonwindow.GetComponent<UIPopupWindow> ();
		uiPopup.Close ();
	}
}
