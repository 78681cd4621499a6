/*
 * Drives one mission row: Init looks up the child widgets and fills the fixed labels from a text
 * list, SetNormal and SetSpecial fill in the variable parts, and a click runs the stored action,
 * then locks both the normal and special buttons. Init must run before Start and before either
 * setter, since all of them use the widgets it finds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 各ミッション
/// </summary>
public class EventGameMission : MonoBehaviour
{
	Button button;

	Text missionText;
	Text AllScoreValueText;
	Text AtScoreValueText;

	StoryBuyButton	Spetical;

	UnityEngine.Events.UnityAction clickEvent;

	//テキストのリソース.
	List<EventTextResource.EventSceneText> m_TextList;

	/// <summary>
	/// ミッションを初期化.
	/// </summary>
	/// <param name="text">テキストのリソース.</param>
	public void Init(List<EventTextResource.EventSceneText> text)
	{
		m_TextList = text;

		button = transform.FindChild("Normal/Button").GetComponent<Button>();

		missionText = transform.FindChild("Normal/Text").GetComponent<Text>();
		// Index 1 is a format string that takes the text at index 2 as its argument; indices 0 and
		// 4 are read later as the formats for the price and the scores.
		transform.FindChild("Normal/AllScoreText").GetComponent<Text>().text = string.Format(m_TextList[1].text, m_TextList[2].text);
		transform.FindChild("Normal/AtScoreText").GetComponent<Text>().text = m_TextList[3].text;
		AllScoreValueText = transform.FindChild("Normal/AllScoreValue").GetComponent<Text>();
		AtScoreValueText = transform.FindChild("Normal/AtScoreValue").GetComponent<Text>();

		Spetical = transform.FindChild("Special").GetComponent<StoryBuyButton>();
	}

	void Start()
	{
		button.onClick.AddListener(() =>
		{
			if (clickEvent != null)
			{
				clickEvent();
			}

			// Both buttons are disabled after any click, so the row cannot fire again until the
			// caller re-enables it.
			SetButtonState(false);
		});
	}

	public void SetButtonState(bool active)
	{
		button.interactable = active;
		Spetical.SetButtonState(active);
	}

	public void SetNormal(string normalText, int nowScore, int atScore, UnityEngine.Events.UnityAction NomarlAction)
	{
		missionText.text = normalText;
		AllScoreValueText.text = string.Format(m_TextList[4].text, nowScore);
		AtScoreValueText.text = string.Format(m_TextList[4].text, atScore);

		clickEvent = NomarlAction;
	}

	/// <summary>
	/// 特別ミッションパートを設定
	/// </summary>
	/// <param name="RecoveryItem">回復アイテムデータ</param>
	/// <param name="selectEvent">クリック時のイベント</param>
	public void SetSpecial(string name, string title, string buttonText, CIMstShop RecoveryItem, Sprite icon, System.Action selectEvent)
	{

		// The price goes in as argument {0} of the format at index 0, and each "<br>" in the name
		// becomes a newline.
		string PriceText = string.Format(m_TextList[0].text, RecoveryItem.money);
		Spetical.Set(
			name.Replace("<br>", "\n"),
			title,
			PriceText,
			(money_type)RecoveryItem.money_type,
			buttonText,
			icon,
			() => { selectEvent(); }
			);
	}
}
