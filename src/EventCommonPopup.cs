/*
 * Shows a message popup with cancel and OK buttons, and stretches its background to fit the
 * message. Awake records the background's initial height as a minimum. Each frame, Update compares
 * the current height with the last computed total and calls ResizePopup when they differ.
 * SetBtnAction adds listeners without removing earlier ones, so calling it again stacks handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventCommonPopup : EventPopupUI
{
	public GameObject BtnBase;

	public Button BtnCancel;

	public Button BtnOK;

	public Text TxtMessage;

	[SerializeField]
	private Text TxtCancel;

	[SerializeField]
	private Text TxtOK;

	public Sprite[] MenuBGList;

	public Image PopupBG;

	private float PopSizeY;

	private RectTransform PopupBGRect;

	private float TotalSize;

	private float PopupSizeTop = 70f;

	private float PopupSizeBottom = 84f;

	private void Awake()
	{
		PopupBGRect = PopupBG.GetComponent<RectTransform>();
		PopSizeY = PopupBGRect.sizeDelta.y;
	}

	public bool SetPopupBG(int Index)
	{
		// An index past the end of the list returns false and leaves the current sprite unchanged.
		if (MenuBGList.Length <= Index)
		{
			return false;
		}
		PopupBG.sprite = MenuBGList[Index];
		return true;
	}

	public void SetMessage(string Text)
	{
		TxtMessage.text = Text;
	}

	public void SetBtnAction(global::System.Action Cancel = null, global::System.Action OK = null, string CancelTxt = null, string OkTxt = null)
	{
		if (Cancel != null)
		{
			BtnCancel.onClick.AddListener(delegate
			{
				Cancel();
			});
		}
		if (CancelTxt != null)
		{
			TxtCancel.text = CancelTxt;
		}
		if (OK != null)
		{
			BtnOK.onClick.AddListener(delegate
			{
				OK();
			});
		}
		if (TxtOK != null && OkTxt != null)
		{
			TxtOK.text = OkTxt;
		}
	}

	private void Update()
	{
		if (PopupBGRect.sizeDelta.y != TotalSize)
		{
			ResizePopup();
		}
	}

	public void ResizePopup()
	{
		Vector2 sizeDelta = TxtMessage.GetComponent<RectTransform>().sizeDelta;
		Debug.Log(sizeDelta.y + " : " + BtnBase.GetComponent<RectTransform>().sizeDelta.y);
		// For example, a 100-unit message and 60-unit buttons give 100 + 60 + 70 + 84 = 314; with
		// a starting height of 400, the total is raised to 400.
		TotalSize = TxtMessage.GetComponent<RectTransform>().sizeDelta.y + BtnBase.GetComponent<RectTransform>().sizeDelta.y + PopupSizeTop + PopupSizeBottom;
		if (TotalSize < PopSizeY)
		{
			TotalSize = PopSizeY;
		}
		Vector2 sizeDelta2 = PopupBGRect.sizeDelta;
		sizeDelta2.y = TotalSize;
		PopupBGRect.sizeDelta = sizeDelta2;
	}
}
