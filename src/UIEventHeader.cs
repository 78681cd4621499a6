/*
 * Drives the event header: it shows currency and the avatar icon, slides a subtitle and a back
 * button in and out, opens the event menu popup, and runs a countdown to the current bonus
 * deadline or the event end. Start wires the menu and icon buttons and calls Reload. If the user
 * has entered the event, it chains requests for event user data, reward values and character
 * progress before enabling the countdown; otherwise it shows a fixed end date. Update applies show
 * requests queued by SetSubTitleSpr and SetBackButton, hides both parts on the frame a scene
 * change begins, and refreshes the countdown whenever the timer runs out. The menu prefab is
 * loaded lazily from an asset bundle and kept until DestroyEventMenuPopupPrefab releases it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Sound;

/// <summary>
/// イベントのヘッダーの処理まとめ
/// </summary>
public class UIEventHeader : UIPartsBase
{
  public enum SUB_TITLE
  {
    SHOP,
    SHOP_SET_ITME,//セットアイテム
    GAME_TOP,
    GAME_RANKING,
    AVATAR_MISSION,//あたミ
    GAME_MISSION,//ゲミ
    NUM,
  }

  public const float SUBTITLE_MOVE_SPEED = 0.3f;
  private const int LAVE_MATER_MAX = 1000;

  // 両エンド特典、早期全キャラ特典をいれる
  private int BothEndClearedPrivilege = 0;
  /// <summary>
  /// Both privilege values are read as hours after EventStartDate, and each stays 0 until its
  /// reward request answers.
  /// </summary>
  private int EarlyAllCharacterClearedPrivilege = 0;

  /// <summary>
  /// Set by SetSubTitleSpr and consumed by Update, so the slide-in starts on a frame that Update
  /// chooses.
  /// </summary>
  private bool SetShowSubTitle = false;
  /// <summary>
  /// Set only after the character progress request returns; until then Update skips the countdown.
  /// </summary>
  private bool EventStartFlg = false;

  /// <summary>
  /// Countdown refresh timer: Update advances it by Time.deltaTime and resets it after each
  /// refresh.
  /// </summary>
  Timer updateTime = new Timer(0.2f);

  /// <summary>
  /// Each lazy property looks up its child by path once and caches the result in its backing field.
  /// If the child is missing, the first access throws.
  /// </summary>
  private RectTransform SubTitle { get { if (mSubTitle == null) { mSubTitle = (RectTransform)cachedTransform.FindChild("SubTitle").GetComponent<RectTransform>(); } return mSubTitle; } }
  private RectTransform mSubTitle;

  private Text MoneyText { get { if (mMoneyText == null) { mMoneyText = cachedTransform.FindChild("Money/Text").GetComponent<Text>(); } return mMoneyText; } }
  private Text mMoneyText;

  private Text StoneText { get { if (mStoneText == null) { mStoneText = cachedTransform.FindChild("Stone/Text").GetComponent<Text>(); } return mStoneText; } }
  private Text mStoneText;

  private Button TopMenuButton { get { if (mTopMenuButton == null) { mTopMenuButton = cachedTransform.FindChild("TopMenuImage/TopMenuButton").GetComponent<Button>(); } return mTopMenuButton; } }
  private Button mTopMenuButton;

  public EventMenu EventMenuPrefab;

  public Sprite CloseBtn;

  /// <summary>
  /// The open menu popup. Its close callback clears it, so DestroyMenuContent closes only a popup
  /// that is still open.
  /// </summary>
  private UIPopupWindow MenuContent;

  private Image AvatarFaceImage { get { if (mAvatarFaceImage == null) { mAvatarFaceImage = cachedTransform.FindChild("IconBase/Mask/Icon").GetComponent<Image>(); } return mAvatarFaceImage; } }
  private Image mAvatarFaceImage;

  private RectTransform BackButton { get { if (mBackButton == null) { mBackButton = cachedTransform.FindChild("BackButton").GetComponent<RectTransform>(); } return mBackButton; } }
  private RectTransform mBackButton;

  /// <summary>
  /// アイコンボタン
  /// </summary>
  private Button IconButton { get { if (mIconButton == null) { mIconButton = cachedTransform.FindChild("IconBase/IconFrame").GetComponent<Button>(); } return mIconButton; } }
  private Button mIconButton;

  /// <summary>
  /// 早期クリア時間制限
  /// </summary>
  private Text EarlyClearTimeLimit { get { if (mEarlyClearTimeLimit == null) { mEarlyClearTimeLimit = cachedTransform.FindChild("EarlyClearTimeLimit").GetComponent<Text>(); } return mEarlyClearTimeLimit; } }
  private Text mEarlyClearTimeLimit;

  /// <summary>
  /// Set by SetBackButton and consumed by Update, in the same way as SetShowSubTitle.
  /// </summary>
  private bool SetShowBackButton;

  /// <summary>
  /// SceneManager.IsChange as it was on the previous frame, used to detect the frame on which a
  /// scene change starts.
  /// </summary>
  private bool LastChange;
  /// <summary>
  ///　各期間の終了日時
  /// </summary>
  private System.DateTime EventStartDate;
  private System.DateTime BothEarlyClearEndDate;
  private System.DateTime AllEarlyClearEndDate;
  private System.DateTime EventEndDate;
  
  /// <summary>
  /// BothEndClearFlg is set when any character has story_status 3. AllEndCelarFlg is set when every
  /// event character has a record and none is at status 0. A set flag makes the countdown skip that
  /// bonus.
  /// </summary>
  bool BothEndClearFlg = false;
  bool AllEndCelarFlg = false;

  /// <summary>
  /// SetSubTitleSpr indexes this array by SUB_TITLE value, so its order must follow the enum.
  /// </summary>
  public Sprite[] _sub_title_spr;
  public Image _sub_title_img;

  public Help_PopupContent HelpPopupPrefab;

  /// <summary>
  /// アイコンボタンが有効かどうか
  /// </summary>
  public bool IsIconState
  {
    get
    {
      // Reports the Button component's enabled flag, which SetIconState and GlobalMenuButtonState
      // set.
      return IconButton.enabled;
    }
  }

  void Awake()
  {
  }

  void Start()
  {
    //メニューボタン
    TopMenuButton.onClick.AddListener(() =>
    {
      // メニューを開く処理
      StartCoroutine(LoadEventMenuPopup(() =>
      {
        // Runs only once LoadEventMenuPopup has a prefab, either cached or just loaded.
        MenuContent = null;
        // 要素入力部分
        MenuContent = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "Event Menu", string.Empty, EventMenuPrefab, null, null);
        UICommonButton close_button = MenuContent.addCloseButton();
        close_button.GetComponent<Image>().sprite = CloseBtn;

        EventMenu Ev_Content = MenuContent.GetComponentInChildren<EventMenu>();
        Ev_Content.SetPop(MenuContent);
        Ev_Content.Init();

        Ev_Content.BackBtn = CloseBtn;
        // Clearing the field on close lets DestroyMenuContent skip a popup that is already closed.
        MenuContent.OnCloseAction += (obj) => { MenuContent = null; };

        // Choice of entry: on the event top scene, SetActiveEventTop is called until the tutorial
        // state reaches End, then SetActiveEventMyPage. On the character select and info scenes,
        // SetActiveEventTop is always called. On the my page scene and any other scene, the choice
        // follows CheckEventCharacterSelect.
        if (CachedMonoSingleton<SceneManager>.instance.getNowScene().name == "21_EventTop")
        {
          if (CachedMonoSingleton<EventManager>.instance.NowState() < EventManager.eTutorialSate.End)
          {
            Ev_Content.SetActiveEventTop();
          }
          else
          {
            Ev_Content.SetActiveEventMyPage();
          }
        }
        else if (CachedMonoSingleton<SceneManager>.instance.getNowScene().name == "21_EventMyPage")
        {
          // 初回フラグを見る
          if (CachedMonoSingleton<EventManager>.instance.CheckEventCharacterSelect())
          {
            Ev_Content.SetActiveEventMyPage();
          }
          else
          {
            Ev_Content.SetActiveEventTop();
          }
        }
        else if ((CachedMonoSingleton<SceneManager>.instance.getNowScene().name == "21_EventCharacterSelect") ||
                 (CachedMonoSingleton<SceneManager>.instance.getNowScene().name == "21_EventCharacterInfo"))
        {
          Ev_Content.SetActiveEventTop();
        }
        else
        {
          // 初回フラグを見る
          if (CachedMonoSingleton<EventManager>.instance.CheckEventCharacterSelect())
          {
            Ev_Content.SetActiveEventMyPage();
          }
          else
          {
            Ev_Content.SetActiveEventTop();
          }
        }
        // Called in every case, after the scene-specific choice.
        Ev_Content.SetActiveMyPage();
      })
      );
    });

    // アイコンボタン
    IconButton.onClick.AddListener(() =>
    {
      MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_OK);
      // Plays the confirm sound, then fades to the closet scene using the ALLDestory change type.
      CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._closet, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
    });

    // The currency and avatar refresh runs whether or not the user has entered the event.
    Reload();
    if (CachedMonoSingleton<EventManager>.instance.CheckEventEntry())
    {
      // The requests are nested. Both reward lookups and the character lookup are issued inside
      // the event user callback because they use its main_character_id and create_time.
      CEvent Ev_mgr = new CEvent();

      Ev_mgr.GetEventUser(this, CachedMonoSingleton<EventManager>.instance.NowEntryEvent, (CIUserEvent result) =>
      {
        Ev_mgr.GetEventReward(this, CachedMonoSingleton<EventManager>.instance.NowEntryEvent, 6, result.main_character_id, (List<CIMstEventReward> RewardResult) =>
        {
          if (RewardResult != null && RewardResult.Count != 0)
          {
            // Only the first reward record's end value is used.
            BothEndClearedPrivilege = RewardResult[0].end;
          }
        });
        Ev_mgr.GetEventReward(this, CachedMonoSingleton<EventManager>.instance.NowEntryEvent, 7, 0, (List<CIMstEventReward> RewardResult) =>
        {
          if (RewardResult != null && RewardResult.Count != 0)

            EarlyAllCharacterClearedPrivilege = RewardResult[0].end;
        });

        //文字列をDate型に変更
        EventStartDate = Convert.ToDateTime(result.create_time);
        var MstEvent = CachedMonoSingleton<EventManager>.instance.GetEventData();
        EventEndDate = Convert.ToDateTime(MstEvent.date_to);
        // Adds the privilege hours to the start time. For example, a value of 48 with a start of
        // day 1 at 12:00 gives day 3 at 12:00.
        BothEarlyClearEndDate = EventStartDate.AddHours(BothEndClearedPrivilege);
        AllEarlyClearEndDate = EventStartDate.AddHours(EarlyAllCharacterClearedPrivilege);

        // Counts the master characters of the entered event, so AllEndCelarFlg needs one user
        // record for each of them.
        var CharaData = DataControllerBase.GetMasterCharacterEvent(this).FindAll(chara => chara.event_id == CachedMonoSingleton<EventManager>.instance.NowEntryEvent);
        var CharaCount = CharaData.Count;

        Ev_mgr.GetEventCharacters(this, CachedMonoSingleton<EventManager>.instance.NowEntryEvent, (List<CIUserCharacterEvent> characters) =>
        {
          if (characters.Find(chara => chara.story_status == 3) != null) BothEndClearFlg = true;
          // For example, with 4 master characters, 4 records and none at status 0, the flag is
          // set; with only 3 records it stays false.
          if (characters.Find(chara => chara.story_status == 0) == null && characters.Count == CharaCount) AllEndCelarFlg = true;

          EventStartFlg = true;
          // Called once right away so the text appears without waiting for the first timer period.
          counterUpdate();
        });
      });
    }
    else
    {
      var MstEvent = CachedMonoSingleton<EventManager>.instance.GetEventData();
      EventEndDate = Convert.ToDateTime(MstEvent.date_to);
      // Without an entry, only the event end date is shown, as month/day with zero-padded hour and
      // minute, and the countdown never starts.
      EarlyClearTimeLimit.text = string.Format("イベント期間:\n～{0}/{1} {2:D2}時{3:D2}分", EventEndDate.Month, EventEndDate.Day, EventEndDate.Hour, EventEndDate.Minute);
    }
  }

  /// <summary>
  /// EventTopで用意したポップアップの破棄
  /// </summary>
  public void DestroyMenuContent()
  {
    if (MenuContent != null)
    {
      MenuContent.Close();
    }
  }

  public void HideMenuButton()
  {
  }

  /// <summary>
  /// 戻るボタンを設定する関数
  /// </summary>
  /// <param name="text">ボタンのテキスト</param>
  /// <param name="call">ボタンが押された時に読みだす関数</param>
  public void SetBackButton(string text, UnityEngine.Events.UnityAction call)
  {
    // Old listeners are removed first, so the back button keeps exactly one handler per call.
    BackButton.FindChild("Text").GetComponent<Text>().text = text;
    BackButton.GetComponent<Button>().onClick.RemoveAllListeners();
    BackButton.GetComponent<Button>().onClick.AddListener(call);
    // The slide-in happens on a later Update, not here.
    SetShowBackButton = true;
  }

  /// <summary>
  /// 戻るボタンを表示する関数
  /// </summary>
  void ShowBackButton()
  {
    // Stops any running tween first, so an earlier show or hide does not fight this move. Show
    // targets x 10 and hide targets x -200, both at y -180.
    iTween.Stop(BackButton.gameObject);
    // iTween移動
    iTweenCommon.MoveTo(BackButton, new Vector2(10.0f, -180.0f), SUBTITLE_MOVE_SPEED, iTween.EaseType.easeInOutSine, true);
  }

  /// <summary>
  /// 戻るボタンを非表示にする関数
  /// </summary>
  public void HideBackButton()
  {
    iTween.Stop(BackButton.gameObject);
    // iTween移動
    iTweenCommon.MoveTo(BackButton, new Vector2(-200.0f, -180.0f), SUBTITLE_MOVE_SPEED, iTween.EaseType.easeInOutSine, true);
  }

  void Update()
  {
    // On the first frame of a scene change (IsChange was false last frame and is true now), both
    // parts slide out and pending show requests wait. The requests are applied on a following
    // frame.
    if (!LastChange && CachedMonoSingleton<SceneManager>.instance.IsChange)
    {
      HideSubTitle();
      HideBackButton();
    }
    else
    {

      // サブタイトルを表示する関数の実行(順番大事)
      if (SetShowSubTitle)
      {
        // The flag is cleared before acting, so each request triggers one slide-in.
        SetShowSubTitle = false;
        Show();
      }
      // 戻るボタンを表示する関数の実行(順番大事)
      if (SetShowBackButton)
      {
        SetShowBackButton = false;
        ShowBackButton();
      }
    }

    // Recorded after the check so that the next frame can detect a new change.
    LastChange = CachedMonoSingleton<SceneManager>.instance.IsChange;

    if (EventStartFlg)
    {
      updateTime.Update(Time.deltaTime);

      if (updateTime.IsEnd())
      {
        counterUpdate();
        updateTime.Reset();
      }
    }
  }

  /// <summary>
  /// グローバルメニューの反応設定
  /// </summary>
  public void GlobalMenuButtonState(bool state)
  {
    // The menu button uses interactable, while the icon button toggles its Button component's
    // enabled flag.
    TopMenuButton.interactable = state;
    IconButton.enabled = state;
  }

  /// <summary>
  /// ヘッダーを隠す処理
  /// </summary>
  public void MoveHeader()
  {
    // Toggles between y 0 and y 1500; any y other than 0 sends the header back to 0.
    if (transform.GetComponent<RectTransform>().anchoredPosition.y == 0.0f)
    {
      transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 1500.0f);
    }
    else
    {
      transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f);
    }
  }

  /// <summary>
  /// 外部から数値等を更新する処理
  /// </summary>
  public void Reload(System.Action loadEndAction = null)
  {
    {
      // The profile request fills money and the sum of paid and free stones independently of the
      // avatar load; loadEndAction waits only for the avatar icon.
      CUser charaReq = new CUser();
      charaReq.getUserProfile(this, (CIUserProfile result) =>
      {
        MoneyText.text = result.money.ToString();
        StoneText.text = (result.paid_stone + result.free_stone).ToString();
      });
    }
    // The icon stays hidden until the new sprite arrives.
    AvatarFaceImage.gameObject.SetActive(false);
    MonoSingleton<AvatarManager>.instance.LoadMyFaceAvatarIcon(AvatarManager.eBaseType.female, (Sprite spr) =>
    {
      AvatarFaceImage.sprite = spr;
      AvatarFaceImage.gameObject.SetActive(true);
      
      // リロード終了時
      if (loadEndAction != null) loadEndAction();
    });
  }

  /// <summary>
  /// アイコンボタンの有効化無効化
  /// </summary>
  public void SetIconState(bool state)
  {
    IconButton.enabled = state;
  }

  private void counterUpdate()
  {
    // Picks one deadline in priority order: the both-end bonus, then the all-character bonus, then
    // the event end. A bonus is skipped once it has expired or its clear flag is set.
    System.DateTime NowTime = DataCommon.GetNowDateTime();

    TimeSpan BothRemainingTime = BothEarlyClearEndDate - NowTime;
    TimeSpan AllMemainingTime = AllEarlyClearEndDate - NowTime;
    TimeSpan EventRemainingTime = EventEndDate - NowTime;

    if (BothRemainingTime.TotalMilliseconds >= 0 && !BothEndClearFlg)
    {
      SetTime(BothRemainingTime, "両エンドクリア特典終了まで\n");
    }
    else if (AllMemainingTime.TotalMilliseconds >= 0 && !AllEndCelarFlg)
    {
      SetTime(AllMemainingTime, "早期全キャラクリア特典終了まで\n");
    }
    else if (EventRemainingTime.TotalMilliseconds >= 0)
    {
      SetTime(EventRemainingTime, "イベント終了まで\n", true);
    }
    else
    {
      // After the event has ended, a zero span displays as 0時間0分0秒.
      SetTime(new TimeSpan(), "イベント終了まで\n", true);
    }
  }

  /// <summary>
  /// For example, 1 day 3 h 5 m 9 s displays as 1日3時間5分9秒 with DayFlg and as 27時間5分9秒 without it.
  /// </summary>
  private void SetTime(TimeSpan RemainingTime, string TimeTxt, bool DayFlg = false)
  {
    string AnotherTime = "";
    if (DayFlg)
    {
      AnotherTime = String.Format("{0}時間{1}分{2}秒", RemainingTime.Hours, RemainingTime.Minutes, RemainingTime.Seconds);
      if (RemainingTime.Days > 0) AnotherTime = String.Format("{0}日", RemainingTime.Days) + AnotherTime;
    }
    else
    {
      // Folds whole days into the hour count.
      int MorganTime = (RemainingTime.Hours + (RemainingTime.Days * 24));
      AnotherTime = String.Format("{0}時間{1}分{2}秒", MorganTime, RemainingTime.Minutes, RemainingTime.Seconds);
    }

    EarlyClearTimeLimit.text = TimeTxt + AnotherTime;
  }

  /// <summary>
  /// サブタイトルを差し替える処理
  /// </summary>
  /// <param name="id">イベント系は前方宣言してください</param>
  public void SetSubTitleSpr(SUB_TITLE id)
  {
    // Without an assigned image, nothing changes and no slide-in is queued.
    if (_sub_title_img == null) return;

    // An id outside the sprite array's bounds throws IndexOutOfRangeException.
    if (_sub_title_spr[(int)id] != null)
    {
      _sub_title_img.sprite = _sub_title_spr[(int)id];
    }
    else
    {
      // A missing sprite keeps the previous image, but the slide-in is still queued.
      Debug.LogWarning(id + "番の画像がありません");
    }

    SetShowSubTitle = true;
  }

  /// <summary>
  /// サブタイトルが見える位置まで動かす
  /// </summary>
  void Show()
  {
    iTween.Stop(SubTitle.gameObject);
    // iTween移動
    iTweenCommon.MoveTo(SubTitle, new Vector2(0.0f, -83.0f), SUBTITLE_MOVE_SPEED, iTween.EaseType.easeInOutSine, true);
  }

  /// <summary>
  /// サブタイトルが見えない位置まで動かす
  /// </summary>
  public void HideSubTitle()
  {
    iTween.Stop(SubTitle.gameObject);
    // iTween移動
    iTweenCommon.MoveTo(SubTitle, new Vector2(500.0f, -83.0f), SUBTITLE_MOVE_SPEED, iTween.EaseType.easeInOutSine, true);

  }

  System.Collections.IEnumerator LoadEventMenuPopup(Action EndAction)
  {
    // A cached prefab skips the connecting indicator and the bundle load.
    if (EventMenuPrefab != null)
    {
      EndAction();
      yield break;
    }

    CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.ShowConnecting();

    string ResouceId = CachedMonoSingleton<EventManager>.instance.GetEventData().resource_name;
    // Waits one frame after showing the indicator before starting the load.
    yield return null;
    CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab( ResouceId + "EventCommon", "EventMenuPopUp", (GameObject menu) =>
    {
      EventMenuPrefab = menu.GetComponent<EventMenu>();
      // Kept under the header as the template for later popups; HelpPopupPrefab is taken from it.
      EventMenuPrefab.transform.SetParent(gameObject.transform);
      HelpPopupPrefab = EventMenuPrefab.HelpPopupPrefab;
      CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.HideConnecting();
      EndAction();
    } );
  }

  /// <summary>
  /// ショップを終了した時にメモリ開放をする
  /// </summary>
  public void DestroyEventMenuPopupPrefab()
  {
    if(EventMenuPrefab != null)
    {
      // Destroys the cached template immediately, then forces a collection and unloads unused
      // assets. The next menu open loads the prefab again.
      DestroyImmediate( EventMenuPrefab.gameObject );
      System.GC.Collect();
      Resources.UnloadUnusedAssets();
      EventMenuPrefab = null;
    }
  }
}
