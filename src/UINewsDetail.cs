/*
 * Toggles a news list between showing one expanded item and showing every item. A tap flips a
 * two-value state. Collapsing hides the parent's Scrollbar and shrinks each child whose UINews
 * flags are both 0 to zero height. Expanding reverses both and clears the open flags. Each child
 * must carry UINews, Mask and MeshRenderer components.
 */
using UnityEngine;

public class UINewsDetail : MonoBehaviour {

    float minHeight = 0.0f;
    float curHeight = 220.0f;

    State<eButtonState> ButtonState = new State<eButtonState>();

    enum eButtonState { Close, Open, };

    void Start()
    {
        //開始は最小化
        ButtonState.SetState(eButtonState.Close);

    }

    public void OnTapButton()
    {
        // Each helper runs before SetState because it returns early unless the state still equals
        // its guard value. Setting the state first would make every tap flip the state and nothing
        // else.
        switch (ButtonState.NowState)
        {
            case eButtonState.Open:
                OpenOtherItem();
                ButtonState.SetState(eButtonState.Close);
                break;
            case eButtonState.Close:
                CloseOtherItem();
                ButtonState.SetState(eButtonState.Open);
                break;
        }
    }


    //他は見せないをセット
    public void CloseOtherItem()
    {
        if (ButtonState.NowState != eButtonState.Close)
        {
            return; 
        }
        GameObject scroll = transform.parent.Find("Scrollbar").gameObject;
        scroll.SetActive(false);
        // A child is shrunk only when neither flag is set. It then gets IsClose = 1, which lets
        // OpenOtherItem restore exactly the children shrunk here. Children that already have a
        // flag set keep their size and only have their Mask disabled.
        foreach (Transform ch in gameObject.transform)
        {
            //開いているやつ以外
            if (ch.GetComponent<UINews>().IsOpen == 0 && ch.GetComponent<UINews>().IsClose == 0)
            {
                ch.transform.GetComponent<MeshRenderer>().enabled = false;
                iTween.ScaleTo(ch.gameObject, iTween.Hash("y", 0.0f, "delay", 0.0f, "time", 0.3f));
                ch.GetComponent<UINews>().IsClose = 1;
            }
            else
            {
                ch.GetComponent<UnityEngine.UI.Mask>().enabled = false;
            }
        }
    }


    //みせるをセット
    public void OpenOtherItem()
    {
        if (ButtonState.NowState != eButtonState.Open)
        {
            return;
        }
        GameObject scroll = transform.parent.Find("Scrollbar").gameObject;
        scroll.SetActive(true);
        // After this loop every child has IsOpen = 0. Children shrunk earlier get their renderers
        // back and scale back to full height over 0.3 s.
        foreach (Transform ch in gameObject.transform)
        {
            if (ch.GetComponent<UINews>().IsClose == 1 && ch.GetComponent<UINews>().IsOpen == 0)
            {
                ch.transform.GetComponent<MeshRenderer>().enabled = true;
                iTween.ScaleTo(ch.gameObject, iTween.Hash("y", 1.0f, "delay", 0.0f, "time", 0.3f));
                ch.GetComponent<UINews>().IsClose = 0;
                ch.GetComponent<UINews>().IsOpen = 0;
            }
            else
            {
                ch.GetComponent<UINews>().IsOpen = 0;
                ch.GetComponent<UnityEngine.UI.Mask>().enabled= true;
            }
        }
    }
}
