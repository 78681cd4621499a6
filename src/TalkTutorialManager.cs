/*
 * Runs a step-by-step tutorial overlay on the talk screen, driven by a saved status number that
 * TapToNext advances by one on each call. Each step shows a mini character and speech bubble from
 * per-step data, moves masks, the tap icon and a pulsing finger, or waits for other screens. The
 * host must pass in the top manager, tap icon, comp sheet, sheet button, talk action and popup
 * through the setters before the steps that use them. Progress is saved under TALK_TUTORIAL_STATUS
 * at three steps, so a later session resumes after the saved step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Base;
using Core.Network;
using Core.Scene;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class TalkTutorialManager : MonoBehaviour
{
	/// <summary>
	/// UI parts assigned in the inspector; BackMaskBase and FrontMaskBase are the parents used to
	/// place an element behind or in front of the mask.
	/// </summary>
	[Serializable]
	private class TalkTutorialObject
	{
		public GameObject MainObject;

		public Image MaskBG;

		public Image CompSheetMaskBG;

		public GameObject CharaMessageBase;

		public Image Character;

		public Image MessageBase;

		public Text Message;

		public GameObject Yubi;

		public GameObject TapArea;

		public GameObject BackMaskBase;

		public GameObject FrontMaskBase;
	}

	/// <summary>
	/// Display data for one step; TutorialId is matched against the status number passed to
	/// CharaStatusChange.
	/// </summary>
	public class PositionClass
	{
		public int TutorialId;

		public int CharacterId;

		public bool ActiveFlg;

		public Vector2 CharacterPos;

		public string Message;

		public Vector2 MessagePos;

		public int MessageDirection;
	}

	/// <summary>
	/// Values run from 1 without gaps, because TapToNext moves on by adding one to the int value:
	/// SIDE_STORY is 10 and End is 20.
	/// </summary>
	public enum TalkTutorial
	{
		MESSAGE_1 = 1,
		MESSAGE_2,
		MESSAGE_3,
		TALK_SELECT,
		SCENE_CHANGE,
		TALK_WAIT,
		TALK_NOW,
		TALK_RESULT_1,
		TALK_RESULT_2,
		SIDE_STORY,
		MESSAGE_4,
		MESSAGE_5,
		MESSAGE_6,
		MESSAGE_7,
		COMP_SHEET_1,
		COMP_SHEET_2,
		COMP_SHEET_3,
		MESSAGE_8,
		MESSAGE_9,
		End
	}

	/// <summary>
	/// TapToNext and GetNowStatus use the same key as a literal string.
	/// </summary>
	public const string TALK_TUTORIAL_STATUS = "TALK_TUTORIAL_STATUS";

	private TalkTutorial TalkTutorialStatus;

	[SerializeField]
	private TalkTutorialObject TalkObject;

	private UserStandResource.UserStandResourceData standData;

	public Sprite[] MiniCharacter;

	private GameObject TapIcon;

	private Transform TapIconParent;

	/// <summary>
	/// Finger offsets are relative to the object the finger is parented to at that step.
	/// </summary>
	private Vector2 YubiPositionIcon = new Vector2(25f, -87f);

	private Vector2 YubiPositionSideStoryBtn = new Vector2(62f, -367f);

	private Vector2 YubiPositionCompSheet = new Vector2(5f, -62f);

	private Vector2 CharacterRightPosition = new Vector2(216f, -594f);

	private List<PositionClass> TutorialPointList = new List<PositionClass>();

	private TalkTopManager TopManager;

	private SideStampManager CompSheet;

	private float MaskDownCompSheetDisp = 700f;

	private Action TalkAct;

	private UIPopupWindow PoUp;

	private GameObject SheetButton;

	/// <summary>
	/// Gates the tap-area listener; it is cleared on steps that must be advanced by a specific
	/// button or by host code instead.
	/// </summary>
	private bool TapActiveFlg = true;

	/// <summary>
	/// Splits MESSAGE_2 into two taps.
	/// </summary>
	private bool MESSAGE_2_DivideFlg = true;

	/// <summary>
	/// Speed passed to iTween for the finger pulse.
	/// </summary>
	private float Spd = 0.4f;

	private int time = 1;

	public bool TutorialFlg { get; private set; }

	/// <summary>
	/// Positions are stored as whole hundredths, so a charaPosX of "21600" becomes 216. int.Parse
	/// throws on text that is not a number. Each call appends to the list without clearing it.
	/// </summary>
	private void SetPointMessage()
	{
		standData = UserStandResource.GetUserStandData();
		standData.talk_tutorial.ForEach(delegate(UserStandResource.UserStandResourceData.TalkTutorial obj)
		{
			PositionClass positionClass = new PositionClass();
			positionClass.TutorialId = obj.id;
			positionClass.CharacterId = int.Parse(obj.character_id);
			positionClass.Message = TextMake(obj.message);
			positionClass.CharacterPos = new Vector2((float)int.Parse(obj.charaPosX) / 100f, (float)int.Parse(obj.charaPosY) / 100f);
			positionClass.MessagePos = new Vector2((float)int.Parse(obj.MessagePosx) / 100f, (float)int.Parse(obj.MessagePosY) / 100f);
			positionClass.MessageDirection = int.Parse(obj.MessageDirection);
			TutorialPointList.Add(positionClass);
		});
	}

	/// <summary>
	/// The status must be read before TapToNext, which shows the step after the saved one. With no
	/// saved key this is MESSAGE_1.
	/// </summary>
	public void TutorialStart()
	{
		TalkTutorialStatus = GetNowStatus();
		TutorialFlg = true;
		SetPointMessage();
		InitTutorial();
		TapToNext();
	}

	/// <summary>
	/// Keeps the original parent so that SCENE_CHANGE can put the icon back.
	/// </summary>
	public void SetTapIcon(GameObject TapIcon)
	{
		TapIconParent = TapIcon.transform.parent;
		this.TapIcon = TapIcon;
	}

	/// <summary>
	/// Each call adds another listener to the tap area.
	/// </summary>
	public void InitTutorial()
	{
		TalkObject.TapArea.GetComponent<Button>().onClick.AddListener(delegate
		{
			if (TapActiveFlg)
			{
				TapToNext();
			}
		});
		base.transform.SetParent(CachedMonoSingleton<AppManager>.instance.UI.System, false);
		TalkObject.MainObject.SetActive(true);
		TalkObject.Yubi.GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 1f);
	}

	/// <summary>
	/// The status is incremented before the switch, so each case handles the step being entered.
	/// Steps without a case go to default and only show their message.
	/// </summary>
	public void TapToNext()
	{
		int statusNo = (int)TalkTutorialStatus;
		statusNo++;
		TalkTutorialStatus = (TalkTutorial)statusNo;
		switch (TalkTutorialStatus)
		{
		case TalkTutorial.MESSAGE_1:
			CharaStatusChange((int)TalkTutorialStatus);
			break;
		case TalkTutorial.MESSAGE_2:
			// The first pass shows step 0, which hides the bubble unless the data has an id of 0.
			// It raises the icon above the mask and steps back, so the next tap enters MESSAGE_2
			// again with the flag cleared.
			if (MESSAGE_2_DivideFlg)
			{
				CharaStatusChange(0);
				TapIcon.transform.SetParent(TalkObject.FrontMaskBase.transform, false);
				TapIcon.GetComponentInChildren<Button>().enabled = false;
				MESSAGE_2_DivideFlg = false;
				TalkTutorialStatus--;
			}
			else
			{
				CharaStatusChange((int)TalkTutorialStatus);
				TapIcon.transform.SetParent(TalkObject.BackMaskBase.transform, false);
			}
			break;
		// From here the tap icon's own button advances the tutorial, and the tap area is ignored.
		case TalkTutorial.TALK_SELECT:
			TapIcon.transform.SetParent(TalkObject.TapArea.transform, false);
			TapIcon.GetComponentInChildren<Button>().enabled = true;
			TapIcon.GetComponentInChildren<Button>().onClick.AddListener(delegate
			{
				TapToNext();
			});
			TapActiveFlg = false;
			CharaStatusChange((int)TalkTutorialStatus);
			TalkObject.Yubi.SetActive(true);
			TalkObject.Yubi.transform.SetParent(TapIcon.transform);
			TalkObject.Yubi.GetComponent<RectTransform>().anchoredPosition = YubiPositionIcon;
			YubiTween(true);
			break;
		// The overlay is hidden by the coroutine once the scene manager reports at least one
		// accessory.
		case TalkTutorial.SCENE_CHANGE:
			TalkObject.Yubi.SetActive(false);
			TalkObject.Yubi.transform.SetParent(TalkObject.CharaMessageBase.transform);
			TapIcon.transform.SetParent(TapIconParent);
			TalkObject.Yubi.SetActive(false);
			YubiTween(false);
			StartCoroutine(WaitStartChangeScene());
			break;
		case TalkTutorial.TALK_WAIT:
			TalkObject.MainObject.SetActive(true);
			TapActiveFlg = true;
			CharaStatusChange((int)TalkTutorialStatus);
			break;
		// The tap area is hidden and the host action runs. The next advance comes from outside,
		// through SetStoryResultPopUp.
		case TalkTutorial.TALK_NOW:
			TapActiveFlg = false;
			CharaStatusChange(statusNo, false, false);
			if (TalkAct != null)
			{
				TalkAct();
			}
			break;
		case TalkTutorial.TALK_RESULT_1:
			if (PoUp != null)
			{
				TapActiveFlg = true;
				PoUp.Mask.gameObject.SetActive(false);
				PoUp.transform.SetParent(TalkObject.BackMaskBase.transform, false);
				CharaStatusChange(statusNo);
			}
			// Saves 10 (SIDE_STORY), so a later session starts at MESSAGE_4.
			CHash.Add("TALK_TUTORIAL_STATUS", 10);
			break;
		case TalkTutorial.TALK_RESULT_2:
			// PoUp is used here without a null check, unlike in TALK_RESULT_1.
			PoUp.transform.SetParent(TalkObject.FrontMaskBase.transform, false);
			CharaStatusChange(statusNo, true, false);
			TalkObject.Yubi.GetComponent<RectTransform>().anchoredPosition = YubiPositionSideStoryBtn;
			TalkObject.Yubi.SetActive(true);
			YubiTween(true);
			break;
		// Removes the overlay, and the next session picks up from the value saved at
		// TALK_RESULT_1.
		case TalkTutorial.SIDE_STORY:
			UnityEngine.Object.Destroy(base.gameObject);
			break;
		// Both the cloned sheet button and the finger advance to COMP_SHEET_1.
		case TalkTutorial.MESSAGE_7:
			TapActiveFlg = false;
			CharaStatusChange(statusNo);
			SheetButton.transform.SetParent(TalkObject.TapArea.transform, false);
			SheetButton.GetComponent<Button>().onClick.AddListener(delegate
			{
				TapToNext();
			});
			TalkObject.Yubi.SetActive(true);
			TalkObject.Yubi.transform.SetParent(SheetButton.transform);
			TalkObject.Yubi.GetComponent<RectTransform>().anchoredPosition = YubiPositionCompSheet;
			YubiTween(true);
			TalkObject.Yubi.GetComponent<Button>().onClick.AddListener(delegate
			{
				TapToNext();
			});
			break;
		// The sheet opens with both masks off, and the coroutine advances to COMP_SHEET_2 once the
		// open animation ends.
		case TalkTutorial.COMP_SHEET_1:
			TalkObject.Yubi.SetActive(false);
			YubiTween(false);
			SheetButton.gameObject.SetActive(false);
			TapActiveFlg = false;
			if (CompSheet != null)
			{
				TalkObject.MaskBG.gameObject.SetActive(false);
				TalkObject.CompSheetMaskBG.gameObject.SetActive(false);
				CompSheet.gameObject.SetActive(true);
				CompSheet.OpenWindow(false);
				CharaStatusChange(statusNo, false);
				StartCoroutine(WaitCompSheetAnime());
			}
			break;
		case TalkTutorial.COMP_SHEET_2:
			TapActiveFlg = true;
			TalkObject.CompSheetMaskBG.gameObject.SetActive(true);
			CharaStatusChange(statusNo, false);
			TopManager.IconUpdate();
			break;
		// Closes the sheet and advances straight to MESSAGE_8 within the same call.
		case TalkTutorial.COMP_SHEET_3:
			if (CompSheet != null)
			{
				TalkObject.CompSheetMaskBG.gameObject.SetActive(false);
				TalkObject.MaskBG.gameObject.SetActive(true);
				CompSheet.CloseWindow();
				TapToNext();
			}
			break;
		case TalkTutorial.MESSAGE_9:
			// Saves 20, the value of End.
			CHash.Add("TALK_TUTORIAL_STATUS", 20);
			CharaStatusChange(statusNo);
			break;
		case TalkTutorial.End:
			// Here statusNo is 20, so the same value is saved again before the host is told the
			// tutorial has ended.
			CHash.Add("TALK_TUTORIAL_STATUS", statusNo);
			TopManager.EndTalkTutorial();
			UnityEngine.Object.Destroy(base.gameObject);
			break;
		default:
			CharaStatusChange(statusNo);
			break;
		}
	}

	/// <summary>
	/// Polls once per frame until the scene has an accessory.
	/// </summary>
	private IEnumerator WaitStartChangeScene()
	{
		while (CachedMonoSingleton<SceneAccessoryManager>.instance.GetAccessoryCount() == 0)
		{
			yield return null;
		}
		TalkObject.MainObject.SetActive(false);
	}

	/// <summary>
	/// Looks up the step by id, and hides the character and bubble when no entry matches. The
	/// TapActiveFlg parameter hides the field, so it only sets whether the tap area is active.
	/// </summary>
	private void CharaStatusChange(int Status, bool MaskActiveFlg = true, bool TapActiveFlg = true)
	{
		PositionClass positionClass = TutorialPointList.Find((PositionClass point) => point.TutorialId == Status);
		if (positionClass == null)
		{
			TalkObject.Character.gameObject.SetActive(false);
			TalkObject.MessageBase.gameObject.SetActive(false);
			TalkObject.Message.text = null;
		}
		else
		{
			// CharacterId counts from 1, so an id of 1 selects MiniCharacter[0].
			TalkObject.Character.sprite = MiniCharacter[positionClass.CharacterId - 1];
			TalkObject.Character.gameObject.SetActive(true);
			TalkObject.Character.GetComponent<RectTransform>().anchoredPosition = positionClass.CharacterPos;
			TalkObject.MessageBase.gameObject.SetActive(true);
			TalkObject.MessageBase.GetComponent<RectTransform>().anchoredPosition = positionClass.MessagePos;
			TalkObject.Message.text = positionClass.Message;
			// A direction of 1 mirrors the bubble with a 180° Y rotation. The text is rotated the
			// same way so it still reads the right way round.
			if (positionClass.MessageDirection == 1)
			{
				TalkObject.MessageBase.GetComponent<RectTransform>().localEulerAngles = new Vector3(0f, 180f, 0f);
				TalkObject.Message.GetComponent<RectTransform>().localEulerAngles = new Vector3(0f, 180f, 0f);
			}
			else
			{
				TalkObject.MessageBase.GetComponent<RectTransform>().localEulerAngles = new Vector3(0f, 0f, 0f);
				TalkObject.Message.GetComponent<RectTransform>().localEulerAngles = new Vector3(0f, 0f, 0f);
			}
		}
		TalkObject.MaskBG.gameObject.SetActive(MaskActiveFlg);
		TalkObject.TapArea.SetActive(TapActiveFlg);
	}

	public void SetTalkTopManager(TalkTopManager TopManager)
	{
		this.TopManager = TopManager;
	}

	public void SetCompSheet(SideStampManager CompSheet)
	{
		this.CompSheet = CompSheet;
	}

	/// <summary>
	/// Polls each frame while the sheet reports an animation, then advances.
	/// </summary>
	private IEnumerator WaitCompSheetAnime()
	{
		while (CompSheet.GET_ANIMATION)
		{
			yield return null;
		}
		TapToNext();
	}

	public void SetTalkAction(Action TalkAct)
	{
		this.TalkAct = TalkAct;
	}

	/// <summary>
	/// Called by the host during TALK_NOW. It stores the popup and moves into TALK_RESULT_1.
	/// </summary>
	public void SetStoryResultPopUp(UIPopupWindow PoUp)
	{
		this.PoUp = PoUp;
		TapToNext();
	}

	/// <summary>
	/// Works on a copy. Clearing its runtime listeners leaves the MESSAGE_7 listener to drive the
	/// tutorial.
	/// </summary>
	public void SetSheetButton(GameObject SheetButton)
	{
		this.SheetButton = UnityEngine.Object.Instantiate(SheetButton) as GameObject;
		this.SheetButton.GetComponent<Button>().onClick.RemoveAllListeners();
	}

	/// <summary>
	/// Returns 0 when nothing is saved.
	/// </summary>
	public TalkTutorial GetNowStatus()
	{
		int result = 0;
		if (CHash.isExistKey("TALK_TUTORIAL_STATUS"))
		{
			result = CHash.Get<int>("TALK_TUTORIAL_STATUS");
		}
		return (TalkTutorial)result;
	}

	/// <summary>
	/// Turns &lt;br&gt; markers in the resource text into newlines.
	/// </summary>
	private string TextMake(string Description)
	{
		Description = Description.Replace("<br>", "\n");
		return Description;
	}

	/// <summary>
	/// Pulses the finger by adding 0.2 to its scale in a ping-pong loop. Stopping resets the scale
	/// to the 0.8 set in InitTutorial.
	/// </summary>
	private void YubiTween(bool TweenFlg)
	{
		if (TweenFlg)
		{
			iTween.ScaleAdd(TalkObject.Yubi, iTween.Hash("x", 0.2f, "y", 0.2f, "speed", Spd, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutSine));
		}
		else
		{
			iTween.Stop(TalkObject.Yubi);
			TalkObject.Yubi.GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 1f);
		}
	}
}
