/*
 * Popup content for registering a heroine name and birthday. Start sets the label texts, hooks up
 * the random-name button, adds four-character trimming to both inputs and loads surname and
 * given-name candidates from master data. RandomName picks from those lists, so it depends on
 * Start having run. On close, GetNames returns the validated first and last name pair or null, and
 * GetBirthDay reads the dial separately.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FirstPlayerName : PopupContentBase {
	//	FirstPlayerName
	private const int MaxLastNameInput=4;			// 最大文字数 苗字
	private const int MaxFirstNameInput=4;			// 最大文字数 名前
	public UnityEngine.UI.InputField	LastNameInput;
	public UnityEngine.UI.InputField	FirstNameInput;			
	private List<string> FirstNames;
	private List<string> LastNames;
	public UnityEngine.UI.Text LastNameText;
	public UnityEngine.UI.Text FirstNameText;
	public UnityEngine.UI.Text BirthDayText;
	public UnityEngine.UI.Text Txt_Message1;
	public UnityEngine.UI.Text Txt_Message2;
	public UnityEngine.UI.Text Txt_Randam;	
	public UnityEngine.UI.Button RandamName;	
	public DialMonthDay Dial;
	public float height = 600f;
	public override float ContentHeight { get { return height; } }

	/// <summary>
	/// 初期化
	/// </summary>
	private void Start()
	{
		LastNameText.text = "苗字";	
		FirstNameText.text = "名前";
		BirthDayText.text = "誕生日";
		Txt_Message1.text = "※ヒロイン名は他のプレイヤーに公開され、彼から呼ばれる名前になります。\n※ヒロイン名はいつでも変更可能です。\n※本名、メールアドレス、電話番号などの個人情報や個人の特定に繋がる情報は入力しないで下さい。";
		
		Txt_Message2.text = "ヒロイン名を登録しますか？";
		Txt_Randam.text = "ヒロイン名おまかせ";
		RandamName.onClick.AddListener(() =>
		{
			RandomName();
		});
		//文字数指定
		LastNameInput.onEndEdit.AddListener(mes =>
		{
			// Trimming happens only when editing ends: a five-character entry such as "abcde"
			// becomes "abcd", and shorter text is left unchanged.
			if(mes.Length>MaxLastNameInput){
				LastNameInput.text =  mes.Substring(0,MaxLastNameInput);
			}
		});
		FirstNameInput.onEndEdit.AddListener(mes =>
		{
			if(mes.Length>MaxFirstNameInput){
				FirstNameInput.text =  mes.Substring(0,MaxFirstNameInput);
			}
		});
		// Only the name field of each master record is copied into the plain lists that RandomName
		// indexes, and these lists stay null until Start runs.
		var masterlastName = DataControllerBase.GetMasterLastName(this);
		LastNames = new List<string>();
		foreach(var name in masterlastName){
			LastNames.Add( name.name);
		}
		var masterfirstName = DataControllerBase.GetMasterFirstName(this);
		FirstNames = new List<string>();
		foreach(var name in masterfirstName){
			FirstNames.Add (name.name);
		}
	}
	//	-------------------------------------------------------
	//入力補助で名前を入れている場合　苗字・名前
	public void SetName(string lastName,string firstName )
	{
		LastNameInput.text = lastName;
		FirstNameInput.text = firstName;
	}

	//	-------------------------------------------------------
	//ランダム
	void RandomName()
	{
		//随時存在したほうを入力ボックスに入れる。
		int lastIndex = UnityEngine.Random.Range(0,LastNames.Count);
		// With int bounds, Random.Range excludes the maximum, so the index falls between 0 and
		// Count-1.
		string lname = LastNames[lastIndex];
		LastNameInput.text = lname;
		// The input's child Text label is written directly as well as the field's text.
		LastNameInput.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = lname;

		int firstIndex = UnityEngine.Random.Range(0,FirstNames.Count);
		string fname = FirstNames[firstIndex];
		FirstNameInput.text = fname;
		FirstNameInput.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = fname;
	}
	//	-------------------------------------------------------
	public override object OnClose()
	{
		return GetNames();
	}

	/// <summary>
	/// ポップアップで入力した名前を返す
	/// </summary>
	public string[] GetNames()
	{
		string[] retval = new string[2];
		// The result is null when either field is empty or contains a half-width or full-width
		// space anywhere, so callers must treat null as rejected input.
		if(FirstNameInput.text ==  string.Empty || LastNameInput.text==string.Empty){
			retval = null;

		}else if(FirstNameInput.text.IndexOf(" ") >= 0 || FirstNameInput.text.IndexOf("　") >= 0 ||
		   LastNameInput.text.IndexOf(" ") >= 0 || LastNameInput.text.IndexOf("　") >= 0){
			//スペースが1文字でも入ってたらダメ
			retval =  null;
		}else{
			// Index 0 holds the first name and index 1 the last name, which is the reverse of
			// SetName's (last, first) argument order.
			retval[0] = FirstNameInput.text;
			retval[1] = LastNameInput.text;
		}
		//0 -> firstname
		//1 -> lastname
		return retval;
	}
	//	-------------------------------------------------------
	/// <summary>
	/// ポップアップで入力した誕生日を返す
	/// </summary>
	public string GetBirthDay()
	{
		return Dial.GetDay();
	}
}
