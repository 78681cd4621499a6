/*
 * Caches a buy button's child widgets on Awake, runs the callback stored by Set when the button is
 * clicked, and greys the button out through a Gray overlay image when it is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventStoryBuyButton : MonoBehaviour
{
	public Sprite STARImage;
	public Sprite JEWELImage;

	Button BuyButton;
	Text BuyButtonText;

	Image Icon;
	Image PriceIcon;

	Text Price;
	Text Title;

	UnityEngine.Events.UnityAction clickEvent;

	void Awake()
	{
		BuyButton = transform.FindChild("button").GetComponent<Button>();
		BuyButtonText = transform.FindChild("button/GameObject").GetComponent<Text>();

		Price = transform.FindChild("Money/Text").GetComponent<Text>();
		PriceIcon = transform.FindChild("Money/Image").GetComponent<Image>();

		var noteText = transform.FindChild("NoteText");
		if (noteText != null)
		{
			var text = noteText.GetComponent<Text>();
			if (text != null)
			{
				// NoteText is optional; when present it always gets this fixed notice.
				text.text = "Men’s Story は獲得できません。";
			}
		}
	}

	void Start()
	{
		BuyButton.onClick.AddListener(() =>
		{
			// Clicks that come before Set has stored a callback do nothing.
			if (clickEvent != null)
			{
				clickEvent();
			}
		});
	}

	public void SetButtonState(bool active)
	{
		BuyButton.enabled = active;
		// The overlay is shown exactly when the button is disabled.
		BuyButton.transform.FindChild("Gray").GetComponent<Image>().enabled = !active;
	}

	public void Set(string name,string title, string PriceText, money_type MoneyType, string buttonText, Sprite icon, UnityEngine.Events.UnityAction onclick)
	{
		BuyButtonText.text = buttonText;
		Price.text = PriceText;
		clickEvent = () => { onclick(); };
	}
}
