/*
 * Shows a mission in progress: the mission text, the current cumulative score, the score still
 * needed, and a special-purchase button. Awake caches the child widgets and sets fixed captions.
 * SetNormal and SetSpecial fill in data and actions, and a click on the main button runs its
 * action and then greys out both buttons through SetButtonState.
 */
using UnityEngine;
using UnityEngine.UI;
using Core;

public class GameMission : MonoBehaviour
{
    //ミッション画面での次のミッションへボタン
    private Button button;
    private Text missionText;
    private Text AllScoreValueText;
    private Text AtScoreValueText;
	//ストーリー購入ボタン
	private StoryBuyButton Spetical;

	private UnityEngine.Events.UnityAction clickEvent;

	void Awake()
	{
		button = transform.FindChild("Normal/Button").GetComponent<Button>();
		missionText = transform.FindChild("Normal/Text").GetComponent<Text>();
        transform.FindChild("Normal/AllScoreText").GetComponent<Text>().text = "現在の累計Score";
        transform.FindChild("Normal/AtScoreText").GetComponent<Text>().text = "Mission達成まで";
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
				// Both buttons are disabled after the action runs, so a second tap does nothing
				// until SetButtonState(true) is called.
				SetButtonState(false);
			});
	}

	public void SetButtonState(bool active)
	{
		button.interactable = active;
		// The special button follows the same state as the main one, through its own enable flag
		// and grey overlay.
		Spetical.SetButtonState(active);
	}

    /// <summary>
    /// 通常ミッションの設定
    /// </summary>
    /// <param name="normalText">ミッションの文言</param>
    /// <param name="nowScore">現在のスコア</param>
    /// <param name="atScore">ミッション達成に必要なスコア</param>
    /// <param name="NomarlAction">ボタンを押した時の挙動</param>
	public void SetNormal(string normalText, int nowScore, int atScore, UnityEngine.Events.UnityAction NomarlAction)
	{
		missionText.text = normalText;
		// Both scores are shown with a "pt" suffix. The value shown as the required score is
		// atScore, exactly as it is passed in.
		AllScoreValueText.text = string.Format("{0}pt", nowScore);
		AtScoreValueText.text = string.Format("{0}pt", atScore);
		this.clickEvent = NomarlAction;
	}

    /// <summary>
    /// ミッションダイアログのスペシャルミッションの内容表示
    /// </summary>
    /// <param name="name">商品の名前</param>
    /// <param name="title">タイトル</param>
    /// <param name="buttonText">購入ボタンに乗る文言</param>
    /// <param name="RecoveryItem">詳細情報</param>
    /// <param name="icon">アイコン</param>
    /// <param name="selectEvent">リスナー</param>
	public void SetSpecial(string name, string title, string buttonText, CIMstShop RecoveryItem, UnityEngine.Sprite icon, System.Action selectEvent)
	{
		var price = string.Format ("{0}個", RecoveryItem.money);
		// "<br>" in the shop name is turned into a newline for the Text component. The numeric
		// money_type from the shop record is cast directly to the enum, and StoryBuyButton uses it
		// to pick the price icon.
		this.Spetical.Set(name.Replace("<br>","\n"), title, price, (money_type)RecoveryItem.money_type, buttonText, icon, () =>
			{
				selectEvent();
			});
	}
}
