/*
 * Closes the active popup window named CommonWindow(Clone) when the sale cancel button is pressed.
 */
using UnityEngine;

public class closet_btn_sale_cancel : MonoBehaviour {

    public void OnClick()
    {
        GameObject Sale = GameObject.Find("CommonWindow(Clone)");
        
        UIPopupWindow PopupWindow = Sale.GetComponent<UIPopupWindow>();
        PopupWindow.Close();
    }
}
