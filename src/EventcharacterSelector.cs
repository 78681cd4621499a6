/*
 * Character select screen for an event. It shows the prompt text, lays five character images
 * across the canvas, links each slot's button to that character's info scene and slides a message
 * banner through. Start does the setup and calls loadCharaData, which places the images, ends the
 * screen effect and starts MoveMessage.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Base;
using Core.Sound;
using UnityEngine;
using UnityEngine.UI;

public class EventcharacterSelector : EventSceneManagerBase
{
	public enum TEXT_ID
	{
		SELECT_MESSAGE,
		NUM
	}

	private const float MessageMoveTime = 1f;

	private const float MessageWaitTime = 2f;

	[SerializeField]
	public GameObject[] rects;

	private UserStandResource.UserStandResourceData resData;

	[SerializeField]
	public GameObject[] charaImgs;

	public int[] stillDatas;

	private Image MessageImage;

	private RectTransform MessageText;

	/// <summary>
	/// Column 0 is an x offset added to each slot centre and column 1 the y, both read by
	/// loadCharaData; column 2 is overwritten there.
	/// </summary>
	private float[,] charaPos = new float[5, 4]
	{
		{
			0f,
			-4.08f,
			-1.9f,
			-0.4f
		},
		{
			-0.16f,
			-3.93f,
			-1.9f,
			-0.4f
		},
		{
			0f,
			-4.1f,
			-1.9f,
			-0.4f
		},
		{
			-0.16f,
			-4.01f,
			1.9f,
			-0.4f
		},
		{
			0f,
			-4.16f,
			2f,
			-0.4f
		}
	};

	private void Start()
	{
		InitText();
		MessageImage = CachedMonoSingleton<SceneManager>.instance.getNowScene().UICanvas.transform.FindChild("MesPanel").GetComponent<Image>();
		MessageText = CachedMonoSingleton<SceneManager>.instance.getNowScene().UICanvas.transform.FindChild("MesPanel/Text").GetComponent<RectTransform>();
		Text messageLabel = CachedMonoSingleton<SceneManager>.instance.getNowScene().UICanvas.transform.FindChild("MesPanel/Text").GetComponent<Text>();
		messageLabel.text = m_TextList[0].text;
		resData = UserStandResource.GetUserStandData();
		stillDatas = new int[5] { 3, 2, 0, 1, 4 };
		// Slot i, counted from the left, opens character characterIds[i], so the left slot shows
		// character 4.
		int[] characterIds = new int[5] { 4, 3, 1, 2, 5 };
		for (int i = 0; i < 5; i++)
		{
			// Copied inside the loop so each listener keeps its own ID.
			int CharacterId = characterIds[i];
			rects[i].GetComponent<Button>().onClick.AddListener(delegate
			{
				MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_OK);
				CachedMonoSingleton<EventManager>.instance.ChangeSceneToCharacterInfo(CharacterId);
			});
		}
		loadCharaData();
	}

	private void loadCharaData()
	{
		// UI size times 0.01 gives world units: a width of 1000 gives 10, half 5 and slot 2.
		float canvasWidth = CachedMonoSingleton<SceneManager>.instance.getNowScene().UICanvas.sizeDelta.x * 0.01f;
		float halfWidth = canvasWidth / 2f;
		float slotWidth = canvasWidth / 5f;
		Debug.Log(canvasWidth + " : " + halfWidth + " : " + slotWidth);
		for (int i = 0; i < 5; i++)
		{
			// Slot centre is -half + i*slot + slot/2 added to the stored offset; with the numbers
			// above slot 0 lands at -4 and slot 1 at -2 - 0.16 = -2.16. The += means this must run
			// only once per instance.
			charaPos[i, 0] += 0f - halfWidth + i * slotWidth + slotWidth * 0.5f;
			charaImgs[i].transform.localPosition = new Vector3(charaPos[i, 0], charaPos[i, 1], charaImgs[i].transform.localPosition.z);
			Debug.Log("chara i : " + i + " : " + charaImgs[i].transform.localPosition);
			switch (i)
			{
			case 0:
			case 1:
			case 2:
				// Slots 0 to 2 get -half + slot (-3 above), slots 3 and 4 the mirrored half - slot
				// (3).
				charaPos[i, 2] = 0f - halfWidth + slotWidth * 1f;
				break;
			default:
				charaPos[i, 2] = halfWidth - slotWidth * 1f;
				break;
			}
		}
		CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
		StartCoroutine(MoveMessage());
	}

	private IEnumerator MoveMessage()
	{
		// The banner plays only when its objects exist, EventCharacterInfoFlg is set and the
		// previous scene was not character info, so returning from that scene does not replay it.
		if (MessageImage == null || MessageText == null || !CachedMonoSingleton<EventManager>.instance.EventCharacterInfoFlg)
		{
			yield break;
		}
		Debug.Log(CHash.Get<string>(chash_key.PREV_SCENE));
		if (CHash.Get<string>(chash_key.PREV_SCENE) != "_EventCharacterInfo")
		{
			MessageImage.gameObject.SetActive(true);
			Vector2 sizeDelta = CachedMonoSingleton<SceneManager>.instance.getNowScene().UICanvas.sizeDelta;
			float x = sizeDelta.x;
			Vector2 sizeDelta2 = MessageText.sizeDelta;
			float x2 = sizeDelta2.x;
			// Starts half the canvas width plus half the text width right of its anchor, slides to
			// 0 in 1 s, holds 2 s, then exits to the mirrored offset on the left.
			MessageText.anchoredPosition = new Vector2(x / 2f + x2 / 2f, MessageText.anchoredPosition.y);
			// Sets full alpha at once, as the end of this sequence fades the panel to 0.
			MessageImage.CrossFadeAlpha(1f, 0f, ignoreTimeScale: false);
			yield return 0;
			yield return new WaitForSeconds(0.5f);
			iTweenCommon.MoveTo(MessageText, new Vector2(0f, MessageText.anchoredPosition.y), 1f, iTween.EaseType.easeInOutSine, true, iTween.LoopType.none);
			yield return new WaitForSeconds(1f);
			yield return new WaitForSeconds(2f);
			iTweenCommon.MoveTo(MessageText, new Vector2((x / 2f + x2 / 2f) * -1f, MessageText.anchoredPosition.y), 1f, iTween.EaseType.easeInOutSine, true, iTween.LoopType.none);
			yield return new WaitForSeconds(1f);
			MessageImage.CrossFadeAlpha(0f, 0.5f, ignoreTimeScale: true);
			yield return new WaitForSeconds(0.5f);
			MessageImage.gameObject.SetActive(false);
			yield return 0;
		}
	}
}
