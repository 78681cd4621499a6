/*
 * Option popup content. It reports a height of 700 and can write a name and an amount into child
 * texts.
 */
using UnityEngine;

public class OptionPopupUI : PopupContentBase
{
    [HideInInspector]
    public float Height = 700; //全てのオプションを表示する場合こちら

    public override float ContentHeight
    {
        get
        {
            return Height;
        }
    }

    public void SetConvert(string name,int money)
    {
        cachedTransform.FindChild("CharaName").GetComponent<UnityEngine.UI.Text>().text = name;
        // Both children are looked up by name each call, so they must exist under this transform.
        cachedTransform.FindChild("HaveMoneyNum").GetComponent<UnityEngine.UI.Text>().text = money.ToString();
    }
}
