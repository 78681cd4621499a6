/*
 * Builds the rotating banner strip for the my-page and game menus. Start picks master events by
 * BANNER_SCENE, adds fever and beginner banners where they apply, drops events outside their date
 * window, sorts newest first, keeps seven, and destroys itself if none remain. SetBannerIcon
 * clones one MypageBannerIcon per event, waits for every sprite, then starts IconUpdate, which
 * cross-fades each banner into the next on a timer. The open button switches between this fade
 * mode and a list where all icons slide into a column. m_State, m_ShowNumber and m_OpenAnimation
 * are shared by these coroutines, and tapping a banner sends its event to PushAction.
 */
using Core.Sound;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.Scene;
using Core.Extension;
using Core.Base;

/// <summary>
/// マイページ、ゲームメニュー表示用のバナー
/// </summary>
public class MyPageBannerManager : MonoBehaviour
{
    // シーン
    public enum BANNER_SCENE
    {
        MY_PAGE,            // マイページ
        EVENT_MY_PAGE,      // イベントマイページ
        GAME,               // ゲーム
        EVENT_GAME,         // イベントゲーム

        NUM
    }

    // ステート
    private enum STATE
    {
        /// <summary>
        /// CROSS_FADE and LIST also index m_icon_roat, whose two angles must stay in this order.
        /// </summary>
        CROSS_FADE,     // フェード中
        LIST,           // 一覧表示

        NUM
    }

    /// <summary>
    /// Chooses which event query GetBannerEvent runs; only MY_PAGE adds the beginner banner, and
    /// both my-page scenes add fever banners.
    /// </summary>
    [SerializeField, Tooltip("シーン")]
    public BANNER_SCENE _scene;
    [SerializeField, Tooltip("バナー表示オブジェクト")]
    public GameObject _banner_object;
    [SerializeField, Tooltip("バナー表示アイテム")]
    public MypageBannerIcon _item;
    [SerializeField, Tooltip("開閉ボタン")]
    public Image _button_img;
    /// <summary>
    /// Slid by MoveArrow between its starting localPosition and a point one icon height higher per
    /// extra banner.
    /// </summary>
    [SerializeField, Tooltip("移動中心値")]
    public RectTransform _move_obj_rect;
    /// <summary>
    /// Template window that PushAction opens for MYPAGE_BANNER_BUY_BEGINNER_ITEM.
    /// </summary>
    [Tooltip("ビギナー専用パック表示"), SerializeField]
    public BeginnerItemPopup BeginnerPop;


    /// <summary>
    /// When false, the open button is destroyed once loading ends, but the cross-fade rotation
    /// still runs.
    /// </summary>
    [SerializeField]
    public bool _open_banner = true;
    /// <summary>
    /// Seconds each cross-fade takes; passed to MypageBannerIcon.Fade, whose ANIM stays set for
    /// this long.
    /// </summary>
    [SerializeField]
    public float _fade_frame = 0.5f;     // フェードフレーム
    /// <summary>
    /// Show time handed to m_Timer, which IconUpdate advances by Time.deltaTime.
    /// </summary>
    [SerializeField]
    public float _show_frame = 1.0f;    // 表示時間
    /// <summary>
    /// Seconds for the open/close slide of the icons and _move_obj_rect; MoveArrow waits exactly
    /// this long before committing the new state.
    /// </summary>
    [SerializeField]
    public float _open_frame = 0.3f;    // 開閉時間

    // 閉じる時のアイコン回転角度
    private readonly Vector3[] m_icon_roat = new Vector3[(int)STATE.NUM] 
    {
        new Vector3(0.0f, 0.0f, 90.0f), 
        new Vector3(0.0f, 0.0f, 270.0f),
    };


    /// <summary>
    /// Events to show, filled by GetBannerEvent and trimmed by BannerDispControl; index i here
    /// becomes m_IconList[i].
    /// </summary>
    List<CIMstEvent> allEvents = new List<CIMstEvent>();


    //---------------------------------------------------------------------------------------------

    private Vector3 m_DefaultPos;     // 初期座標
    /// <summary>
    /// Height of the first icon's image, used as the spacing step of the list layout in MoveArrow.
    /// </summary>
    private float m_IconHeight;       // アイコンの大きさ

    private Timer m_Timer;            // 切り替えタイマー

    private STATE m_State;            // 現在のステート
    /// <summary>
    /// Set to allEvents.Count in Start; the wraparound in IconUpdate and the loop in Reset rely on
    /// it matching m_IconList.Count.
    /// </summary>
    private int m_MaxBannerNum;       // バナー数
    /// <summary>
    /// Index into m_IconList of the banner visible in fade mode; starts at 0 and wraps to 0 after
    /// the last.
    /// </summary>
    private int m_ShowNumber;         // 表示番号
    /// <summary>
    /// Set by TapOpenButton and cleared at the end of MoveArrow, so a second tap during the slide
    /// is ignored.
    /// </summary>
    private bool m_OpenAnimation;     // 開閉アニメーション中
    /// <summary>
    /// Becomes true only after every icon has loaded its sprite; IconUpdate skips rotation until
    /// then.
    /// </summary>
    private bool m_Load;              // ロード終了

    // バナー管理
    private List<MypageBannerIcon> m_IconList;

    /// <summary>
    /// 読み込み終了しているか
    /// </summary>
    public bool LOAD { get { return m_Load; } }

    //---------------------------------------------------------------------------------------------

    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
        m_OpenAnimation = false;
        m_Timer = new Timer(_show_frame);
        // Banners start in fade mode, showing index 0.
        m_State = STATE.CROSS_FADE;
        m_Load = false;
        // Events are collected and date-filtered here, before BannerDispControl sorts and trims
        // them.
        GetBannerEvent();

        BannerDispControl();
        Debug.Log("result : " + allEvents.Count);

        // With nothing to show, the whole banner object is removed and no icon coroutine starts.
        if (allEvents.Count <= 0)
        {
            Destroy(gameObject);
            return;
        }

        // Remembered so MoveArrow can slide back to this point when closing.
        m_DefaultPos = _move_obj_rect.localPosition;

        m_MaxBannerNum = allEvents.Count;

        // バナー
        StartCoroutine(SetBannerIcon());
    }


    /// <summary>
    /// イベントバナー取得
    /// </summary>
    void GetBannerEvent()
    {
        // Each Check method replaces allEvents outright, so it must run before SetFeverBanner or
        // SetBeginnerBanner append to it.
        switch(_scene)
        {
            case BANNER_SCENE.MY_PAGE:
                {
                    CheckMyPageEventList();
                    SetFeverBanner();
                    SetBeginnerBanner();
                }
                break;

            case BANNER_SCENE.GAME:
                {
                    CheckGameEventList();
                }
                break;

            case BANNER_SCENE.EVENT_MY_PAGE:
                {
                    CheckEventMyPageEventList();
                    SetFeverBanner();
                }
                break;

            case BANNER_SCENE.EVENT_GAME:
                {
                    CheckEventGameEventList();
                }
                break;
        }


        // 開催中かの判定
        System.DateTime nowTime = DataCommon.GetNowDateTime();

        // Keeps an event only when date_from <= now < date_to; a fever entry dated from one minute
        // ago to one day ahead survives. Only entries already in allEvents are checked, including
        // whatever the fever and beginner callbacks have added by now. DateTime.Parse throws if
        // either string is not a valid date.
        allEvents.RemoveAll(a => 
        {
            System.DateTime dateFrom = System.DateTime.Parse(a.date_from);
            System.DateTime dateTo = System.DateTime.Parse(a.date_to);

            if (dateFrom.Ticks <= nowTime.Ticks && nowTime.Ticks < dateTo.Ticks)
            {
                return false;
            }

            return true;
        });

    }
    /// <summary>
    /// マイページイベントリスト更新
    /// </summary>
    void CheckMyPageEventList()
    {
        // Fetches every master event with no filter and keeps only the listed type values.
        List<CIMstEvent> roomTypeEvents = DataControllerBase.GetMasterEvent(this, null);
        allEvents = roomTypeEvents.FindAll(a => a.type == 4 ||
                                                a.type == 5 ||
                                                a.type == 6 ||
                                                a.type == 7 ||
                                                a.type == 8 ||
                                                a.type == 9 ||
                                                a.type == 10 ||
                                                a.type == 11 ||
                                                a.type == 12 ||
                                                a.type == 13 ||
                                                a.type == 14 ||
                                                a.type == 15 ||
                                                a.type == 16 ||
                                                a.type == 17 ||
                                                a.type == 18 ||
                                                a.type == 19 ||
                                                a.type == 20 ||
                                                a.type == 24 ||
                                                a.type == 25 ||
                                                a.type == 28 ||
                                                a.type == 27 ||
                                                a.type == 34);
    }

    /// <summary>
    /// ゲームイベントリスト更新
    /// </summary>
    void CheckGameEventList()
    {
        int selectType = 3; // ゲーム選択
        // Queries only type 3 and drops entries that CheckDate rejects; GetBannerEvent then
        // applies its own window check as well.
        allEvents = DataControllerBase.GetMasterEvent(this, "type = " + selectType);
        allEvents.RemoveAll(a => !Drasavio.Mathematics.CheckDate(a.date_from, a.date_to));
    }

    /// <summary>
    /// イベントマイページイベントリスト更新
    /// </summary>
    void CheckEventMyPageEventList()
    {
        List<CIMstEvent> roomTypeEvents = DataControllerBase.GetMasterEvent(this, null);
        // Same selection as CheckMyPageEventList, except that types 27 and 28 are not included.
        allEvents = roomTypeEvents.FindAll(a => a.type == 4 ||
                                                a.type == 5 ||
                                                a.type == 6 ||
                                                a.type == 7 ||
                                                a.type == 8 ||
                                                a.type == 9 ||
                                                a.type == 10 ||
                                                a.type == 11 ||
                                                a.type == 12 ||
                                                a.type == 13 ||
                                                a.type == 14 ||
                                                a.type == 15 ||
                                                a.type == 16 ||
                                                a.type == 17 ||
                                                a.type == 18 ||
                                                a.type == 19 ||
                                                a.type == 20 ||
                                                a.type == 24 ||
                                                a.type == 25 ||
                                                a.type == 34);
    }
    /// <summary>
    /// イベントゲームイベントリスト更新
    /// </summary>
    void CheckEventGameEventList()
    {
        int selectType = 3; // ゲーム選択
        // Same query and date check as CheckGameEventList.
        allEvents = DataControllerBase.GetMasterEvent(this, "type = " + selectType);
        allEvents.RemoveAll(a => !Drasavio.Mathematics.CheckDate(a.date_from, a.date_to));
    }



    /// <summary>
    /// バナーの生成と設定
    /// </summary>
    private System.Collections.IEnumerator SetBannerIcon()
    {
        m_IconList = new List<MypageBannerIcon>();
        for (int i = 0; i < allEvents.Count; i++)
        {
            // Each clone comes from the _item template, which is destroyed once all clones have
            // loaded.
            MypageBannerIcon icon = Instantiate(_item) as MypageBannerIcon;
            
            // Banner numbers run in reverse: with 3 events, icon 0 gets 2, icon 1 gets 1 and icon
            // 2 gets 0. In list mode icon 0 therefore slides highest and the last icon stays in
            // place.
            icon.SetIconImage(allEvents.Count - i - 1, allEvents[i]);
            icon.transform.SetParent(_banner_object.transform);
            icon.transform.localScale = Vector3.one;
            icon.transform.localPosition = Vector3.zero;
            // Moving each new clone to the front of the sibling order leaves icon 0 last, so it is
            // drawn above the others.
            icon.transform.SetSiblingIndex(0);
            icon.name = "BannaerObject" + i;
            m_IconList.Add(icon);
        }
        
        // 共通設定
        Reset();
        // Every click plays the OK sound and hands that icon's own event to PushAction.
        m_IconList.ForEach(List =>
        {
            List.GetComponent<Button>().onClick.AddListener(() => {
                SoundManager.instance.sePlay(SEID.BUTTON_OK);
                PushAction(List.GetEventData());
            });
        });
        // Read from the first icon only; the list layout assumes all banners share this height.
        m_IconHeight = m_IconList[0]._icon.rectTransform.sizeDelta.y;
        int LoadNumber = 0;
        // Polls once per frame and moves past an icon only when its LOAD is true, so the loop ends
        // after every sprite callback has fired.
        while(m_IconList.Count > LoadNumber)
        {
            yield return null;
            if (!m_IconList[LoadNumber].LOAD) { continue; }

            LoadNumber++;
        }

        // The template is no longer needed once the clones exist.
        Destroy(_item.gameObject);

        // 読み込み完了
        m_Load = true;

        // イベント完了
        if (m_MaxBannerNum <= 1) // 1個以下なら実行しない
        {
            // A single banner has nothing to rotate or list, so the button is removed and
            // IconUpdate is never started.
            Destroy(_button_img.gameObject);
            yield break;
        }

        // 開閉不可
        if (!_open_banner)
        {
            Destroy(_button_img.gameObject);            // ボタン消す
        }
        
        // 更新
        StartCoroutine(IconUpdate());
    }
    /// <summary>
    /// アイコン更新
    /// </summary>
    private System.Collections.IEnumerator IconUpdate()
    {
        // Runs for the object's lifetime, one pass per frame.
        while (true)
        {
            yield return null;

            // フレーム更新
            m_Timer.Update(Time.deltaTime);

            // Nothing happens until the show time elapses. The timer is reset even when the checks
            // below skip the fade, so leaving list mode starts a full wait.
            if (!m_Timer.IsEnd()) { continue; }
            m_Timer.Reset();

            // リストモードなら実行しない
            if (!m_Load) { continue; }
            if (m_State != STATE.CROSS_FADE) { continue; }

            // クロスフェードの準備
            int next = m_ShowNumber + 1;
            // With 3 banners showing index 2, next wraps to 0.
            if (next >= m_MaxBannerNum)
            {
                next = 0;
            }

            // The current banner fades out while the next fades in over _fade_frame seconds.
            m_IconList[m_ShowNumber].Fade(false, _fade_frame);
            m_IconList[next].Fade(true, _fade_frame);
            // The timer is not advanced while waiting here, so show time is counted only after the
            // fade finishes.
            while (m_IconList[m_ShowNumber].ANIM)
            {
                yield return null;
            }

            // Sending the faded-out banner to the back keeps the newly shown one above it for the
            // next fade.
            m_IconList[m_ShowNumber].transform.SetSiblingIndex(0);
            
            // 表示番号の更新
            m_ShowNumber++;
            if (m_ShowNumber >= m_MaxBannerNum)
            {
                m_ShowNumber = 0;
            }
        }
    }

    void SetFeverBanner()
    {
        // The window, from one minute ago to one day ahead, is fixed before the callbacks run, so
        // the injected entries pass the date filter in GetBannerEvent.
        DateTime date_from = DataCommon.GetNowDateTime();
        DateTime date_to = DataCommon.GetNowDateTime();
        Debug.Log("**************************************************************************");
        Debug.Log("bef : " + date_from.ToString("yyyy-MM-dd hh:mm:ss") + " : " + date_to.ToString("yyyy-MM-dd hh:mm:ss"));
        date_from = date_from.AddMinutes(-1);
        date_to = date_to.AddDays(1);
        Debug.Log("aff : " + date_from.ToString("yyyy-MM-dd hh:mm:ss") + " : " + date_to.ToString("yyyy-MM-dd hh:mm:ss"));
        Debug.Log("**************************************************************************");
        // The first check passes 0; a positive remaining span adds the type 31 master event.
        MonoSingleton<BonusManager>.instance.CheckGameFever((BonusManager.FEVER_STRUCT data) =>
        {
            // すでにフィーバー終了していたら終了
            if (data.span.TotalSeconds > 0)
            {
                List<CIMstEvent> rankingBonus = DataControllerBase.GetMasterEvent(this, "type = " + 31);
                // マスター取得できなかったら終了
                if (rankingBonus != null && rankingBonus.Count > 0)
                {
                    // Overwrites the master entry's dates with the window, in the yyyy-MM-dd
                    // HH:mm:ss form that the date filter parses and the sort compares.
                    rankingBonus[0].date_from = date_from.ToString("yyyy-MM-dd HH:mm:ss");
                    rankingBonus[0].date_to = date_to.ToString("yyyy-MM-dd HH:mm:ss");
                    allEvents.Add(rankingBonus[0]);
                }
            }
            // A second check runs only when NowEntryEvent is non-zero, passes that value, and adds
            // the type 32 master event on the same terms.
            if (MonoSingleton<EventManager>.instance.NowEntryEvent != 0)
            {
                MonoSingleton<BonusManager>.instance.CheckGameFever((BonusManager.FEVER_STRUCT eventdata) =>
                {
                    // すでにフィーバー終了していたら終了
                    if (eventdata.span.TotalSeconds > 0)
                    {
                        List<CIMstEvent> rankingBonus = DataControllerBase.GetMasterEvent(this, "type = " + 32);
                        // マスター取得できなかったら終了
                        if (rankingBonus != null && rankingBonus.Count > 0)
                        {
                            rankingBonus[0].date_from = date_from.ToString("yyyy-MM-dd HH:mm:ss");
                            rankingBonus[0].date_to = date_to.ToString("yyyy-MM-dd HH:mm:ss");
                            allEvents.Add(rankingBonus[0]);
                        }
                    }
                }, MonoSingleton<EventManager>.instance.NowEntryEvent);
            }
        }, 0);
    }

    void SetBeginnerBanner()
    {
        CUser data = new CUser();
        // The banner is added inside the profile callback, so it reaches allEvents only when that
        // callback runs.
        data.getUserProfile(this, result => {
            string createTime = result.create_time;
            DateTime nowTime = DataCommon.GetNowDateTime();
            DateTime endTime = DataCommon.GetNowDateTime();
            endTime = endTime.AddDays(1);
            DateTime registTime = Convert.ToDateTime(createTime);
            Debug.Log(registTime + " : " + nowTime + " : " + registTime.AddDays(7).CompareTo(nowTime));
            // Keeps the banner while registration plus seven days is not earlier than now.
            // Registering three days ago gives a positive comparison and adds it; eight days ago
            // gives a negative one and skips it.
            if (registTime.AddDays(7).CompareTo(nowTime) >= 0)
            {
                // Only the first type 35 master entry is used, with its dates rewritten to run
                // from now to one day ahead.
                List<CIMstEvent> beginnerBanner = DataControllerBase.GetMasterEvent(this, "type = " + 35);
                if (beginnerBanner.Count > 0)
                {
                    nowTime.AddMinutes(-1);
                    beginnerBanner[0].date_from = nowTime.ToString("yyyy-MM-dd HH:mm:ss");
                    beginnerBanner[0].date_to = endTime.ToString("yyyy-MM-dd HH:mm:ss");
                    allEvents.Add(beginnerBanner[0]);
                    Debug.Log(beginnerBanner[0].date_from + " : " + beginnerBanner[0].date_to + " : " + allEvents.Count);
                }
            }
        });
    }

    void RemoveFeverBanner(int m_ShowNumber)
    {
    }

    void BannerDispControl()
    {
        // Orders by date_from descending, then by id descending on ties. date_from is compared as
        // text, so the order is chronological only when every value uses the same fixed-width
        // layout, such as yyyy-MM-dd HH:mm:ss.
        allEvents.Sort((data1, data2) =>
        {
            return data2.date_from.CompareTo(data1.date_from) != 0 ? data2.date_from.CompareTo(data1.date_from) : data2.id.CompareTo(data1.id);
        });
        // Caps the list at seven: Count <= 6 copies indices 0 to 6, so 10 sorted events become
        // their first 7.
        if (allEvents.Count > 7)
        {
            List<CIMstEvent> dataList = new List<CIMstEvent>();
            int Count = 0;
            allEvents.ForEach(obj =>
            {
                if (Count <= 6)
                {
                    dataList.Add(obj);
                }
                Count++;
            });
            Debug.Log("bef : " + allEvents.Count + " : " + dataList.Count);
            allEvents.Clear();
            Debug.Log("bef : " + allEvents.Count + " : " + dataList.Count);
            allEvents.AddRange(dataList);
            Debug.Log("aff : " + allEvents.Count + " : " + dataList.Count);
        }
    }


    /// <summary>
    /// アクションボタン
    /// </summary>
    /// <param name="eventData"></param>
    private void PushAction(CIMstEvent eventData)
    {
        // GetEventData returns null when an icon has no event, and such taps are ignored.
        if (eventData == null) { return; }
        
        var eventTypeElement = eventData.type.IndexToEnum<event_type>();
        // Any type that maps to MYPAGE_BANNER_JUMP_NONE does nothing on tap.
        if (eventTypeElement == event_type.MYPAGE_BANNER_JUMP_NONE) { return; }
        switch (eventTypeElement)
        {
            // ******************************** DLC OFF対策 ********************************
            case event_type.MYPAGE_BANNER_SHOP_TOP:
                {
                    AppManager.instance.menu_btn_shop();
                }
                break;

            case event_type.MYPAGE_BANNER_SHOP_STORY_TICKET:
                {
                    AppManager.instance.menu_btn_shop_story_ticket();
                }
                break;

            case event_type.MYPAGE_BANNER_SHOP_JEVEL:
                {
                    AppManager.instance.menu_btn_shop_jevel();
                }
                break;
            case event_type.MYPAGE_BANNER_SHOP_INTERIOR:
                {
                    AppManager.instance.menu_btn_shop_interior();
                }
                break;
            case event_type.MYPAGE_BANNER_SHOP_AVATAR:
                {
                    AppManager.instance.menu_btn_shop_avatar();
                }
                break;
            case event_type.MYPAGE_BANNER_SHOP_ITEM:
                {
                    AppManager.instance.menu_btn_shop_item();
                }
                break;
            case event_type.MYPAGE_BANNER_GACHA_TOP:
                {
                    AppManager.instance.menu_btn_gacha_top();
                }
                break;
            case event_type.MYPAGE_BANNER_GACHA:
                {
                    // option holds the gacha id, stored globally before the gacha screen opens;
                    // Convert.ToInt32 throws if it is not numeric.
                    Gacha.GachaGlobalValue.GACHA_ID = Convert.ToInt32(eventData.option);
                    AppManager.instance.menu_btn_gacha();
                }
                break;
            case event_type.MYPAGE_BANNER_GAME_TOP:
                {
                    AppManager.instance.menu_btn_game();
                }
                break;
            case event_type.MYPAGE_BANNER_TALK_TOP:
                {
                    AppManager.instance.menu_btn_talk();
                }
                break;
            case event_type.MYPAGE_BANNER_ROOM_TOP:
                {
                    AppManager.instance.menu_btn_room();
                }
                break;
            case event_type.MYPAGE_BANNER_CLOSET_TOP:
                {
                    AppManager.instance.menu_btn_closet();
                }
                break;
            case event_type.MYPAGE_BANNER_URL:
                {
                    // For this type, option is the address to open.
                    Application.OpenURL(eventData.option);
                }
                break;
            case event_type.MYPAGE_BANNER_NEWS:
                {
                    UIPartsList.eUIParts parts = UIPartsList.eUIParts.UINews;
                    UIPartsManager.instance.LoadUIParts(parts, UIPartsManager.GrobalType.Normal);
                }
                break;
            // option is passed as the scene to change to.
            case event_type.MYPAGE_BANNER_SCENE:
                {
                    // Scene遷移
                    SceneManager.instance.ChangeScene(eventData.option, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
                }
                break;
            case event_type.MYPAGE_BANNER_STORE:
                { 
                    Utiles.OpenPlatformStore();
                    return ;
                }

            // ********************************* DLC　ON対応 ******************************
            // ************** eventtype **************
            case event_type.MYPAGE_BANNER_EVENT:
                {
                    // option must be a numeric event id, or int.Parse throws; this case passes no
                    // banner type, so CheckEventType uses 0.
                    CheckEventType(int.Parse(eventData.option));
                }
                break;
            case event_type.MYPAGE_BANNER_EVENT_SHOP:
                {
                    // The three event sub-banners pass their own enum value as BannerType.
                    CheckEventType(int.Parse(eventData.option), (int)eventTypeElement);
                }
                break;
            case event_type.MYPAGE_BANNER_EVENT_BUY_EPISODE:
                {
                    CheckEventType(int.Parse(eventData.option), (int)eventTypeElement);
                }
                break;
            case event_type.MYPAGE_BANNER_EVENT_LETTER:
                {
                    CheckEventType(int.Parse(eventData.option), (int)eventTypeElement);
                }
                break;
            case event_type.MYPAGE_BANNER_GAME_FEVER:
                {
                    AppManager.instance.menu_btn_game();
                }
                break;
            case event_type.MYPAGE_BANNER_EVENT_GAME_FEVER:
                {
                    // Calls the event access with id 0 and this banner's type, without first
                    // querying the event kind.
                    EventManager.instance.AcessToEvent(0, (int)eventTypeElement);
                }
                break;
            case event_type.MYPAGE_BANNER_FULL_VOICE_STORY:
                {
                    SceneManager.instance.ChangeScene(SceneList.eScene._ShopFullVoiceStory, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
                }
                break;
            case event_type.MYPAGE_BANNER_BUY_BEGINNER_ITEM:
                {
                    AppManager.instance.OpenTemplateWindow(BeginnerPop);
                    break;
                }

        }
    }

    void CheckEventType(int Eventid, int BannerType = 0)
    {
        CEvent data = new CEvent();
        // Looks up the event's kind through a callback; a null result ends silently.
        data.GetEventType(this, Eventid, result =>
        {
            if (result == null)
            {
                return;
            }
            // Episode events go to EventManager and letter events to EventManagerTypeB; any other
            // kind does nothing.
            switch ((event_type)result.type)
            {
                case event_type.EVENT_EPISODE:
                    {
                        EventManager.instance.AcessToEvent(Eventid, BannerType);
                        break;
                    }

                case event_type.EVENT_LETTER:
                    {
                        EventManagerTypeB.instance.AccessToEvent(Eventid, BannerType);
                        break;
                    }

                default:
                    {
                        break;
                    }
            }
        });
    }

    /// <summary>
    /// マイページバナー開閉処理
    /// </summary>
    public void TapOpenButton()
    {
        if (m_OpenAnimation)
        {
            Debug.Log("開閉中です");
            return;
        }
        // Stays set until MoveArrow finishes, so overlapping taps cannot start a second toggle.
        m_OpenAnimation = true;

        StartCoroutine(StartOpenClose());
    }

    /// <summary>
    /// マイページバナー開閉　コルーチン
    /// </summary>
    /// <returns></returns>
    private IEnumerator StartOpenClose()
    {
        // アニメーション中なら待機
        while (m_IconList[m_ShowNumber].ANIM)
        {
            yield return null;
        }

        // From fade mode the toggle opens into LIST; from LIST it closes back to CROSS_FADE.
        bool open = false;  // 開けるか
        STATE state;

        // 開く処理
        if (m_State == STATE.CROSS_FADE)
        {
            open = true;
            state = STATE.LIST;
        }
        else
        {
            state = STATE.CROSS_FADE;
        }

        // アクション実行
        foreach (MypageBannerIcon list in m_IconList)
        {
            // The fade is stopped first because OpenClose is ignored while an icon's ANIM is set;
            // stopping it also makes every icon fully opaque for the list.
            list.StopCrossFade();
            list.OpenClose(open, _open_frame);
        }

        // The button angle follows the target state: 270 degrees for LIST, 90 for CROSS_FADE.
        _button_img.rectTransform.eulerAngles = m_icon_roat[(int)state];
        // m_State is not changed here; MoveArrow commits it after the slide.
        StartCoroutine(MoveArrow(open, state));
    }

    /// <summary>
    /// 矢印移動
    /// </summary>
    /// <returns></returns>
    private IEnumerator MoveArrow(bool open, STATE state)
    {
        Vector2 to;
        if (open)
        {
            // Raises the pivot by one icon height per banner above the bottom one, matching the
            // top icon's offset; with height 100 and 4 banners, it moves up 300.
            to = new Vector2(m_DefaultPos.x, m_DefaultPos.y + m_IconHeight * (m_MaxBannerNum - 1));
        }
        else
        {
            to = new Vector2(m_DefaultPos.x, m_DefaultPos.y);
        }
        iTweenCommon.MoveTo(_move_obj_rect, to, _open_frame, iTween.EaseType.easeInOutQuad);

        // Waits the tween's duration instead of tracking when the tween ends.
        yield return new WaitForSeconds(_open_frame);

        if (!open)
        {
            // On close, hides every banner except m_ShowNumber and restarts the timer, so the fade
            // resumes from the same banner.
            Reset();
        }

        // Only now does IconUpdate see the new mode and the button accept taps again.
        m_State = state;
        m_OpenAnimation = false;
    }

    /// <summary>
    /// 設定初期化
    /// </summary>
    private void Reset()
    {
        // 表示初期化
        m_IconList[m_ShowNumber]._icon.color = Color.white;
        // The other banners stay active but fully transparent, ready to fade in.
        for (int i = 0; i < m_MaxBannerNum; i++)
        {
            if (m_ShowNumber == i) { continue; }

            m_IconList[i]._icon.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        }
        // Restarting the timer gives the shown banner its full show time.
        m_Timer.Reset();
    }
}//MyPageBannerManager
