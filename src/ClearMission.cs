/*
 * Shows the screen offered after a main-story mission clears: a "next story" button, a
 * special-item button and a message line. Start registers the click listener and then, in the
 * callback that delivers the user's main character, picks captions by story progress and
 * favorability. Set supplies the click action, and SetSpecial fills the special button with the
 * held item count.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClearMission : MonoBehaviour 
{
	/// <summary>
	/// 次のストーリーへボタン
	/// </summary>
	private Button button;
	private UnityEngine.Events.UnityAction clickEvent;
	//ストーリー購入ボタン
	private StoryBuyButton Spetical;
	private Text Msgtext;

	void Awake()
	{
		Msgtext = transform.FindChild("Text").GetComponent<Text>();
		button = transform.FindChild("Button").GetComponent<Button>();
		Spetical = transform.FindChild("Special").GetComponent<StoryBuyButton>();
	}

	void Start()
	{
		button.onClick.AddListener (() => 
		{ 
				// Without this check, a click before Set is called would hit a null clickEvent.
				if (clickEvent != null)
				{
					clickEvent();
				}
		});
		button.GetComponentInChildren<Text>().text = "本編の次のストーリーを読む";

		var cuser = new CUser();
		cuser.getMainCharacter(this, (CIUserCharacter mainChara) =>
		{
			var charaMaster = DataControllerBase.GetMasterCharacter(this, null);
			// The master record is matched to the user's main character by id, so its
			// happy_favorability threshold can be used below.
			var MasterData = charaMaster.Find((CIMstCharacter a) => { return a.id == mainChara.id; });
			if(mainChara.story_progress == 75)	//本編完了状態の処理
			{
				// The comparison is inclusive, so reaching the threshold exactly counts as enough.
				// Below it, the remaining amount is shown; for example, a threshold of 100 and a
				// favorability of 80 show "あと20".
				if(mainChara.favorability >= MasterData.happy_favorability)	//Happy End条件到達
				{
					Msgtext.gameObject.SetActive(false);
					Spetical.gameObject.SetActive(false);
					button.GetComponentInChildren<Text>().text = string.Format("{0}を読む", "Happy End");
				}
				else	//normalEnd処理へ
				{
					button.GetComponentInChildren<Text>().text = string.Format("{0}を読む", "Normal End");
					Msgtext.text = string.Format("Happy Endまでラブ度あと{0}", (MasterData.happy_favorability - mainChara.favorability));
				}
			}
			else
			{
				// For any other progress value, both the message and the special button are
				// hidden, so only the main button is left.
				Msgtext.gameObject.SetActive(false);
				Spetical.gameObject.SetActive(false);
				button.GetComponentInChildren<Text>().text = "本編の次のストーリーを読む";
			}
		});
	}

	/// <summary>
	/// ボタンクリック時のイベント
	/// </summary>
	/// <param name="selectEvent">リスナー</param>
	public void Set(System.Action selectEvent)
	{
		this.clickEvent = () => 
		{
            selectEvent();
		};
	}

	/// <summary>
	/// 購入ボタンの中身を入れる
	/// </summary>
	/// <param name="name">商品の名前</param>
	/// <param name="title">タイトル</param>
	/// <param name="buttonText">購入ボタンに乗る文言</param>
	/// <param name="RecoveryItem">所持アイテム</param>
	/// <param name="icon">アイコン</param>
	/// <param name="selectEvent">リスナー</param>
	public void SetSpecial(string name, string title, string buttonText, CIUserItem RecoveryItem, UnityEngine.Sprite icon, System.Action selectEvent)
	{
		string price = string.Empty;
		// A null item means none is held, so the count is shown as 0.
		if (RecoveryItem != null)
		{
			price = "所持数:"+RecoveryItem.value;
		}else
		{
			price = "所持数:0";
		}
		// With money_type.NONE, StoryBuyButton hides the price icon, so only the held-count text
		// appears.
		this.Spetical.Set(name, title, price, money_type.NONE, buttonText, icon, () =>
			{
				selectEvent();
			});
	}
}
