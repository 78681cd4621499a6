/*
 * Popup content for entering a serial code: callers set the message and the placeholder, and
 * closing returns the code label's current text through GetText.
 */
using UnityEngine;

public class SerialInput : PopupContentBase
{
	public override float ContentHeight { get { return 130f; } }

	private void Awake()
	{
		
	}

	public void SetText(string message)
	{
		transform.FindChild("Txt_Message").GetComponent<UnityEngine.UI.Text>().text = message;
	}

	//シリアル設定 (25)　文字数

	public void SetPlaceholder(string message)
	{
		transform.FindChild("SerialCordBase/Placeholder").GetComponent<UnityEngine.UI.Text>().text = message;
	}


	public string GetText()
	{
		// This reads the displayed Text child, not an InputField component.
		return transform.FindChild("SerialCordBase/Text").GetComponent<UnityEngine.UI.Text>().text;
	}

	public override object OnClose()
	{
		return GetText();
	}
}
