/*
 * Month-and-day picker shown as popup content, built from two DialRect scrollers. Start fills one
 * dial with 12 month labels and the other with 31 day labels, all made from prefabs. Each frame,
 * Update checks whether the month dial has changed since the month it last handled and, if so,
 * hides the day labels that month cannot have. While the form is active, Update also shows or
 * hides the step arrows at each dial's ends. GetDay reads both dials and returns the pick as a
 * date string in year 2000. Start must run before Update or GetDay, since it fills the lists and
 * caches the dials and arrows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class DialMonthDay : PopupContentBase
{

    private const int MONTH_MIN = 1;
    private const int MONTH_MAX = 12;

    private const int DAY_MIN = 1;
    private const int DAY_MAX = 31;


    private const int DialSize = 57;



    [SerializeField]
    private prefab Prefabs;

    /// <summary>
    /// Looked up lazily from the child named Text and cached; its height feeds ContentHeight.
    /// </summary>
    RectTransform mTextRect;
    RectTransform TextRect
    {
        get
        {
            if (mTextRect == null)
            {
                mTextRect = cachedTransform.FindChild("Text").GetComponent<RectTransform>();
            }
            return mTextRect;
        }
    }
    Text mText;
    Text Text
    {
        get
        {
            if (mText == null)
            {
                mText = TextRect.GetComponent<Text>();
            }
            return mText;
        }
    }

    /// <summary>
    /// Content under the day dial; Start parents the day labels here and reaches the dial's
    /// DialRect and arrows by walking up from it.
    /// </summary>
    RectTransform mDial_Day_Content;
    RectTransform Dial_Day_Content
    {
        get
        {
            if (mDial_Day_Content == null)
            {
                mDial_Day_Content = cachedTransform.FindChild("Dial_Day/Dial/Content").GetComponent<RectTransform>();
            }
            return mDial_Day_Content;
        }
    }
    RectTransform mDial_Month_Content;
    RectTransform Dial_Month_Content
    {
        get
        {
            if (mDial_Month_Content == null)
            {
                mDial_Month_Content = cachedTransform.FindChild("Dial_Month/Dial/Content").GetComponent<RectTransform>();
            }
            return mDial_Month_Content;
        }
    }

    List<GameObject> MonthList = new List<GameObject>();
    List<GameObject> DayList = new List<GameObject>();

    int YearCount = 0;

    /// <summary>
    /// Arrow objects found in Start as the Add and Dec children of each dial's root; the Year pair
    /// sits beside the day dial.
    /// </summary>
    GameObject YearAdd;
    GameObject YearDec;
    GameObject MonthAdd;
    GameObject MonthDec;


    DialRect MonthDialRect;
    DialRect DayDialRect;

    /// <summary>
    /// Month that CheckDay last handled; it starts at 0, which no dial gives, so the first Update
    /// always runs CheckDay.
    /// </summary>
    int LastMonth = 0;

    /// <summary>
    /// Cleared by SetActiveBirthDayInputForm(false) so Update stops re-showing the arrows it hid.
    /// </summary>
    bool InputFormActiveFlg = true;

    public override float ContentHeight
    {
        // A fixed 200 for the dials plus the current height of the Text rect.
        get { return 200 + TextRect.sizeDelta.y; }
    }

    void Start()
    {
        cachedTransform.FindChild("Dial_Month/Text").GetComponent<Text>().text = "月";
        cachedTransform.FindChild("Dial_Day/Text").GetComponent<Text>().text = "日";
        // Builds labels 1 to 31; index i holds day i+1, which CheckDay, SetActive and
        // SetActiveArrow rely on.
        int MaxCount = (31 - 1);
        for (int i = 0; i <= MaxCount; i++)
        {
            GameObject obj = (GameObject)Instantiate(Prefabs.DialDayText);
            obj.GetComponentInChildren<Text>().text = ((1 + i).ToString());
            RectTransform Rect = obj.GetComponent<RectTransform>();
            // With false the label keeps its local layout instead of its world position; scale and
            // rotation are then reset so it lines up inside the content.
            Rect.SetParent(Dial_Day_Content, false);
            Rect.localScale = Vector3.one;
            Rect.localRotation = Quaternion.identity;
            DayList.Add(obj);
        }

        MaxCount = (12 - 1);
        for (int i = 0; i <= MaxCount; i++)
        {
            GameObject obj = (GameObject)Instantiate(Prefabs.DialMonthText);
            obj.GetComponentInChildren<Text>().text = ((1 + i).ToString());
            RectTransform Rect = obj.GetComponent<RectTransform>();
            Rect.SetParent(Dial_Month_Content, false);
            Rect.localScale = Vector3.one;
            Rect.localRotation = Quaternion.identity;
            MonthList.Add(obj);
        }

        // Both dials play the cursor sound whenever a drag or arrow step changes their selected
        // index.
        Dial_Day_Content.GetComponentInParent<DialRect>().OnVerticalChange += OnChanged;
        Dial_Month_Content.GetComponentInParent<DialRect>().OnVerticalChange += OnChanged;

        // Content sits at Dial_X/Dial/Content, so parent.parent is the Dial_X root that holds the
        // arrows.
        YearAdd = Dial_Day_Content.parent.parent.transform.FindChild("Add").gameObject;
        YearDec = Dial_Day_Content.parent.parent.transform.FindChild("Dec").gameObject;
        MonthAdd = Dial_Month_Content.parent.parent.transform.FindChild("Add").gameObject;
        MonthDec = Dial_Month_Content.parent.parent.transform.FindChild("Dec").gameObject;
        MonthDialRect = Dial_Month_Content.GetComponentInParent<DialRect>();
        DayDialRect = Dial_Day_Content.GetComponentInParent<DialRect>();
    }

    void OnChanged()
    {
        Core.Sound.SoundManager.instance.sePlay(SEID.BUTTON_CURSOR, false);
    }

    void Update()
    {
        // VerticalId is zero-based, so +1 gives the month number.
        if (MonthDialRect.VerticalId + 1 != LastMonth)
        {
            CheckDay();
        }

        if (InputFormActiveFlg) {
			SetActiveArrow ();
		}
        

    }

    public void CheckDay()
    {
        int month = MonthDialRect.VerticalId + 1;
        LastMonth = month;
        // Maps the month to how many trailing day labels to hide: February hides 30 and 31 and
        // keeps 29, the 30-day months hide 31, and the rest hide none.
        switch (month)
        {
            case 2:
                SetActive(2);
                break;

            case 4:
            case 6:
            case 9:
            case 11:
                SetActive(1);
                break;

            default:
                SetActive(0);
                break;
        }
    }

    void SetActive(int NotActiveCount)
    {
        // Hides the last NotActiveCount labels and shows all others; for example, 2 with 31 labels
        // hides indices 30 and 29 and shows 0 to 28, so moving from February to March shows them
        // again.
        int MaxCount = DayList.Count - 1;
        for (int i = 0; i < NotActiveCount; i++)
        {
            DayList[MaxCount - i].SetActive(false);
        }

        for (int i = 0; i <= MaxCount - NotActiveCount; i++)
        {
            DayList[i].SetActive(true);
        }
    }

    void SetActiveArrow()
    {
        int month = MonthDialRect.VerticalId + 1;
        int day = 1 + DayDialRect.VerticalId;

        // Same table as CheckDay: the number of days past the month's end.
        int lastCount;
        switch (month)
        {
            case 2:
                lastCount = 2;
                break;

            case 4:
            case 6:
            case 9:
            case 11:
                lastCount = 1;
                break;

            default:
                lastCount = 0;
                break;
        }


        // Add arrows hide at the first item and Dec arrows at the last valid one.
        if (day <= 1)
        {
            YearAdd.gameObject.SetActive(false);
        }
        else
        {
            YearAdd.gameObject.SetActive(true);
        }

        if (month <= 1)
        {
            MonthAdd.gameObject.SetActive(false);
        }
        else
        {
            MonthAdd.gameObject.SetActive(true);
        }

        // The last valid day is DayList.Count - lastCount; for June that is 31 - 1 = 30, so the
        // Dec arrow hides from day 30 on.
        if (day >= DayList.Count - lastCount)
        {
            YearDec.gameObject.SetActive(false);
        }
        else
        {
            YearDec.gameObject.SetActive(true);
        }

        if (month >= MONTH_MAX)
        {
            MonthDec.gameObject.SetActive(false);
        }
        else
        {
            MonthDec.gameObject.SetActive(true);
        }
}

    public void SetText(string text)
    {
        Text.text = text;
    }

    public string GetDay()
    {
        DialRect MonthRect = Dial_Month_Content.GetComponentInParent<DialRect>();
        DialRect DayRect = Dial_Day_Content.GetComponentInParent<DialRect>();

        int Month = MonthRect.VerticalId + 1;
        // The day is clamped to the month's length in 2000, a leap year, so February allows 29;
        // for example, month 4 with the day dial on 31 gives 30.
        int Day = Math.Min(1 + DayRect.VerticalId, DateTime.DaysInMonth(2000, Month));
        // No zero padding, for example 2000/4/30.
        String Birthday = "2000/" + Month + "/" + Day;
        return Birthday;
    }

    /// <summary>
    /// 選択ダイアログが閉じられた時に呼ばれる
    /// </summary>
    public override object OnClose()
    {
        DialRect day = Dial_Day_Content.GetComponentInParent<DialRect>();
        DialRect month = Dial_Month_Content.GetComponentInParent<DialRect>();
        string Result = "Year:" + (1 + day.VerticalId) + "\n";
        Result += "Month:" + (month.VerticalId + 1) + "\n";
        return null;
        
    }

	/// <summary>
	/// Turns the arrows and both dial contents on or off together; while off, Update skips
	/// SetActiveArrow so the arrows stay hidden.
	/// </summary>
	public void SetActiveBirthDayInputForm(bool ActiveFlg){
		YearAdd.gameObject.SetActive(ActiveFlg);
        YearDec.gameObject.SetActive(ActiveFlg);
        MonthAdd.gameObject.SetActive(ActiveFlg);
        MonthDec.gameObject.SetActive(ActiveFlg);

        Dial_Month_Content.gameObject.SetActive (ActiveFlg);
		Dial_Day_Content.gameObject.SetActive (ActiveFlg);
		InputFormActiveFlg = ActiveFlg;
	}


	/// <summary>
	/// Inspector-assigned prefabs for month and day labels; each needs a RectTransform and a Text
	/// among its children.
	/// </summary>
	[System.Serializable]
    class prefab
    {
        public GameObject DialMonthText;
        public GameObject DialDayText;
    }

}
