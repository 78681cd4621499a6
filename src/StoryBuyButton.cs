/*
 * A reusable purchase tile that shows a name, a title, an icon, a price with its currency icon,
 * and a buy button. Awake caches fixed child paths and fills in the optional NoteText. Start
 * attaches one click listener that calls whatever action Set stored last. SetButtonState greys the
 * button out by disabling it and showing its "Gray" overlay.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ショップにあるストーリー購入のためのボタン
/// </summary>
public class StoryBuyButton : MonoBehaviour {

	public Sprite STARImage;
	public Sprite JEWELImage;

	private Button BuyButton;
	/// <summary>
	/// 購入ボタンの文字
	/// </summary>
	private Text BuyButtonText;
	/// <summary>
	/// アイコン画像
	/// </summary>
	private Image Icon;
	/// <summary>
	/// ジェル、スターの画像
	/// </summary>
	private Image PriceIcon;
	/// <summary>
	/// 名前テキスト
	/// </summary>
	private Text Name;
	/// <summary>
	/// 値段テキスト
	/// </summary>
	private Text Price;
	/// <summary>
	/// タイトルテキスト
	/// </summary>
	private Text Title;

	private UnityEngine.Events.UnityAction clickEvent;

	void Awake()
	{
		BuyButton = transform.FindChild("button").GetComponent<Button>();
		BuyButtonText = transform.FindChild("button/GameObject").GetComponent<Text>();
		Icon = transform.FindChild ("icon").GetComponent<Image>();
		Name = transform.FindChild ("Text").GetComponent<Text>();

		Price = transform.FindChild ("Money/Text").GetComponent<Text>();
		PriceIcon = transform.FindChild ("Money/Image").GetComponent<Image>();
		Title = transform.FindChild("ribbon/Text").GetComponent<Text>();

		// NoteText is optional, so each lookup is checked before the text is written.
		Transform noteText = transform.FindChild("NoteText");
		if(noteText != null)
		{
			Text noteTextComponet = noteText.GetComponent<Text>();
			if(noteTextComponet != null)
			{
				noteTextComponet.text = "Men’s Story は獲得できません。";
			}
		}
	}

	void Start()
	{
		// A single listener reads clickEvent when clicked, so calling Set again replaces the
		// action without adding listeners. A click before Set does nothing.
		BuyButton.onClick.AddListener(() =>
			{
				if (clickEvent != null)
				{
					clickEvent();
				}
			});
	}

	public void SetButtonState(bool active)
	{
		// This toggles the component's enabled flag rather than interactable. The child "Gray"
		// image is shown exactly when the button is inactive.
		BuyButton.enabled = active;
		BuyButton.transform.FindChild("Gray").GetComponent<Image>().enabled = !active;
	}

	/// <summary>
	/// 購入ボタンの設定をする
	/// </summary>
	/// <param name="name">商品名</param>
	/// <param name="title">タイトル</param>
	/// <param name="PriceText">値段の文言</param>
	/// <param name="MoneyType">ジェルスターどっちか</param>
	/// <param name="buttonText">ボタンの文言</param>
	/// <param name="icon">プレミアム限定のアイコン。ちなみに通常はAvatarを使う</param>
	/// <param name="onclick">ここを押した時の挙動</param>
	public void Set(string name,string title, string PriceText, money_type MoneyType, string buttonText, Sprite icon, UnityEngine.Events.UnityAction onclick)
	{
		this.Name.text = name;
		this.Title.text = title;
		this.BuyButtonText.text = buttonText;
		this.Price.text = PriceText;
		switch (MoneyType)
		{
			case money_type.JEWEL:
				PriceIcon.sprite = JEWELImage;
				break;
			case money_type.STAR:
				PriceIcon.sprite = STARImage;
				break;
			// Any currency other than JEWEL or STAR, such as NONE, deactivates the price icon.
			default:
				PriceIcon.gameObject.SetActive(false);
				break;
		}
		this.Icon.sprite = icon;

		// The action is wrapped in a closure and called on click. Passing a null onclick would
		// fail only when the button is pressed.
		this.clickEvent = () =>
		{
			onclick();
		};
	}
}
