/*
 * Fills in a purchase-style popup: a top image, two text rows, a bottom message, a caution message
 * and an OK action. It has no button-mode switch. Each text row is a GameObject whose MessageLeft
 * and MessageRight children receive the two strings.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FullVoicePopupUI : DefaultPopupBase
{
	public Image PopupOkButton;

	public Image TopImage;

	public GameObject TopText1;

	public GameObject TopText2;

	public Text BottomText;

	public Text CautionMessage;

	public void SetOkButtonImage(Sprite Img)
	{
		this.PopupOkButton.GetComponent<Image>().sprite = Img;
	}

	public void SetTopImage(Sprite Img)
	{
		this.TopImage.sprite = Img;
	}

	public void SetTopText1(string LeftText, string RigthText)
	{
		this.TopText1.transform.FindChild("MessageLeft").GetComponent<Text>().text = LeftText;
		this.TopText1.transform.FindChild("MessageRight").GetComponent<Text>().text = RigthText;
	}

	public void SetTopText2(string LeftText, string RigthText)
	{
		this.TopText2.transform.FindChild("MessageLeft").GetComponent<Text>().text = LeftText;
		this.TopText2.transform.FindChild("MessageRight").GetComponent<Text>().text = RigthText;
	}

	public void SetBottomText(string BottomText)
	{
		this.BottomText.text = BottomText;
	}

	public void SetOkAction(Action Act)
	{
		// Each call adds another listener and earlier ones remain, so repeated calls on the same
		// popup run every action on one press.
		this.PopupOkButton.GetComponent<Button>().onClick.AddListener(delegate
		{
			Act();
		});
	}

	public void SetCautionMessage(string Text)
	{
		this.CautionMessage.text = Text;
	}
}
