/*
 * Sets the text of the LoopTextMover under the Buttom/Text child, either directly or by enum index
 * into a BottomTextList list, and toggles the panel's anchored position.
 */
using UnityEngine;
using Core.Base;

public class UIBottom : UIPartsBase
{
    private LoopTextMover mltm;

    private LoopTextMover LoopTextMover
    {
        get
        {
            // Looked up once on first use, then reused from mltm.
            if (mltm == null)
            {
                mltm = cachedTransform.FindChild("Buttom/Text").GetComponent<LoopTextMover>();
            }
            return mltm;
        }
    }

    public void SetText(BottomTextList.eBottomMesId textId)
    {
        // The enum value is cast to a list index, so the enum order must match BottomMesList.
        LoopTextMover.SetText(BottomTextList.BottomMesList[(int)textId]);
    }

    public void SetText(BottomTextList.eEventBottonMesID textId)
    {
        LoopTextMover.SetText(BottomTextList.EventBottomMesList[(int)textId]);
    }

    public void SetText(string text)
    {
        LoopTextMover.SetText(text);
    }

    public void MoveBottom()
    {
        // Exactly 0 moves the panel to y 1500; any other y, 1500 included, moves it back to 0.
        if (transform.GetComponent<RectTransform>().anchoredPosition.y == 0)
        {
            transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 1500);
        }
        else
        {
            transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }
    }
}
