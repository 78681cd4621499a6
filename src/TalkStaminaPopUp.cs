/*
 * Popup content whose reported height is the editable Height field, 150 by default.
 */
using UnityEngine;

public class TalkStaminaPopUp : PopupContentBase
{

    public float Height = 150.0f;

    public override float ContentHeight{
        get { return Height; }
    }
}
