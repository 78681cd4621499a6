/*
 * Builds a year-and-month picker inside a popup. Start fills the year dial with one label per year
 * from 1900 to the current year, selects 1990, and fills the month dial with 1 to 12. It then
 * hooks both dials to a cursor sound and finds the arrow objects beside each dial. Each frame,
 * Update reads each dial's scroll offset and shows or hides those arrows.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;
using Core.Sound;

public class Dial : PopupContentBase
{
	[SerializeField]
	prefab Prefabs;
	
	
	const int YEAR_MIN = 1900;
	const int MONTH_MIN = 1;
	const int MONTH_MAX = 12;
	
	const int DEFAULT_YEAR = 1990;
	
	const int DialSize = 57;

	RectTransform mTextRect;
	/// <summary>
	/// Found by name under this object on first use, then cached; ContentHeight depends on its
	/// current height.
	/// </summary>
	RectTransform TextRect
	{
		get
		{
			if( mTextRect == null )
			{
				mTextRect = cachedTransform.FindChild("Text").GetComponent<RectTransform>();
			}
			return mTextRect;
		}
	}

	private Text mText;
	private Text Text
	{
		get
		{
			if( mText == null )
			{
				mText = TextRect.GetComponent<Text>();
			}
			return mText;
		}
	}

	RectTransform mDial_Year_Content;
	RectTransform Dial_Year_Content
	{
		get
		{
			if( mDial_Year_Content == null )
			{
				mDial_Year_Content = cachedTransform.FindChild("Dial_Year/Dial/Content").GetComponent<RectTransform>();
			}
			return mDial_Year_Content;
		}
	}

	RectTransform mDial_Month_Content;
	RectTransform Dial_Month_Content
	{
		get
		{
			if( mDial_Month_Content == null )
			{
				mDial_Month_Content = cachedTransform.FindChild("Dial_Month/Dial/Content").GetComponent<RectTransform>();
			}
			return mDial_Month_Content;
		}
	}

	public override float ContentHeight
	{
		get
		{
			// A fixed 200 for the two dials plus the text's current height, so longer text grows
			// the popup.
			return 200 + TextRect.sizeDelta.y;
		}
	}


	// Use this for initialization
	void Start () 
	{
		//年数
		int nowYear = System.DateTime.Now.Year;

		int yearcount = nowYear - YEAR_MIN;
		
		int DefaultYearWidth = 0;
		// Uses <= so the current year is included: yearcount + 1 labels, indexes 0 to yearcount.
		for(int i = 0 ; i <= yearcount; i ++)
		{
			GameObject newTxtObj = (GameObject)GameObject.Instantiate (Prefabs.DialYearText);
			
			newTxtObj.GetComponentInChildren<Text>().text = (YEAR_MIN + i).ToString();
			
			RectTransform tx_RT = newTxtObj.GetComponent<RectTransform>();
			tx_RT.SetParent(Dial_Year_Content , false);
			tx_RT.localScale = Vector3.one;
			tx_RT.localRotation = Quaternion.identity;

			// 1990 lands at index 90; if that year were outside the range, index 0 would be
			// selected.
			if( (YEAR_MIN + i) == DEFAULT_YEAR )//デフォルト
			{
				DefaultYearWidth = i;
			}
		}
		
		Dial_Year_Content.GetComponentInParent<DialRect>().SetVerticalId(DefaultYearWidth, true);

		// Kept for Update, which compares the scrolled row index against this highest year index.
		YearCount = yearcount;


		//月
		int monthcount = 11;

		// Indexes 0 to 11 give labels 1 to 12.
		for(int i = 0 ; i <= monthcount; i ++)
		{
			GameObject newTxtObj = (GameObject)GameObject.Instantiate (Prefabs.DialMonthText);
			newTxtObj.GetComponentInChildren<Text>().text = (MONTH_MIN + i).ToString();
			
			RectTransform tx_RT = newTxtObj.GetComponent<RectTransform>();
			tx_RT.SetParent(Dial_Month_Content , false);
			tx_RT.localScale = Vector3.one;
			tx_RT.localRotation = Quaternion.identity;
		}

		//何か変化があったら、音を鳴らす
		Dial_Year_Content.GetComponentInParent<DialRect>().OnVerticalChange += OnChanged;
		Dial_Month_Content.GetComponentInParent<DialRect>().OnVerticalChange += OnChanged;
		
		//矢印
		YearAdd = Dial_Year_Content.parent.parent.transform.FindChild("Add").gameObject;
		// Arrows sit two levels above Content, next to the dial's viewport.
		YearDec = Dial_Year_Content.parent.parent.transform.FindChild("Dec").gameObject;
		
		MonthAdd = Dial_Month_Content.parent.parent.transform.FindChild("Add").gameObject;
		MonthDec = Dial_Month_Content.parent.parent.transform.FindChild("Dec").gameObject;
	}
	
	private void OnChanged(){
		MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_CURSOR, false);
	}
	
	[System.Serializable]
	private class prefab
	{
		public GameObject DialYearText;
		public GameObject DialMonthText;
	}
	
	
	int YearCount;
	
	GameObject YearAdd;
	GameObject YearDec;
	GameObject MonthAdd;
	GameObject MonthDec;
	
	// Update is called once per frame
	void Update () 
	{
		//画面に見えてるやつだけ表示する
		Vector2 YearPos = Dial_Year_Content.anchoredPosition;
		// An offset of 25 or less means the first row is showing, so there is nothing earlier to
		// step back to.
		if(YearPos.y <= 25)
		{
			YearDec.gameObject.SetActive(false);
		}
		else
		{
			YearDec.gameObject.SetActive(true);
		}
		
		Vector2 MonthPos = Dial_Month_Content.anchoredPosition;
		if(MonthPos.y <= 25)
		{
			MonthDec.gameObject.SetActive(false);
		}
		else
		{
			MonthDec.gameObject.SetActive(true);
		}

		Vector2 YearScrollPos = Dial_Year_Content.anchoredPosition;
		// Turns the scroll offset into a row index using 57-unit rows and a 20-unit nudge; for
		// example, an offset of 1120 gives (1120 + 20) / 57 = 20.
		float Year = (YearScrollPos.y + 20) / DialSize;
		if(Year >= YearCount)
		{
			YearAdd.gameObject.SetActive(false);
		}
		else
		{
			YearAdd.gameObject.SetActive(true);
		}

		Vector2 MonthScrollPos = Dial_Month_Content.anchoredPosition;
		float Month = (MonthScrollPos.y + 20) / DialSize;
		// 11 is the last month index; an offset of 607 gives 627 / 57 = 11, which hides the add
		// arrow.
		if(Month >= 11)
		{
			MonthAdd.gameObject.SetActive(false);
		}
		else
		{
			MonthAdd.gameObject.SetActive(true);
		}

	}
	
	public void SetText( string text)
	{
		Text.text = text;
	}
	
	
	public override System.Object OnClose()
	{
		DialRect YearRect =  Dial_Year_Content.GetComponentInParent<DialRect>();
		DialRect MonthRect =  Dial_Month_Content.GetComponentInParent<DialRect>();
		
		string outstr = "Year:" + (YEAR_MIN + YearRect.VerticalId) + "\n";
		outstr += "Month:" + (MonthRect.VerticalId +1) + "\n";
		return null;
	}
	
}
