/*
 * Holds a notice's text and a "don't show again" toggle for use as popup content. The caller fills
 * it with SetInformation, opens it, then reads GetShowFlag after OK to decide whether to remember
 * the notice.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// お知らせのウィンドウ
/// </summary>
public class NewsWindow : PopupContentBase {
    public override float ContentHeight
    {
        get 
        {
            // Copies each element's current height into its LayoutElement minimum so the layout
            // keeps that height, then returns the two heights added together.
            _text[(int)TEXT.MESSAGE].GetComponent<LayoutElement>().minHeight = _text[(int)TEXT.MESSAGE].rectTransform.sizeDelta.y;
            _switch.GetComponent<LayoutElement>().minHeight = _switch.GetComponent<RectTransform>().sizeDelta.y;
            return _text[(int)TEXT.MESSAGE].rectTransform.sizeDelta.y + _switch.GetComponent<RectTransform>().sizeDelta.y; 
        }
    }

	private enum TEXT {
		MESSAGE,
        SHOW,
		NUM,
	}

	public UnityEngine.UI.Text []	_text;
    public GameObject _switch;
    public UnityEngine.UI.Toggle _toggle;

    public bool GetShowFlag()
    {
        return _toggle.isOn;
    }

    public void SetInformation(string message)
    {
        // The toggle is reset on every call, so a reused window never carries over the previous
        // notice's choice.
        _toggle.isOn = false;
        _text[(int)TEXT.MESSAGE].text = message.Replace("<br>", "\n");
        _text[(int)TEXT.SHOW].text = "今後は表示しない";
    }

    /// <summary>
    /// OKボタンをタップされたとき
    /// </summary>
	public void TapOkButton()
    {
    }
}
