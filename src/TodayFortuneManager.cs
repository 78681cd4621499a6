/*
 * Shows today's fortune screen. Start compares the date string saved under HashKey with today: on
 * a new day it waits for BtnTodayFortune, and on a repeat visit it fetches at once. Both paths
 * call SetPrevUserMissionCount before GetTodayFortune. GetTodayFortune saves the server's date,
 * fills the user's result and the ranking, swaps FortuneTop for FortuneMain, then runs
 * WaitOpenTopPopup. That coroutine ends the loading effects and shows the mission-clear popup and,
 * when the user's constellation ranked first, the present popup. PresentId is set in
 * SetUserFortune and must be filled before WaitOpenTopPopup reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TodayFortuneManager : MonoBehaviour
{
    /// <summary>
    /// Key under which CHash keeps the year/month/day of the last fortune received.
    /// </summary>
    const string HashKey = "TODAY_FORTUNE";
    List<CIFortuneInfo> TodayFortuneData;
    public GameObject FortuneTop;
    public GameObject FortuneMain;
    public DefaultPopupBase TopPopUp;
    public Image TopPresentItem;
    public Image CharacterImg;
    public Text TopPresentMessage;
    public Button BtnTodayFortune;
    public List<Sprite> NumberImgListTop;
    public List<Sprite> ConstellationImgListTop;
    public List<Sprite> NumberImgListRanking;
    public List<Sprite> ConstellationImgListRanking;
    public List<Sprite> CharacterImgList;
    [SerializeField]
    public StatusImgClass StatusImg;
    public Image UsertRanking;
    public Image UserConstellation;
    public GameObject UserStatus1;
    public GameObject UserStatus2;
    public GameObject UserStatus3;
    public GameObject UserStatus4;
    public GameObject TodayRanking;
    public Image BlackBG;
    /// <summary>
    /// Stays 0 unless the user's constellation ranks 1, and WaitOpenTopPopup treats 0 as no
    /// present.
    /// </summary>
    private int PresentId;

    [System.Serializable]
    public class StatusImgClass
    {
        public Sprite TotalOn;
        public Sprite TotalOff;
        public Sprite MoneyOn;
        public Sprite MoneyOff;
        public Sprite LoveOn;
        public Sprite LoveOff;
        public Sprite WorkOn;
        public Sprite WorkOff;
    }

    /// <summary>
    /// Start dates in ascending order, all in leap year 2000 so a February 29 birthday is a valid
    /// date. CheckUserConstellation takes the last entry not after the birthday. The first and last
    /// entries share Id 10, so early January and late December map to the same Id. Example: month 3
    /// day 25 matches the month 3 day 21 entry, Id 1, while month 1 day 10 and month 12 day 25 both
    /// give Id 10.
    /// </summary>
    List<ConstellationDateClass> ConstellationDateList = new List<ConstellationDateClass>
    { new ConstellationDateClass ( 10, new DateTime( 2000, 1, 1 ) ),
      new ConstellationDateClass ( 11, new DateTime( 2000, 1, 20 ) ),
      new ConstellationDateClass ( 12, new DateTime( 2000, 2, 19 ) ),
      new ConstellationDateClass ( 1, new DateTime( 2000, 3, 21 ) ),
      new ConstellationDateClass ( 2, new DateTime( 2000, 4, 20 ) ),
      new ConstellationDateClass ( 3, new DateTime( 2000, 5, 21 ) ),
      new ConstellationDateClass ( 4, new DateTime( 2000, 6, 22 ) ),
      new ConstellationDateClass ( 5, new DateTime( 2000, 7, 23 ) ),
      new ConstellationDateClass ( 6, new DateTime( 2000, 8, 23 ) ),
      new ConstellationDateClass ( 7, new DateTime( 2000, 9, 23 ) ),
      new ConstellationDateClass ( 8, new DateTime( 2000, 10, 24 ) ),
      new ConstellationDateClass ( 9, new DateTime( 2000, 11, 23 ) ),
      new ConstellationDateClass ( 10, new DateTime( 2000, 12, 22 ) ),
    };



    class ConstellationDateClass
    {
        public int Id;
        public DateTime Date;

        public ConstellationDateClass(int Id, DateTime Date)
        {
            this.Id = Id;
            this.Date = Date;
        }
    }

	// Use this for initialization
	void Start () 
    {
        string ResponsedDate = CHash.Get<string>(HashKey);
        DateTime today = DataCommon.GetNowDateTime();
        // No zero padding, matching the string GetTodayFortune builds from the response; month 3
        // is written "3", not "03", so the two are equal only on the same day.
        string TodayString = today.Year + "/" + today.Month + "/" + today.Day;


        // New day: the top screen is shown and the screen effect ends here so it is visible, while
        // the fetch waits for the button. Same day: the fetch starts at once and the effect ends
        // inside GetTodayFortune.
        if( ResponsedDate != TodayString )
        {
            BtnTodayFortune.onClick.AddListener(() =>
            {
                Core.Base.CachedMonoSingleton<DailyMissionManager>.instance.SetPrevUserMissionCount(MISSION_TYPE.FORTUNE_MISSION, () =>
                {
                    Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.ShowConnecting(-1f);
                    BlackBG.gameObject.SetActive(true);
                    // Alpha is set to 0 first so CrossFadeAlpha fades the black overlay in over
                    // one second.
                    BlackBG.canvasRenderer.SetAlpha(0);
                    BlackBG.CrossFadeAlpha(1, 1, false);
                    GetTodayFortune(true);
                });
            });

            Core.Base.CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
        }
        else
        {
            Core.Base.CachedMonoSingleton<DailyMissionManager>.instance.SetPrevUserMissionCount(MISSION_TYPE.FORTUNE_MISSION, () =>
            {
                GetTodayFortune(false);
            });
        }
	}

    public void GetTodayFortune(bool FirstFlg)
    {
        var networkPopup = new NetworkTemplate.NonBasePopUp();

	    var userObj = new CUser();
 	    userObj.getTodayFortuneList (this, (result) => {
		    if (result != null) {
                // Reads the first element's date, so a non-null result is expected to hold at
                // least one entry.
                string NotBlankResponse = result[0].year + "/" + result[0].month + "/" + result[0].day;
                CHash.Add(HashKey, NotBlankResponse);

                TodayFortuneData = result;
                // SetUserFortune runs before WaitChangeScreen so PresentId is ready;
                // SetConstellationRanking then sorts TodayFortuneData in place.
                SetUserFortune();
                SetConstellationRanking();
                FortuneTop.SetActive(false);
                FortuneMain.SetActive(true);
                BlackBG.CrossFadeAlpha(0, 1.5f, false);
                StartCoroutine(WaitChangeScreen(() =>
                {
                    Core.Base.CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
                    Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.HideConnecting();
                    BlackBG.gameObject.SetActive(false);
                }));
			} else {
				// On failure the loading indicator and overlay are removed but the panels are not
				// swapped.
				Debug.Assert(false, "Fortune Get Error!!!!");
                Core.Base.CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
                Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.HideConnecting();
                BlackBG.gameObject.SetActive(false);
		    }
	    }, networkPopup);
    }


    IEnumerator WaitChangeScreen(Action EndAction)
    {
        yield return StartCoroutine(WaitOpenTopPopup(EndAction));
    }

    IEnumerator WaitOpenTopPopup(Action EndAction)
    {
        // Without a present, the 1.5 second wait matches the overlay fade-out started in
        // GetTodayFortune, after which EndAction hides the overlay.
        if( PresentId == 0)
        {
            yield return new WaitForSeconds(1.5f);
            EndAction();

            Core.Base.CachedMonoSingleton<DailyMissionManager>.instance.CheckUserMissionComplete(MISSION_TYPE.FORTUNE_MISSION, (result) =>
            {
                if (result == true)
                {
                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "デイリーミッションクリア!", "報酬はメッセージボックスで、お受け取りください。", null, null, null);
                }
            });

            yield break;
        }

        CUser user = new CUser();
        // A null result skips the present and only runs EndAction.
        var datalist = user.GetRewardFromPresent(PresentId);

        user.getUserProfile(this, (result) =>
        {
            // main_character_id is 1-based, so id 1 picks CharacterImgList[0].
            CharacterImg.sprite = CharacterImgList[result.main_character_id - 1];
        });

        if (datalist != null)
        {
            string ThumbURL = Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.MakeThumbUrl(datalist[0].id, datalist[0].type, 0, false);

            string ItemName = Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.GetItemName(datalist[0].id, datalist[0].type, true);

            string Message = "{0}×{1}を\nプレゼント♪";
            TopPresentMessage.text = string.Format(Message , ItemName , datalist[0].value );

            yield return null;

            // EndAction runs only after the thumbnail loads, so the loading indicator covers the
            // load. If the mission was cleared, OpenTopPopUp is passed as the mission popup's
            // callback; otherwise it runs at once.
            Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(ThumbURL, (Sprite icon) =>
            {
                TopPresentItem.sprite = icon;
                EndAction();


                Core.Base.CachedMonoSingleton<DailyMissionManager>.instance.CheckUserMissionComplete(MISSION_TYPE.FORTUNE_MISSION , (result)=>
                {
                    if (result == true)
                    {
                        UIPopupWindow.OpenTemplate(
                            UIPopupWindow.Type.OK,
                            "デイリーミッションクリア!",
                            "報酬はメッセージボックスで、お受け取りください。",
                            null,
                            () =>
                            {
                                OpenTopPopUp();
                                return true;
                            },
                            null
                            );
                    }
                    else
                    {
                        OpenTopPopUp();
                    }
                });
            });
        }
        else
        {
            EndAction();
        }
    }

    public void SetUserFortune()
    {
        int ConstellationId = CheckUserConstellation();
        Debug.Log("ConstellationId : " + ConstellationId);
        // A missing entry returns early, leaving the screen and PresentId untouched.
        CIFortuneInfo CurrentData = TodayFortuneData.Find((data) => { return data.id == ConstellationId; });

        if (CurrentData == null)
            return;

        if (CurrentData.ranking == 1)
            PresentId = CurrentData.present_id;

        SetTopImage(CurrentData.ranking, ConstellationId);
        SetStatusImage(UserStatus1, CurrentData.total, CurrentData.rating, StatusImg.TotalOn, StatusImg.TotalOff);
        SetStatusImage(UserStatus2, CurrentData.money, CurrentData.m_rating, StatusImg.MoneyOn, StatusImg.MoneyOff);
        SetStatusImage(UserStatus3, CurrentData.love, CurrentData.l_rating, StatusImg.LoveOn, StatusImg.LoveOff);
        SetStatusImage(UserStatus4, CurrentData.work, CurrentData.w_rating, StatusImg.WorkOn, StatusImg.WorkOff);
    }

    int CheckUserConstellation()
    {
        int ReturnId = 0;
        CUser user = new CUser();
        // The birthday is split on '/' as month then day. ReturnId is read right after
        // getUserProfile returns, so a nonzero result depends on this callback having run by then;
        // 0 trips the assert below.
        user.getUserProfile(this, (result) =>
        {
            string[] UserBirthday = result.user_birthday.Split('/');
            int UserBirthdayMonth = int.Parse(UserBirthday[0]);
            int UserBirthdaDay = int.Parse(UserBirthday[1]);
            DateTime UserBirthdayDate = new DateTime(2000, UserBirthdayMonth, UserBirthdaDay);

            int UserConstellationIndex = ConstellationDateList.FindLastIndex((date) =>
            {
                return date.Date.CompareTo(UserBirthdayDate) <= 0;
            } );

            if (UserConstellationIndex == -1)
            {
                Debug.Assert(false, "星座決定エラー : " + UserBirthdayDate);
            }

            ReturnId = ConstellationDateList[UserConstellationIndex].Id;
        });

        if( ReturnId == 0)
        {
            Debug.Assert(false, "CheckUserConstellation ERROR!!!");
        }

        return ReturnId;
    }

    void SetTopImage(int Ranking, int Id)
    {
        // Ranking and Id are 1-based: ranking 1 and Id 1 select element 0.
        UsertRanking.sprite = NumberImgListTop[Ranking - 1];
        UserConstellation.sprite = ConstellationImgListTop[Id - 1];
    }

    void SetStatusImage(GameObject Status, string Message, int Value, Sprite OnImage, Sprite OffImage)
    {
        Transform StatusBase = Status.transform.FindChild("StatusBase");

        // The first Value children get OnImage and the rest OffImage; with Value 3 and 5 children,
        // children 0 to 2 are on and 3 to 4 off.
        for (int i = 0; i < Value; i++)
        {
            StatusBase.GetChild(i).GetComponent<Image>().sprite = OnImage;
        }
        for (int i = Value; i < StatusBase.childCount; i++)
        {
            StatusBase.GetChild(i).GetComponent<Image>().sprite = OffImage;
        }
        Status.transform.FindChild("Message").GetComponent<Text>().text = Message;
    }

    void SetConstellationRanking()
    {
        // Ascending ranking puts the Count-th place on the Count-th child of TodayRanking, which
        // needs one child per entry.
        TodayFortuneData.Sort((CIFortuneInfo status1, CIFortuneInfo status2) => {
            {
                return status1.ranking.CompareTo(status2.ranking);
            }
        });

        int Count = 0;
        TodayFortuneData.ForEach((obj) => {
            Transform RankingObj = TodayRanking.transform.GetChild(Count);
            RankingObj.FindChild("Number").GetComponent<Image>().sprite = NumberImgListRanking[Count];
            RankingObj.FindChild("Constellation").GetComponent<Image>().sprite = ConstellationImgListRanking[obj.id - 1];
            // Each listener captures its own entry, so tapping a row redraws the panels for that
            // constellation; listeners are added every time this runs.
            RankingObj.GetComponent<Button>().onClick.AddListener(() =>
            {
                SetFortuneInfo(obj);
            });
            Count++;
        });
    }

    public void SetFortuneInfo(CIFortuneInfo FortuneData)
    {
        // Draws the same panels as SetUserFortune but leaves PresentId alone.
        SetTopImage(FortuneData.ranking, FortuneData.id);
        SetStatusImage(UserStatus1, FortuneData.total, FortuneData.rating, StatusImg.TotalOn, StatusImg.TotalOff);
        SetStatusImage(UserStatus2, FortuneData.money, FortuneData.m_rating, StatusImg.MoneyOn, StatusImg.MoneyOff);
        SetStatusImage(UserStatus3, FortuneData.love, FortuneData.l_rating, StatusImg.LoveOn, StatusImg.LoveOff);
        SetStatusImage(UserStatus4, FortuneData.work, FortuneData.w_rating, StatusImg.WorkOn, StatusImg.WorkOff);
    }
    

    void OpenTopPopUp()
    {
        // Opens the TopPopUp assigned in the inspector through AppManager.
        Core.Base.CachedMonoSingleton<AppManager>.instance.OpenTemplateWindow(TopPopUp, null, null, null);
    }
}
