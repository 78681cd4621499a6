/*
 * Banner shown inside popups: SetStatus sets its message and adds a click listener running the
 * given action; Height tells callers how much room it needs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EventShopInfoPop : MonoBehaviour {

    public Text ShopMessage;
    public Button ShopBannar;

    public float Height = 270.0f;

    public void SetStatus(string Message,Action Act)
    {
        ShopMessage.text = Message;
        ShopBannar.onClick.AddListener(() =>
        {
            if (Act != null) Act();
        });
        
    }
}
