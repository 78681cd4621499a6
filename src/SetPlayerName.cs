/*
 * Popup content for editing the heroine's last name and first name, and for entering her birthday
 * once. Start fills the labels and caps each name field at four characters when editing ends. It
 * also loads the master name lists used by the random-name button and wires the birthday-consent
 * toggle. The caller fills the fields through SetName and SetBirthDay; SetBirthDay also picks the
 * height that ContentHeight reports. On close, OnClose hands back the two names or null, and
 * GetBirthDay reads the dial.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;
/// <summary>
/// 主人公名入力ポップアップフォーム処理
/// </summary>
public class SetPlayerName : PopupContentBase
{
	private const int MaxLastNameInput = 4;//最大文字数苗字
	private const int MaxFirstNameInput = 4;//最大文字数名前
	public Text LastNameText;
	public Text FirstNameText;
	public Text Txt_Message1;
	public Text Txt_Message2;
	public Text Txt_Randam;
	public Text Txt_Birthday;

	public DialMonthDay Dial;
	public GameObject SetUserBirthday;
	public GameObject AlreadyUserBirthday;
	public Button BtnCheckBirthDayAgree;
	private UnityEngine.UI.InputField m_LastNameInput;
	private UnityEngine.UI.InputField m_FirstNameInput;

	/// <summary>
	/// Height reported through ContentHeight; it stays 550 until SetBirthDay replaces it with 600
	/// or 450.
	/// </summary>
	public float PoupHeight = 550f;
	/// <summary>
	/// Starts true, so the consent checkmark counts as ticked until the first toggle.
	/// </summary>
	public bool CheckBirthDayAgreeFlg = true;

	private List<string> FirstNames;

	private List<string> LastNames;
	public override float ContentHeight
	{
		get { return PoupHeight; }
	}

	/// <summary>名前入力フィールド</summary>
	UnityEngine.UI.InputField LastNameInput
	{
		get
		{
			// Found on first access and cached, so Start, SetName, RandomName and OnClose all use
			// the same component.
			if (m_LastNameInput == null)
			{
				m_LastNameInput = this.transform.FindChild("PlayerNameBase/LastNameBase").GetComponent<UnityEngine.UI.InputField>();
			}
			return m_LastNameInput;
		}
	}

	UnityEngine.UI.InputField FirstNameInput
	{
		get
		{
			if (m_FirstNameInput == null)
			{
				m_FirstNameInput = this.transform.FindChild("PlayerNameBase/FirstNameBase").GetComponent<UnityEngine.UI.InputField>();
			}
			return m_FirstNameInput;
		}
	}

	// Use this for initialization
	void Start()
	{
		LastNameText.text = "苗字";
		FirstNameText.text = "名前";
		Txt_Message1.text = "※ヒロイン名は他のプレイヤーに公開され、彼から呼ばれる名前になります。\n"
						  + "※ヒロイン名はいつでも変更可能です。\n"
						  + "※誕生日は一度しか登録出来ません。また、誕生日は今日の占いにのみ使用いたします。\n"
						  + "※本名、メールアドレス、電話番号などの個人情報や個人の特定に繋がる情報は入力しないで下さい。";
		Txt_Message2.text = "登録情報を変更しますか？";
		Txt_Randam.text = "ヒロイン名おまかせ";
		Txt_Birthday.text = "誕生日";
		//おまかせ名前設定
		transform.FindChild("PlayerNameBase/Btn_RandamName").GetComponent<Button>().onClick.AddListener(() =>
		{
			RandomName();
		});
		// 文字数制限
		LastNameInput.onEndEdit.AddListener((mes) =>
		{
			// Trims only once editing ends, e.g. "あいうえお" becomes "あいうえ".
			if (mes.Length > MaxLastNameInput)
			{
				LastNameInput.text = mes.Substring(0, 4);
			}
		});
		FirstNameInput.onEndEdit.AddListener((mes) =>
		{
			if (mes.Length > MaxFirstNameInput)
			{
				FirstNameInput.text = mes.Substring(0, 4);
			}
		});

		// Only the name strings of the master rows are kept; RandomName draws from these lists, so
		// it needs Start to have run first.
		var LastNameList = DataControllerBase.GetMasterLastName(this);
		LastNames = new List<string>();
		foreach (var item in LastNameList)
		{
			LastNames.Add(item.name);
		}
		var FirstNameList = DataControllerBase.GetMasterFirstName(this);
		FirstNames = new List<string>();
		foreach (var item in FirstNameList)
		{
			FirstNames.Add(item.name);
		}
		BtnCheckBirthDayAgree.onClick.AddListener(() =>
		{
			ChangeSetBirthDay();
		});

	}

	/// <summary>
	/// 主人公名設定
	/// </summary>
	/// <param name="lastName"></param>
	/// <param name="firstName"></param>
	public void SetName(string lastName, string firstName)
	{
		LastNameInput.text = lastName;
		FirstNameInput.text = firstName;
	}

	public void SetBirthDay(string BirthDay)
	{
		if (string.IsNullOrEmpty(BirthDay))
		{
			AlreadyUserBirthday.gameObject.SetActive(false);
			SetUserBirthday.gameObject.SetActive(true);
			PoupHeight = 600f;
		}
		else
		{
			AlreadyUserBirthday.gameObject.SetActive(true);
			SetUserBirthday.gameObject.SetActive(false);
			// Expects "month/day", e.g. "4/15" shows "誕生日 4月 15日" and shrinks the popup to 450; an
			// empty value instead shows the dial for first-time entry at 600.
			var day = BirthDay.Split('/');
			var month = int.Parse(day[0]);
			var dates = int.Parse(day[1]);
			AlreadyUserBirthday.GetComponentInChildren<Text>().text = "誕生日 " + month + "月 " + dates + "日";
			PoupHeight = 450f;
		}
	}

	/// <summary>
	/// ランダムな主人公名設定
	/// </summary>
	void RandomName()
	{
		// Random.Range with ints excludes the upper bound, so the index stays within 0..Count-1.
		int indexL = Random.Range(0, LastNames.Count);
		string lastname = LastNames[indexL];
		LastNameInput.text = lastname;
		// The visible label child is set directly as well as the field's text.
		LastNameInput.transform.FindChild("Text").GetComponent<Text>().text = lastname;
		int indexF = Random.Range(0, FirstNames.Count);
		string firstname = FirstNames[indexF];
		FirstNameInput.text = firstname;
		FirstNameInput.transform.FindChild("Text").GetComponent<Text>().text = firstname;
	}


	public override object OnClose()
	{
		// Order is first name, then last name, e.g. 名前 "花子" and 苗字 "山田" give {"花子", "山田"}.
		var name = new string[2];

		// 名前の入力が不完全な場合はnullで返す
		// 空文字はnullと同義とする
		if (FirstNameInput.text == string.Empty || LastNameInput.text == string.Empty)
		{
			name = null;
		}
		// スペースは許容しない
		else if (
			FirstNameInput.text.IndexOf(" ") >= 0 || FirstNameInput.text.IndexOf("　") >= 0 ||
			LastNameInput.text.IndexOf(" ") >= 0 || LastNameInput.text.IndexOf("　") >= 0
		)
		{
			// Both the half-width space and the full-width ideographic space are rejected, in
			// either field.
			name = null;
		}
		else
		{
			name[0] = FirstNameInput.text;
			name[1] = LastNameInput.text;
		}

		return name;
	}
	public string GetBirthDay()
	{
		return Dial.GetDay();
	}
	// 規約チェックボックス
	private void ChangeSetBirthDay()
	{
		// Flips the flag, then shows the checkmark child and enables the dial's input only while
		// the flag is true.
		if (CheckBirthDayAgreeFlg == true)
		{
			CheckBirthDayAgreeFlg = false;
		}
		else
		{
			CheckBirthDayAgreeFlg = true;
		}
		BtnCheckBirthDayAgree.transform.GetChild(0).gameObject.SetActive(CheckBirthDayAgreeFlg);
		Dial.SetActiveBirthDayInputForm(CheckBirthDayAgreeFlg);
	}
	private void SetActiveBirthDayInputForm(bool ActiveFlg)
	{
		Dial.SetActiveBirthDayInputForm(ActiveFlg);
	}

}
