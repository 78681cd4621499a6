using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class DefaultPopupBase : PopupContentBase
{

    /// <summary>
    /// 팝업을 여는 button.
    /// </summary>
    public Button _open_button;

    /// <summary>
    /// 팝업을 닫는 button gameObject list.
    /// </summary>
    public List<Button> _close_button;


    /// <summary>
    /// 팝업을 닫을때 불리는 delegate
    /// </summary>
    public Action PopupCloseAction;


    public override float ContentHeight
    {
        get
        {
            return 0.0f;
        }
    }
    public virtual object OnCloseAction()
    {
        return null;
    }
}
