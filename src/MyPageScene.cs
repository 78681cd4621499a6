/*
 * Runs the my-page screen: it builds either the normal layout or the ending layout from the main
 * character's story status, loads the chosen background (standing character, still image or a
 * captured 3D avatar picture) behind a mask fade, and then runs popups and a greeting voice.
 * Wait_Action resolves the character and layout before the scene starts. UpdateStart_Action first
 * checks for flows that take over the screen, then loads the first background and starts the
 * popup-and-voice coroutine and the fever loop. UniRx touch streams turn pinches into zoom of the
 * character and horizontal drags into swipes that cycle the background type. The swipe result is
 * saved in the user option and reloaded through ChangeBG. The isEnd, id and isChange fields are
 * shared by every input handler. The zoom value PicSize is kept across background changes and
 * scene visits through the CHash store.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Object = UnityEngine.Object;
using Core;
using Core.Scene;
using System.IO;
using Core.Sound;
using Core.Base;
using Core.Extension;
using Core.Network;
using UniRx;
using LitJson;
using UnityEngine.UI;

public class MyPageScene : SceneBase
{
    /// <summary>
    /// Filled by casting mainchara.story_status, so 0 maps to None, 1 to Normal and 2 to happy. Any
    /// non-None value sends the scene down the ending branch.
    /// </summary>
    public enum eEndType
    {
        None,
        Normal,
        happy
    }
    /// <summary>
    /// Steps of the ending congratulations loop run by EndUpdate, in the order Move, EndWait,
    /// FadeOut, FadeWait and back to Move. EndWait and FadeWait have no case in EndUpdate, so each
    /// is left only when a WaitYieldFunction callback sets the next state.
    /// </summary>
    enum eFadeAnimationState
    {
        Move,
        EndWait,
        FadeOut,
        FadeWait,
    }
    /// <summary>
    /// Stored as an int in option.my_page_menu_type. OnSwipe steps that int up or down and wraps it
    /// using the member count, so the declaration order here is the swipe order.
    /// </summary>
    public enum eMyPageBg
    {
        StandingPicture,//立ち絵背景
        Still,          //静止絵背景
        Avatar          //3Dアバター背景
    }


    /// <summary>
    /// End-page buttons whose sprites SetMenu swaps for each character.
    /// </summary>
    [SerializeField]
    EndButtons buttons;

    [SerializeField]
    EndButtonSprites buttonSprites;

    [Serializable]
    class EndButtons
    {
        public Image ChangeCara;
        public Image TackComp;
        public Image MensStory;
        public Image SpecialMessage;
    }
    /// <summary>
    /// SetMenu indexes every array by CharaId - 1, so each array needs one sprite per character id,
    /// starting at id 1.
    /// </summary>
    [Serializable]
    class EndButtonSprites
    {
        public Sprite[] ChangeCara;
        public Sprite[] TackComp;
        public Sprite[] MensStory;
        public Sprite[] SpecialMessage;
    }

    // ストーリーコンプリート用Prefab
    public BuyStory BuyStoryPrefab;
    // 購入失敗Prefab
    public ErrorStory ErrorStoryPrefab;

    /// <summary>
    /// SetPicSizeAndPos maps PicSize (0..1) linearly onto these ranges: 0.45..2 on the normal page
    /// and 0.4..1 on the ending page. For example, PicSize 0.5 on the normal page gives (2 - 0.45)
    /// * 0.5 + 0.45 = 1.225.
    /// </summary>
    const float PIC_NORMAL_MAX_SIZE = 2f;
    const float PIC_NORMAL_MIN_SIZE = 0.45f;
    const float PIC_END_MAX_SIZE = 1f;
    const float PIC_END_MIN_SIZE = 0.4f;
    /// <summary>
    /// Uniform scale applied to both avatar models in LoadAvatar before the picture is captured.
    /// </summary>
    const float AVATAR_SCALE_PERCENT = 0.65f;
    /// <summary>
    /// Seconds that EndUpdate holds the finished ending animation before it starts the fade-out.
    /// </summary>
    const float CongratulalionsLoopWaitTime = 10f;
    const float CongratulalionsFadeSpeed = 1f;
    /// <summary>
    /// Set in SetMenu from stand data. PicOneSize_Pos is MaxPos - MinPos, so the character sits at
    /// MinPos + PicOneSize_Pos * PicSize, which is MinPos at zoom 0 and MaxPos at zoom 1.
    /// </summary>
    Vector3 MaxPos;
    Vector3 MinPos;
    Vector3 PicOneSize_Pos = Vector3.zero;
    /// <summary>
    /// Duration in seconds used both for mask fades in ChangeBG and for every iTween slide in
    /// OnSwipe and SwipeCancel.
    /// </summary>
    const float BG_FADE_SPEED = 0.3f;
    /// <summary>
    /// LoadEndPic indexes this array directly by CharaId, so element 0 is never reached by a valid
    /// character and CharaId must stay within 1..5.
    /// </summary>
    Color[] EndImageFadeColor = new Color[]
    {
        Color.white,
        ColorTranslator.FromHtml("#1f3398"),    //003 - 5
        ColorTranslator.FromHtml("#FF66BB"),    //004 - 5
        ColorTranslator.FromHtml("#FFAA00"),    //005 - 5
        ColorTranslator.FromHtml("#00AA55"),    //006 - 5
        ColorTranslator.FromHtml("#AA0022")     //007 - 5
    };


    /// <summary>
    /// These objects are looked up in SetMenu under NormalPage or EndPage only while they are still
    /// null, so the first layout found is kept. The exception is AvatarBG, which the ending branch
    /// sets to null.
    /// </summary>
    Transform BGLayer;            //転換するBG
    Transform MaskLayer;            //マスク
    GameObject NomalBG;           //立ち絵BG
    GameObject AvatarBG;          //アバターBG

    /// <summary>
    /// Set once from the server in Wait_Action. Every input handler returns early when it is not
    /// None, and Update_Action only animates when it is not None.
    /// </summary>
    eEndType isEnd;

    // 最終画面
    public StillCanvas stillCanvas;
    // アニメーションフェード
    public ImageFadeAnimation imageFadeAnimation;
    public Image imageFadeAnimation_color;
    public Image imageFadeAnimation_img;
    public Sprite mypage_img_normalend;
    public Sprite mypage_img_happyend;
    public SpriteRenderer BackGround2;

    /// <summary>
    /// Per-character positions and asset names. Read in Wait_Action, before SetMenu or ChangeBG
    /// needs them.
    /// </summary>
    UserStandResource.UserStandResourceData standData;
    /// <summary>
    /// playMyPageVoice sets this false and then waits each frame until it becomes true again. This
    /// class never sets it true, so the login bonus step depends on the public field being set from
    /// outside.
    /// </summary>
    public bool LoginBonusFlg;
    /// <summary>
    /// Cleared before the news UI opens. CloseNews sets it, which ends the wait in playMyPageVoice.
    /// </summary>
    bool mNewNewsFlg = false;
    /// <summary>
    /// Guards the first ChangeBG in UpdateStart_Action, so a repeated monthly-fee callback does not
    /// reload the background.
    /// </summary>
    bool isAwake;
    /// <summary>
    /// Lock held while a background change runs. ChangeBG sets it and only the closing mask fade
    /// clears it. Pinch, drag, swipe and a second ChangeBG are all ignored while it is set.
    /// </summary>
    bool isChange;
    /// <summary>
    /// Normalised zoom, clamped to 0..1 by OnPinch. It is written to CHash under MY_PAGE_CHARA_RATE
    /// as a string in ChangeBG and Removeing_Action, and read back in UpdateStart_Action and
    /// DelGameMainObj.
    /// </summary>
    float PicSize = 0.5f;
    /// <summary>
    /// The character object that pinch zoom resizes. DelGameMainObj clears it, so it is null while
    /// an avatar or still background is shown.
    /// </summary>
    GameObject PicObj;
    Swipe mSwpite;
    /// <summary>
    /// Popup action built when the login daily mission turns out to be completed. FadeEnd in
    /// ChangeBG runs it only if it is already set when a background fade finishes.
    /// </summary>
    Action LoginMissionClear;
    public bool IsPushButton = false;
    /// <summary>
    /// Set once a still has loaded. Removeing_Action then clears the whole asset bundle cache
    /// before the scene leaves.
    /// </summary>
    bool IsStillLoadFlag;

    /// <summary>
    /// Holds every touch subscription. SetPinchStream and SetSwipeStream create it lazily, and
    /// OnDisable disposes it and sets it to null so the next enable starts with a fresh container.
    /// </summary>
    CompositeDisposable _subscribers;
    /// <summary>
    /// Sprite made from the cached avatar picture. The previous sprite and its texture are
    /// destroyed before a new one replaces it.
    /// </summary>
    Sprite avatarBgSprite;

    /// <summary>
    /// Loop condition of CheckFever. Setting it false ends the loop after the wait that is
    /// currently running.
    /// </summary>
    public bool _check_fever = true;

    /// <summary>
    /// Stays -1 until the main-character callback in Wait_Action runs. It is used as a lookup key
    /// and as an array index after that.
    /// </summary>
    int CharaId = -1;
    public bool MonthlyFreeFlg { get; private set; }
    public bool MonthlyFreeCheckEndFlg { get; private set; }
    public override bool mAutomaticTransition
    {
        get
        {
            return false;
        }
    }
    public override string mSceneName
    {
        get { return "02_MyPage"; }
    }

    /// <summary>
    /// Blocks scene start until two server calls have finished in turn: first the main character,
    /// then the user option inside SetMenu. After that the ending image is set and the header is
    /// loaded. The touch streams are created here only if OnEnable has not already done it, which
    /// the _subscribers null check detects.
    /// </summary>
    public override IEnumerator Wait_Action()
    {
        ChangeSceneManager.instance.SetLongWaitMode();
        standData = UserStandResource.GetUserStandData();
        MonthlyFreeFlg = false;
        MonthlyFreeCheckEndFlg = false;
        bool wait = true;

        CUser m_Cuser = new CUser();
        m_Cuser.getMainCharacter(this, (CIUserCharacter mainchara) =>
        {
            CharaId = mainchara.id;
            // Casting the story status decides the layout for the whole scene visit.
            isEnd = (eEndType)mainchara.story_status;
            SetMenu(() =>
            {
                if (isEnd != eEndType.None)
                {
                    if (isEnd == eEndType.happy)
                    {
                        UICanvas.FindChild("EndPage/End").GetComponent<Image>().sprite = mypage_img_happyend;
                    }
                    else
                    {
                        UICanvas.FindChild("EndPage/End").GetComponent<Image>().sprite = mypage_img_normalend;
                    }
                }
                wait = false;
            });
        });
        // Polls once per frame until the nested SetMenu callback clears the flag.
        while (wait)
        {
            yield return 0;
        }
        CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal);
        // OnEnable normally creates _subscribers earlier, and in that case this is skipped so the
        // streams are not subscribed twice. In ending mode the streams from OnEnable still run,
        // but their handlers return early because isEnd is not None.
        if (isEnd == eEndType.None && _subscribers == null)
        {
            SetPinchStream();
            SetSwipeStream();
        }

        yield return 0;
    }

    /// <summary>
    /// Returns the largest distance between any two touches by checking every pair. For example,
    /// touches at (0,0), (3,4) and (0,10) give pair distances 5, 10 and about 6.7, so the result is
    /// 10. With fewer than two touches the loops do not run and the result is 0.
    /// </summary>
    static float GetMaxLength(Touch[] touches)
    {
        var max = 0f;
        for (int i = 0; i < touches.Length - 1; i++)
        {
            for (int j = i + 1; j < touches.Length; j++)
            {
                max = Mathf.Max(max, Vector2.Distance(touches[i].position, touches[j].position));
            }
        }

        return max;
    }

    /// <summary>
    /// Subscribes the pinch and swipe streams on every enable; OnDisable disposes them.
    /// </summary>
    private void OnEnable()
    {
        SetPinchStream();
        SetSwipeStream();
    }

    private void OnDisable()
    {
        // A disposed CompositeDisposable also disposes anything added to it later, so setting the
        // field to null forces a new container on the next enable.
        _subscribers.Dispose();
        _subscribers = null;
    }

    private void SetPinchStream()
    {
        if (_subscribers == null)
        {
            _subscribers = new CompositeDisposable();
        }

        // Publish shares one per-frame touch source among subscribers. Connect below starts it,
        // and its handle goes into _subscribers so disposal stops it.
        var connectable = Observable.EveryUpdate()
            .Select(_ => Input.touches)
            .Publish();

        // Buffer(2, 1) pairs each frame with the frame before it. Only pairs where both frames
        // have at least two touches pass, and each pair becomes the ratio of the new spread to the
        // old spread. Skip(1) drops the first such ratio. OnPinch gets the ratio minus 1, so a
        // spread growing from 200 to 210 pixels sends 0.05 and a shrinking spread sends a negative
        // value.
        var pinchSubscriber = connectable
            .Buffer(2, 1)
            .Where(touches => touches.All(touch => 2 <= touch.Length))
            .Select(touches => GetMaxLength(touches[1]) / GetMaxLength(touches[0]))
            .Skip(1)
            .Subscribe(a => OnPinch(a - 1f));

        _subscribers.Add(connectable.Connect());
        _subscribers.Add(pinchSubscriber);
    }

    private void SetSwipeStream()
    {
        if (_subscribers == null)
        {
            _subscribers = new CompositeDisposable();
        }

        // Emits the position of the single touching finger on each frame where exactly one touch
        // is down.
        var touchPositionSequence = Observable.EveryUpdate()
            .Where(_ => 1 == Input.touchCount)
            .Select(_ => Input.GetTouch(0).position);

        // Compares the touch count of each frame with the previous frame and emits the new count
        // when a touching frame is followed by either no touches or more than one. For example, 1
        // to 0 emits 0, 1 to 2 emits 2, and 2 to 3 emits 3. SwipeCancel uses that count to tell a
        // finger lift from a second finger.
        var touchCompleteSubscriber = Observable.EveryUpdate()
            .Select(_ => Input.touchCount)
            .Buffer(2, 1)
            .Where(a => a.First() > 0 && (a.Last() == 0 || a.Last() > 1))
            .Select(a => a.Last());

        // Pairs consecutive single-finger positions until a gesture ends, then RepeatUntilDestroy
        // subscribes again for the next gesture and stops when this object is destroyed. The Where
        // filter drops pairs whose earlier position has y of 121 or less in screen pixels measured
        // from the bottom. This means touches in that bottom strip never drag the background.
        var touchSubscriber = touchPositionSequence
            .Buffer(2, 1)
            .TakeUntil(touchCompleteSubscriber)
            .RepeatUntilDestroy(this) 
            .Where(colPos =>  colPos.First().y > 121)
            .Subscribe(
                colPos =>
                {
                    // Per-frame finger movement. OnDrag only uses its x part.
                    var movedVec = new Vector2(colPos.Last().x - colPos.First().x, colPos.Last().y - colPos.First().y);
                    OnDrag(movedVec);
                });

        // When a gesture ends, SwipeCancel decides whether to turn the page or slide it back.
        var touchCompleteSubscriber2 = touchCompleteSubscriber
            .Subscribe(a => SwipeCancel(a));

        _subscribers.Add(touchSubscriber);
        _subscribers.Add(touchCompleteSubscriber2);
    }

    /// <summary>
    /// Resets the event manager and returns at once if another flow takes over the screen.
    /// Otherwise it restores the saved zoom and shows the connecting indicator, which FadeEnd in
    /// ChangeBG hides. Only when the monthly-fee check answers does it load the first background
    /// with both fades instant, start the popup-and-voice coroutine and start the fever loop.
    /// </summary>
    public override void UpdateStart_Action()
    {
        EventManager.instance.Init();
        if (CheckForceSceneJump())
        {
            return;
        }
        if (CHash.isExistKey(chash_key.MY_PAGE_CHARA_RATE))
        {
            PicSize = Convert.ToSingle(CHash.Get<string>(chash_key.MY_PAGE_CHARA_RATE));
        }

        CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting(-1f);
        PurchaseManager.instance.CheckMonthlyFee(store_type.MONTHLY_FEE_TICKET, (bool result) =>
         {
             MonthlyFreeFlg = result;
             MonthlyFreeCheckEndFlg = true;

             if (!isAwake)
             {
                 isAwake = true;
                 // Both arguments false make both mask fades instant, so the first background
                 // appears as soon as its assets load.
                 ChangeBG(false, false);
             }
             PlayMypageVoice();
             if (isEnd == eEndType.None)
             {
                 SoundManager.instance.bgmPlay(BGMID.MENU);
             }
             else
             {
                 SoundManager.instance.bgmPlay(BGMID.MENU);
             }
             StartCoroutine(CheckFever());
         });
    }

    /// <summary>
    /// Returns true when another flow takes over, checked in this order: the login bonus guide, the
    /// event opening, the type-B auto event, and the still guide. The first step leaves a
    /// GuidLoginBonus marker. When the scene comes back after the guide, the Pop below consumes
    /// that marker and returns false, so the event checks are skipped for that pass.
    /// </summary>
    private bool CheckForceSceneJump()
    {
        //ログインボーナスチュートリアルへジャンプ
        if (!UseGuidManager.instance.IsGuidEnd(UseGuidManager.eGuidId.Loginbonus)
            && Utiles.getLoginBonusFlag() == 1
            && UseGuidManager.instance.StartGuid(UseGuidManager.eGuidId.Loginbonus))
        {
            // The next call to this method consumes this marker through PopChangeSceneParam.
            SceneManager.instance.AddChangeSceneParam("GuidLoginBonus", null);
            return true;
        }
        if (SceneManager.instance.PopChangeSceneParam("GuidLoginBonus"))
        {
            //ログインボーナスチュートリアルが開始されていたらイベント起動チェックしない
            return false;
        }

        //イベントが起動されているかチェック
        if (EventManager.instance.EventFlg && EventManager.instance.NowState() < EventManager.eTutorialSate.OP && IsAllowEventOPJump())
        {
            // Only reached while the event state is before OP and IsAllowEventOPJump agrees.
            EventManager.instance.StartEventEpisode(EventManager.eTutorialSate.OP);
            return true;
        }
        if (IsAllowEventOPJump() && EventManagerTypeB.instance.CheckAutoEventStart())
        {
            return true;
        }
        // The still guide only starts when the saved background type is Still. execGuid is read as
        // soon as GetUserOption returns, so only a callback that has already run by then can make
        // this method return true.
        if (!UseGuidManager.instance.IsGuidEnd(UseGuidManager.eGuidId.Still))
        {
            //ガイド立ち絵チュートリアル開始されるかチェック
            bool execGuid = false;
            var cuser = new CUser();
            cuser.GetUserOption(this, option =>
            {
                if (option.my_page_menu_type == (int)eMyPageBg.Still)
                {
                    execGuid = UseGuidManager.instance.StartGuid(UseGuidManager.eGuidId.Still);
                }
            });
            if (execGuid)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// チュートリアルクリア後、キャラのOP動画を表示できる状態か
    /// </summary>
    /// <returns></returns>
    private bool IsAllowEventOPJump()
    {
        //前方注意：タイミングが変わるとOP動画が別タイミングで再生されます。（スクリーンで１回、キャラクター選択で１回）
        if (!CHash.isExistKey(chash_key.TUTORIAL_POPUP_FLAG)
            || CHash.Get<int>(chash_key.TUTORIAL_POPUP_FLAG) != 1)
        {
            return false;
        }
        // StoryProgress is read right after getMainCharacter returns. If the callback has not run
        // by then, the value stays 0 and the method returns false. A progress below 5 also returns
        // false.
        int StoryProgress = 0;// ストーリの進捗状況を保存
        var user = new CUser();
        user.getMainCharacter(this, (result) =>
        {
            StoryProgress = result.story_progress;
        });
        if (StoryProgress < 5)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only the ending layout needs per-frame work: the congratulations loop in EndUpdate.
    /// </summary>
    public override void Update_Action()
    {
        if (isEnd != eEndType.None)
        {
            EndUpdate();
        }
    }
    /// <summary>
    /// Saves the zoom for the next visit and removes the header and play-info parts. If a still was
    /// loaded, it waits for the full asset bundle cache clear, which is wrapped through UniRx so
    /// this coroutine can yield on it.
    /// </summary>
    public override IEnumerator Removeing_Action()
    {
        CHash.Add(chash_key.MY_PAGE_CHARA_RATE, PicSize.ToString());
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader);
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.PlayInfo);

        if (IsStillLoadFlag)
        {
            yield return Observable.FromCoroutine(() => CachedMonoSingleton<LoadAssetBundle>.instance.ClearAllCacheAsCoroutine(), false)
                .ObserveOnMainThread()
                .StartAsCoroutine();
        }

        yield return 0;
    }
    /// <summary>
    /// Removes the same UI parts when another scene is stacked on top, but keeps the zoom and the
    /// cache.
    /// </summary>
    public override IEnumerator StackIn_Action()
    {
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIHeader);
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.PlayInfo);
        yield return 0;
    }
    public override float GameMainSize_W
    {
        get
        {
            return 0.01f;
        }
    }
    public override float GameMainSize_H
    {
        get
        {
            return 0.01f;
        }
    }

    /// <summary>
    /// Runs a chain of steps, each waiting for its own flag before the next begins. The steps are:
    /// restart on new resources, the tutorial-clear popup, the login bonus, a second forced-jump
    /// check, fetching new information, the news popup, the login daily mission, mission counts,
    /// present counters and finally the greeting voice. It can exit early or park forever, so later
    /// steps only run when earlier ones let them.
    /// </summary>
    IEnumerator playMyPageVoice()
    {
        if (Utiles.getNewResourcesFlag() == 1)
        {
            DataStorage.instance.Clear();
            SceneManager.instance.ChangeScene(SceneList.eScene._Init, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
            // After a restart request, the coroutine yields forever so none of the later steps run
            // before the scene is torn down.
            while (true) { yield return 0; }
        }
        else if (!TutorialManager.instance.IsOpenTutorialClearPopup())// チュートリアル中はスルー
        {
            // The popup's close callback clears this flag, which ends the wait further down.
            bool showPopup = true;
            TutorialManager.instance.OpenTutorialClearPopup(() => { showPopup = false; });

            //旧フラグを消す
            var oldInfo = new CInformation();
            // Marks the highest information id as read. For example, ids 3, 7 and 5 store 7.
            // Unless new information arrives, the news step below then finds nowRead equal to
            // lastId and skips the news popup on this pass.
            var unreadList = oldInfo.getUserInformations();
            if (unreadList.Count > 0)
            {
                int lastId = 0;
                foreach (CIMstInformation createData in unreadList)
                {
                    if (lastId < createData.id)
                    {
                        lastId = createData.id;
                    }
                }
                Utiles.setReadInfoId(lastId);
            }
            while (showPopup)
            {
                yield return 0;
            }
        }
        // Loads the login bonus UI and waits until LoginBonusFlg is set back to true.
        if (Utiles.getLoginBonusFlag() == 1)
        {
            LoginBonusFlg = false;
            CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting(-1f);
            CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UILoginBonus, UIPartsManager.GrobalType.Normal);
            while (!LoginBonusFlg)
            {
                yield return 0;
            }
        }
        // Checked again after the login bonus, because the login bonus guide can become due only
        // now. If another flow takes over, this coroutine parks forever.
        if (CheckForceSceneJump())
        {
            while (true) { yield return 0; }
        }

        // The server flag is cleared only when the fetch succeeds, but the wait ends on failure
        // too.
        if (Utiles.getNewInfoFlag() == 1)
        {
            bool loop = true;
            var cuser = new CUser();
            cuser.getUserNewInformations(this, getSuccess =>
            {
                if (getSuccess)
                {
                    Utiles.setNewInfoFlag(0);
                }
                loop = false;
            });
            while (loop)
            {
                yield return 0;
            }
        }
        CInformation info = new CInformation();
        var unreadInfoDatas = info.getUserInformations();
        if (unreadInfoDatas.Count > 0)
        {
            // The news opens whenever the stored read id differs from the highest id in the list,
            // not only when it is lower.
            int nowRead = Utiles.getReadInfoId();
            int lastId = 0;
            foreach (CIMstInformation createData in unreadInfoDatas)
            {
                if (lastId < createData.id)
                {
                    lastId = createData.id;
                }
            }
            if (nowRead != lastId)
            {
                mNewNewsFlg = false;
                CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UINews, UIPartsManager.GrobalType.Normal);
                while (!mNewNewsFlg)
                {
                    yield return 0;
                }
            }
        }
        // LOGIN_CHECK lives on the mission manager, so this chain runs once until that flag is
        // reset. The chain is: fetch the login mission, save the previous counts, report the clear
        // to the server, then check completion. Either end of the chain sets LOGIN_CHECK, which
        // releases the wait below.
        if (!DailyMissionManager.instance.LOGIN_CHECK)
        {
            StartCoroutine(DailyMissionManager.instance.GetMissionFromType(MISSION_TYPE.LOGIN_MISSION, (CIUserDailyMission LogionMission) =>
            {
                if (LogionMission != null)
                {
                    DailyMissionManager.instance.SetPrevUserMissionCount(MISSION_TYPE.LOGIN_MISSION, () =>
                    {
                        CUser cuser = new CUser();
                        cuser.setLoginMissionClear(this, (bool result) =>
                        {
                            DailyMissionManager.instance.CheckUserMissionComplete(MISSION_TYPE.LOGIN_MISSION, (bool res) =>
                            {
                                if (res == true)
                                {
                                    LoginMissionClear = () =>
                                    {
                                        // The popup is only stored here. It opens after the next
                                        // background fade in ChangeBG finishes.
                                        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "デイリーミッションクリア!", "報酬はメッセージボックスで、お受け取りください。");
                                    };
                                }
                                else
                                    LoginMissionClear = null;

                                DailyMissionManager.instance.LOGIN_CHECK = true;
                            });
                        }, null);
                    }
                    );
                }
                else
                {
                    DailyMissionManager.instance.LOGIN_CHECK = true;
                }
            }));
        }
        while (!DailyMissionManager.instance.LOGIN_CHECK)
        {
            yield return 0;
        }

        // Counts missions with clear_flag 0 and pushes the same number to all three daily mission
        // icons, whether or not their layout is active.
        StartCoroutine(DailyMissionManager.instance.GetMissionAll((List<CIUserDailyMission> result) =>
        {
            var count = result.FindAll(mission => mission.clear_flag == 0).Count;
            UICanvas.FindChild("NormalPage/Right/RightMyPageIconChain/DailyMissionIcon").GetComponent<mypage_btn_daily>().SetDailyMissionCount(count);
            UICanvas.FindChild("NormalPage/Left/LeftMyPageIconChain/DailyMissionIcon").GetComponent<mypage_btn_daily>().SetDailyMissionCount(count);
            UICanvas.FindChild("EndPage/EndMyPageIconChain/DailyMissionIcon").GetComponent<mypage_btn_daily>().SetDailyMissionCount(count);
        }));


        // Enables the present counters only in the layout that SetMenu made visible.
        if (isEnd == eEndType.None)
        {
            UICanvas.FindChild("NormalPage/Right/RightMyPageIconChain/Present").GetComponent<PresentBoxCount>().enabled = true;
            UICanvas.FindChild("NormalPage/Left/LeftMyPageIconChain/Present").GetComponent<PresentBoxCount>().enabled = true;
        }
        else
        {
            UICanvas.FindChild("EndPage/EndMyPageIconChain/Present").GetComponent<PresentBoxCount>().enabled = true;
        }
        // Skips the greeting while an earlier voice is still loading (isVoicePlay) or while a
        // jingle is playing.
        if (isVoicePlay || SoundManager.instance.jingleIsPlay())
        {
            yield break;
        }

        // mainchara is filled in the callback and used in string.Format further down, so that
        // callback must have run before a voice is played.
        CIUserCharacter mainchara = null;
        CUser m_Cuser = new CUser();
        m_Cuser.getMainCharacter(this, (match_mainchara) =>
        {
            mainchara = match_mainchara;
        });

        // Each voice id is a format string whose {0} becomes the main character's id. For example,
        // character 2 with "7{0}5140" gives "725140". Random.Range with int arguments excludes the
        // upper bound, so every entry in the list can be picked. voicePlayTimeHashtablename picks
        // the cooldown slot used below.
        string PlayId = string.Empty;
        if (isEnd != eEndType.None)
        {
            if (isEnd == eEndType.happy)
            {
                var Ids = new string[] { "7{0}5140", "7{0}5141", "7{0}5142" };
                PlayId = Ids[UnityEngine.Random.Range(0, Ids.Length)];
            }
            else
            {
                var Ids = new string[] { "7{0}5143", "7{0}5144" };
                PlayId = Ids[UnityEngine.Random.Range(0, Ids.Length)];
            }
            MyPageVoiceManager.voicePlayTimeHashtablename = "end";
        }
        else
        {
            // A login greeting is chosen only when the previous scene was _Init. The stored
            // LASTLOGIN date in yyyyMMdd form decides between a greeting for today, for yesterday
            // or for a longer gap.
            string prevSceneName = CHash.Get<string>(chash_key.PREV_SCENE);
            SceneList.eScene prevScene = EnumExtension.StringToEnum<SceneList.eScene>(prevSceneName);
            if (prevScene == SceneList.eScene._Init)
            {
                var logintDateKEY = chash_key.LASTLOGIN;
                DateTime dtNow = DataCommon.GetNowDateTime();
                DateTime dtYesterday = DataCommon.GetNowDateTime().AddDays(-1);
                string stNow = dtNow.ToString("yyyyMMdd");
                string stYest = dtYesterday.ToString("yyyyMMdd");

                string lastLogin = CHash.Get<string>(logintDateKEY);
                if (lastLogin == stNow)
                {
                    //今日ログインしているユーザー
                    int time = Convert.ToInt16(dtNow.ToString("HH")); //Hour
                    // The hour picks the greeting: 5 to 9, 10 to 13, or 16 to 23 and 0 to 1. Hours
                    // 2 to 4 and 14 to 15 leave PlayId empty, so the ticket and present checks
                    // below can still choose a voice. For example, 15:00 gives an empty id.
                    if (time >= 5 && time < 10)
                    {
                        //おはよう
                        PlayId = "7{0}5120";
                    }
                    else if (time >= 10 && time < 14)
                    {
                        //こんにちは
                        PlayId = "7{0}5121";
                    }
                    else if ((time >= 16 && time <= 23) || (time >= 0 && time < 2))
                    {
                        //こんばんは
                        PlayId = "7{0}5122";
                    }
                    else
                    {
                        PlayId = string.Empty;
                    }
                }
                else if (lastLogin == stYest)
                {
                    //昨日ログーーン
                    PlayId = "7{0}5124";
                }
                else
                {
                    //久しぶりか
                    PlayId = "7{0}5123";
                }
                // The login greeting gets its own cooldown slot. Today's date is stored so a later
                // launch on the same day takes the same-day branch.
                MyPageVoiceManager.voicePlayTimeHashtablename = "login";
                CHash.Add(logintDateKEY, stNow);
            }
            // Coming back from my page itself plays nothing new. Otherwise, when no greeting was
            // chosen, the ticket check runs first and the present check second, so pending
            // presents override the ticket voice.
            if (prevScene != SceneList.eScene._MyPage)
            {
                if (string.IsNullOrEmpty(PlayId))
                {
                    bool loop = true;
                    EpisodeManager.instance.CheckMyPageVoice(result =>
                    {
                        if (result == false)
                        {
                            PlayId = "7{0}5125";
                            MyPageVoiceManager.voicePlayTimeHashtablename = "ticket";
                        }
                        loop = false;
                    });
                    while (loop)
                    {
                        yield return 0;
                    }
                    loop = true;
                    DataCommon.GetPresentCount(false, delegate (int result)
                    {
                        if (result > 0)
                        {
                            PlayId = "7{0}5126";
                            MyPageVoiceManager.voicePlayTimeHashtablename = "present";
                        }
                        loop = false;
                    });
                    while (loop)
                    {
                        yield return 0;
                    }
                }
            }
        }
        if (!string.IsNullOrEmpty(PlayId))
        {
            // Ending mode plays every time. Otherwise the voice plays when its slot has never been
            // recorded, or when more than 30 * 60 = 1800 seconds of Time.time have passed since it
            // was last played. Time.time counts from app start, so the stored times only compare
            // within one run.
            if (isEnd != eEndType.None || !MyPageVoiceManager.voicePlayTimeHashtable.ContainsKey(MyPageVoiceManager.voicePlayTimeHashtablename) || (MyPageVoiceManager.voicePlayTimeHashtable.ContainsKey(MyPageVoiceManager.voicePlayTimeHashtablename) && 30f * 60 < Time.time - (float)MyPageVoiceManager.voicePlayTimeHashtable[MyPageVoiceManager.voicePlayTimeHashtablename]))
            {
                // Set before the asynchronous load so the early exit above blocks a second
                // greeting. The slot's timestamp is written only when the sound actually plays.
                isVoicePlay = true;
                CachedMonoSingleton<LoadAssetBundle>.instance.LoadSEInfo(string.Format(PlayId, mainchara.id), (SeInfo seinfo) =>
                {
                    SoundManager.instance.jinglePlay(seinfo);
                    isVoicePlay = false;
                    MyPageVoiceManager.voicePlayTimeHashtable[MyPageVoiceManager.voicePlayTimeHashtablename] = Time.time;
                });
            }
        }
        yield return 0;
    }
    bool isVoicePlay = false;
    public void PlayMypageVoice()
    {
        StartCoroutine(playMyPageVoice());
    }

    /// <summary>
    /// Mirrors option.my_page_menu_type, as set in ChangeBG and OnSwipe. OnSwipe, OnDrag and
    /// SwipeCancel use it to choose which layer to move.
    /// </summary>
    int id;

    /// <summary>
    /// Fetches the user option, then builds one of the two layouts. In the normal layout,
    /// my_page_menu == 1 shows the right-hand menu and any other value shows the left-hand one, and
    /// the character's position range comes from that side's stand data. The ending layout uses the
    /// ending stand data, shows the end page, swaps the button sprites for the character and hides
    /// the fade animation until LoadEndPic turns it on. result runs only after all of this.
    /// </summary>
    public void SetMenu(Action result = null)
    {
        CUser cuser = new CUser();
        cuser.GetUserOption(this, (CIUserOption option) =>
        {
            if (isEnd == eEndType.None)
            {
                GameMain.FindChild("NormalPage").gameObject.SetActive(true);
                GameMain.FindChild("EndPage").gameObject.SetActive(false);
                if (BGLayer == null)
                {
                    BGLayer = GameMain.FindChild("NormalPage/BGLayer");
                }
                if (MaskLayer == null)
                {
                    MaskLayer = UICanvas.FindChild("NormalPage/MaskLayer");
                }
                if (NomalBG == null)
                {
                    NomalBG = GameMain.FindChild("NormalPage/BackGround/Nomal").gameObject;
                }
                if (AvatarBG == null)
                {
                    AvatarBG = GameMain.FindChild("NormalPage/BackGround/Avatar").gameObject;
                }
                bool viewType = option.my_page_menu == 1;
                UICanvas.FindChild("NormalPage/Left").gameObject.SetActive(!viewType);
                UICanvas.FindChild("Left").gameObject.SetActive(!viewType);
                UICanvas.FindChild("NormalPage/Right").gameObject.SetActive(viewType);
                UICanvas.FindChild("Right").gameObject.SetActive(viewType);

                UICanvas.FindChild("NormalPage").gameObject.SetActive(true);
                UICanvas.FindChild("EndPage").gameObject.SetActive(false);

                // List.Find returns null when standData has no entry for CharaId, so stand data
                // needs an entry for every selectable character.
                UserStandResource.UserStandResourceData.NormalMypage data = standData.normal_mypage.Find(a => a.id == CharaId);

                if (viewType)
                {
                    MaxPos = new Vector3(data.posMaxRightX, data.posMaxRightY, 0);
                    MinPos = new Vector3(data.posMinRightX, data.posMinRightY, 0);
                    PicOneSize_Pos = MaxPos - MinPos;
                }
                else
                {
                    MaxPos = new Vector3(data.posMaxLeftX, data.posMaxLeftY, 0);
                    MinPos = new Vector3(data.posMinLeftX, data.posMinLeftY, 0);
                    PicOneSize_Pos = MaxPos - MinPos;
                }
            }
            else
            {
                UserStandResource.UserStandResourceData.EndingMypage data = standData.ending_mypage.Find(a => a.id == CharaId);
                MaxPos = new Vector3(data.posMaxX, data.posMaxY, 0);
                MinPos = new Vector3(data.posMinX, data.posMinY, 0);
                PicOneSize_Pos = MaxPos - MinPos;

                GameMain.FindChild("NormalPage").gameObject.SetActive(false);
                GameMain.FindChild("EndPage").gameObject.SetActive(true);
                if (BGLayer == null)
                {
                    BGLayer = GameMain.FindChild("EndPage/BGLayer");
                }
                if (MaskLayer == null)
                {
                    MaskLayer = UICanvas.FindChild("EndPage/MaskLayer");
                }
                if (NomalBG == null)
                {
                    NomalBG = GameMain.FindChild("EndPage/BackGround/Nomal").gameObject;
                }
                // No avatar background exists in the ending layout. Avatar code elsewhere checks
                // for null for this reason.
                AvatarBG = null;
                UICanvas.FindChild("NormalPage").gameObject.SetActive(false);
                UICanvas.FindChild("EndPage").gameObject.SetActive(true);
                UICanvas.FindChild("Right").gameObject.SetActive(true);
                UICanvas.FindChild("Left").gameObject.SetActive(false);
                // Character ids start at 1, so CharaId 3 uses element 2 of each sprite array.
                buttons.ChangeCara.sprite = buttonSprites.ChangeCara[CharaId - 1];
                buttons.TackComp.sprite = buttonSprites.TackComp[CharaId - 1];
                buttons.MensStory.sprite = buttonSprites.MensStory[CharaId - 1];
                buttons.SpecialMessage.sprite = buttonSprites.SpecialMessage[CharaId - 1];
                imageFadeAnimation.gameObject.SetActive(false);
            }

            if (result != null)
            {
                result();
            }
        });
    }
    /// <summary>
    /// Public hook that ends the news wait in playMyPageVoice.
    /// </summary>
    public void CloseNews()
    {
        mNewNewsFlg = true;
    }

    /// <summary>
    /// Refuses to start while another change is running. It covers the screen with the mask (alpha
    /// 1 over BG_FADE_SPEED, or set instantly to 0 when isFade is false), saves the zoom, stops
    /// tweens and re-centres the layers. It then reads the background type and loads it, passing
    /// FadeEnd to the loader. FadeEnd uncovers the screen and clears isChange once that fade ends,
    /// so isChange stays set until the content has loaded.
    /// </summary>
    public void ChangeBG(bool isFade = true, bool isEndfade = true)
    {
        if (isChange)
        {
            return;
        }
        var speed = BG_FADE_SPEED;
        var alpha = 1.0f;
        if (!isFade)
        {
            // Without a fade the mask is made transparent at once instead of covering the screen.
            speed = 0;
            alpha = 0;
        }
        isChange = true;
        MaskFade(alpha, speed, () =>
        {
            CHash.Add(chash_key.MY_PAGE_CHARA_RATE, PicSize.ToString());

            // These captured variables are reused for the closing fade. isEndfade false turns them
            // into an instant reveal before FadeEnd reads them.
            speed = BG_FADE_SPEED;
            alpha = 0;
            iTween.Stop(BGLayer.gameObject);
            iTween.Stop(NomalBG.gameObject);
            if (AvatarBG != null)
            {
                iTween.Stop(AvatarBG.gameObject);
            }
            if (isEnd != eEndType.None)
            {
                // In ending mode the layer goes to a per-character still position from
                // CommonUtils; otherwise it is re-centred at the origin, undoing any drag offset.
                BGLayer.gameObject.transform.localPosition = CommonUtils.ChangeStillPosition(CharaId);
            }
            else
            {
                BGLayer.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            }
            NomalBG.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            if (AvatarBG != null)
            {
                AvatarBG.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            }

            CUser cuser = new CUser();
            cuser.GetUserOption(this, (CIUserOption option) =>
            {
                id = option.my_page_menu_type;
                if (!isEndfade)
                {
                    speed = 0;
                    alpha = 0;
                }
                // 関数が呼び終わった後の処理追加するぞい
                Action FadeEnd = () =>
                {
                    // Unity's overloaded == makes this false once the scene object is destroyed.
                    // The connecting indicator and the login mission popup are skipped while the
                    // scene is being removed, but the closing mask fade below is still requested.
                    if (this != null && m_SceneState.NowState != SceneBase.eSceneState.Removeing)
                    {
                        CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
                        SceneManager.instance.EndScreenEffect();

                        if (LoginMissionClear != null)
                        {
                            StartCoroutine(DailyMissionManager.instance.WaitOpenClearPopup(DailyMissionManager.instance.DefaultWaitTime,
                            () =>
                            {
                                LoginMissionClear();
                            }));
                        }
                    }

                    MaskFade(alpha, speed, () =>
                    {
                        isChange = false;
                    });
                };

                // The standing picture case calls SetMenu again so the position range matches the
                // current menu side before the character is placed. LoadBGPic runs alongside every
                // normal-mode load and sets the image shown on the mask.
                if (isEnd == eEndType.None)
                {
                    switch ((eMyPageBg)option.my_page_menu_type)
                    {
                        case eMyPageBg.StandingPicture:
                            UserStandResource.UserStandResourceData.NormalMypage data = standData.normal_mypage.Find(a => a.id == CharaId);
                            //立ち絵
                            SetMenu(null);
                            LoadNormalPic(data, FadeEnd);
                            break;
                        case eMyPageBg.Avatar:
                            //3dAvatar
                            LoadAvatar(FadeEnd);
                            break;
                        case eMyPageBg.Still:
                            //静止絵
                            LoadStill(option.still_id.ToString(), FadeEnd);
                            break;
                    }
                    LoadBGPic();
                }
                else
                {
                    UserStandResource.UserStandResourceData.EndingMypage data = standData.ending_mypage.Find(a => a.id == CharaId);
                    SetMenu(null);
                    LoadEndPic(data, FadeEnd);
                }
            });
        });
    }
    /// <summary>
    /// Loads a still by its id string. If the scene is no longer current when the still arrives,
    /// the still is destroyed and endAction never runs. Otherwise the other backgrounds are hidden
    /// and the still goes under BGLayer and into stillCanvas. The canvas is anchored at y -100, the
    /// same y that the swipe tweens use.
    /// </summary>
    void LoadStill(string data, Action endAction = null)
    {
        CachedMonoSingleton<AssetBundleManager>.instance.LoadStill(
            data,
            (GameObject still) =>
            {
                IsStillLoadFlag = true;

                ChangeSceneManager.instance.ResetLoadingTimer();
                if (!CheckScene())
                {
                    Destroy(still);
                    return;
                }
                NomalBG.gameObject.SetActive(false);
                if (AvatarBG != null)
                {
                    AvatarBG.gameObject.SetActive(false);
                }
                // Clears the old content before the still is parented, otherwise DelGameMainObj
                // would destroy the new still as well.
                DelGameMainObj();
                stillCanvas.gameObject.SetActive(true);
                still.transform.SetParent(BGLayer);
                still.transform.localPosition = Vector3.zero;
                still.transform.localScale = Vector3.one;
                stillCanvas.SetStill(still);
                stillCanvas.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
                if (endAction != null)
                {
                    endAction();
                }
            }
            );
    }
    /// <summary>
    /// Loads the character first and then its background sprite, resetting the loading timer after
    /// each step. It checks that the scene is still current only after both arrive. The character
    /// becomes PicObj so pinch can resize it, and SetPicSizeAndPos applies the saved zoom.
    /// </summary>
    void LoadNormalPic(UserStandResource.UserStandResourceData.NormalMypage data, Action endAction = null)
    {
        CachedMonoSingleton<AssetBundleManager>.instance.LoadCharacter(data.character, (Character chara) =>
        {
            ChangeSceneManager.instance.ResetLoadingTimer();
            LoadAssetBundle.instance.LoadSprite(data.background, (Sprite bg) =>
            {
                ChangeSceneManager.instance.ResetLoadingTimer();
                if (!CheckScene())
                {
                    Destroy(chara.gameObject);
                    return;
                }
                // DelGameMainObj reloads PicSize from CHash, where ChangeBG saved it, so the zoom
                // carries over between background changes.
                DelGameMainObj();
                chara.ChangeFace(data.face);
                NomalBG.SetActive(true);
                NomalBG.GetComponent<SpriteRenderer>().sprite = bg;
                NomalBG.GetComponent<SpriteSizeToCam>().SetImageSize();
                if (AvatarBG != null)
                {
                    AvatarBG.SetActive(false);
                }
                chara.transform.SetParent(BGLayer);
                PicObj = chara.gameObject;
                SetPicSizeAndPos();
                if (endAction != null)
                {
                    endAction();
                }
            });
        }, true);
    }
    //ゴーストロード
    void LoadBGPic()
    {
        // Uses the main character's id minus 1 as the index into talk_mission, and puts that
        // background on both BackGround2 and the mask image. The mask shows this picture while it
        // covers the screen.
        CUser cuser = new CUser();
        cuser.getMainCharacter(this, (CIUserCharacter result) =>
        {
            UserStandResource.UserStandResourceData data = UserStandResource.GetUserStandData();
            var bgName = data.talk_mission[result.id - 1].background;
            LoadAssetBundle.instance.LoadSprite(bgName, (Sprite bg) =>
            {
                BackGround2.sprite = bg;
                MaskLayer.GetComponent<Image>().sprite = bg;
            });
        });
    }

    /// <summary>
    /// Builds a key from the owned clothing ids plus the main character id, joined with '#'. If the
    /// key differs from the stored NOW_AVATER_DATA, or the cached picture file is missing, it
    /// builds both avatar models and captures them into a 640x1136 picture. It saves that picture,
    /// then calls itself again. The second call finds the key and file in place and only shows the
    /// saved picture.
    /// </summary>
    void LoadAvatar(Action endAction = null)
    {
        DelGameMainObj();

        var Closet = new CCloset();
        var AvatarItemList = new List<string>();
        // AvatarItemList is filled inside callbacks and joined right after these calls, so the key
        // only contains items whose callbacks have already run. For example, clothing 101 and 205
        // with character 3 give "101#205#3".
        Closet.GetClothingList(this, 2, 0, 0, 1, (List<CIUserClothing> result) =>
            {
                result.ForEach((clothing) =>
                    {
                        AvatarItemList.Add(clothing.id.ToString());
                    });
            });


        var cuser = new CUser();
        cuser.getMainCharacter(this, (CIUserCharacter mainChara) =>
        {
            AvatarItemList.Add(mainChara.id.ToString());
        });
        string nowAvatar = string.Join("#", AvatarItemList.ToArray());

        bool newMypage = false;
        if (CHash.isExistKey("NOW_AVATER_DATA"))
        {
            string nowData = CHash.Get<string>("NOW_AVATER_DATA");
            if (nowAvatar != nowData)
            {
                newMypage = true;
            }
            else
            {
                newMypage = false;
            }
        }
        else
        {
            newMypage = true;
        }

        // The path is cachePath followed directly by the file name, with no separator added here.
        string FileName = "AVATER_MYPAGE.png";
        string FilePath = StartCore.main.cachePath + FileName;
        if (!File.Exists(FilePath))
        {
            newMypage = true;
        }



        if (newMypage)
        {
            // The old key and file are removed before the capture, so an interrupted capture
            // leaves no match and the next call rebuilds the picture.
            CHash.Del("NOW_AVATER_DATA");
            File.Delete(FilePath);
            // Every descendant of both models and AvatarBG are moved to this layer, and the
            // capture camera renders only this layer. Masking the value with 0x1f keeps the shift
            // within the 32 layer bits.
            int Layer = 11;
            bool isAvatarEnd = false;
            bool isBGEnd = false;
            AvatarManager.instance.MyAvatarCoordinate((avatar) =>
            {
                ChangeSceneManager.instance.ResetLoadingTimer();
                // AllChild returns descendants only, so the root object of each model keeps its
                // own layer.
                foreach (var child in AllChild(avatar.transform))
                {
                    ChangeSceneManager.instance.ResetLoadingTimer();
                    child.gameObject.layer = Layer;
                }
                ChangeSceneManager.instance.ResetLoadingTimer();
                if (!CheckScene())
                {
                    Destroy(avatar);
                    return;
                }
                avatar.transform.SetParent(BGLayer);
                avatar.transform.localPosition = new Vector3(-1f, 0.5f, 0);
                avatar.transform.localScale = Vector3.one * AVATAR_SCALE_PERCENT;
                avatar.GetComponent<Animator>().SetBool("IsWalk", false);
                // The second model is requested only after the first is placed. isAvatarEnd is set
                // only when both are in place.
                AvatarManager.instance.MainAvatarCoordinate((maleobj) =>
                {
                    ChangeSceneManager.instance.ResetLoadingTimer();
                    if (!CheckScene())
                    {
                        Destroy(maleobj);
                        return;
                    }
                    foreach (var child in AllChild(maleobj.transform))
                    {
                        ChangeSceneManager.instance.ResetLoadingTimer();
                        child.gameObject.layer = Layer;
                    }
                    maleobj.transform.SetParent(BGLayer);
                    maleobj.transform.localPosition = new Vector3(0.673f, 0.5f, 0);
                    maleobj.transform.localScale = Vector3.one * AVATAR_SCALE_PERCENT;
                    maleobj.GetComponent<Animator>().SetBool("IsWalk", false);
                    NomalBG.SetActive(false);
                    isAvatarEnd = true;
                });
            },
            (Id, spr) =>
            {
                // isBGEnd becomes true only when AvatarBG exists. Without AvatarBG the capture
                // below never starts.
                if (AvatarBG != null)
                {
                    AvatarBG.layer = Layer;
                    AvatarBG.SetActive(true);
                    AvatarBG.GetComponent<SpriteRenderer>().sprite = spr;
                    isBGEnd = true;
                }
            },
            null
            );
            // Polls every frame until both the models and the background are ready, and Take(1)
            // makes the capture run once.
            var observer = Observable.EveryUpdate()
                .Where(_ => isBGEnd && isAvatarEnd == true)
                .Take(1)
                .Subscribe(
                    _ =>
                    {
                        // Off-screen orthographic camera at z -100 with half-height 5.4, so it
                        // sees 10.8 world units vertically. It renders only the capture layer over
                        // black into a 640x1136 target, with depth -99.
                        var takeSsCam = new GameObject("takeSsCam");
                        var cam = takeSsCam.AddComponent<Camera>();
                        takeSsCam.transform.position = new Vector3(0, 0, -100);
                        takeSsCam.transform.localScale = Vector3.one;
                        cam.clearFlags = CameraClearFlags.SolidColor;
                        cam.backgroundColor = new Color(0, 0, 0, 1);
                        cam.orthographic = true;
                        cam.orthographicSize = 5.4f;
                        cam.farClipPlane = 1000;
                        cam.nearClipPlane = 0.3f;
                        cam.depth = -99;
                        cam.cullingMask = 0;
                        cam.cullingMask |= (1 << (Layer & 0x1f));
                        var rt = new RenderTexture(640, 1136, 24);
                        cam.targetTexture = rt;
                        var screenShot = new Texture2D(640, 1136, TextureFormat.ARGB32, false);

                        // Renders into rt at once and makes rt the active render texture, which
                        // ReadPixels in the handler below reads from.
                        cam.Render();
                        RenderTexture.active = rt;
                        var post = takeSsCam.AddComponent<PostRender>();
                        post.ReadPixEvent += () =>
                        {
                            screenShot.ReadPixels(new Rect(0, 0, 640, 1136), 0, 0);
                            cam.targetTexture = null;
                            RenderTexture.active = null;
                            Destroy(rt);
                            // The bytes are JPG-encoded. Texture2D.LoadImage in the cached branch
                            // decodes JPG or PNG data whatever the file extension.
                            byte[] bytes = screenShot.EncodeToJPG(); //byte[]
                            Destroy(screenShot);
                            Destroy(takeSsCam);
                            // Destroys every child of BGLayer, including the capture models.
                            // Unlike DelGameMainObj, this loop also removes a child named
                            // BackGround.
                            var childCount = BGLayer.childCount;
                            for (int i = childCount - 1; i >= 0; i--)
                            {
                                Destroy(BGLayer.GetChild(i).gameObject);
                            }
                            File.WriteAllBytes(FilePath, bytes); //保存
                            CHash.Add("NOW_AVATER_DATA", nowAvatar);
                            // With the file written and the key stored, this second call takes the
                            // cached branch, and only that call runs endAction.
                            LoadAvatar(endAction);
                        };
                    });
        }
        else
        {
            NomalBG.SetActive(false);
            if (AvatarBG != null)
            {
                // Moves the avatar background back to layer 0 after the capture path moved it to
                // the capture layer.
                AvatarBG.layer = 0;
                AvatarBG.SetActive(true);
                System.IDisposable redayInstance = null;
                // Observable.Start reads the file on a worker thread. ObserveOnMainThread brings
                // the bytes back to the main thread, where Unity textures and sprites can be
                // created.
                redayInstance = Observable
                   .Start(() =>
                   {
                       var bytes = File.ReadAllBytes(FilePath);
                       return bytes;
                   })
                   .Select(a => { return a; })
                   .ObserveOnMainThread()
                   .Subscribe(a =>
                   {
                       if (avatarBgSprite != null)
                       {
                           Destroy(avatarBgSprite.texture);
                           Destroy(avatarBgSprite);
                       }
                       // LoadImage resizes the texture to the stored picture. The sprite rect of
                       // 640x1136 with a centre pivot matches the capture size.
                       Texture2D texture = new Texture2D(640, 1136, TextureFormat.ARGB32, false);
                       texture.LoadImage(a);
                       avatarBgSprite = Sprite.Create(texture, new Rect(0, 0, 640, 1136), new Vector2(0.5f, 0.5f));
                       AvatarBG.GetComponent<SpriteRenderer>().sprite = avatarBgSprite;
                       AvatarBG.GetComponent<SpriteSizeToCam>().SetImageSize();
                       if (endAction != null)
                       {
                           endAction();
                       }
                   });
            }
            else
            {
                // With no avatar background, nothing is shown and endAction runs at once.
                NomalBG.SetActive(false);
                if (endAction != null)
                {
                    endAction();
                }
            }
        }
    }
    /// <summary>
    /// Collects every descendant depth first, each parent before its children, and leaves out the
    /// transform passed in. For example, root A with children B (which holds C) and D gives B, C,
    /// D.
    /// </summary>
    private List<Transform> AllChild(Transform child)
    {
        List<Transform> childList = new List<Transform>();
        int childCount = child.childCount;

        for (int i = 0; i < childCount; i++)
        {
            Transform childtemp = child.GetChild(i);
            childList.Add(childtemp);
            if (childtemp.childCount != 0)
            {
                childList.AddRange(AllChild(childtemp));
            }
        }
        return childList;
    }
    /// <summary>
    /// Walks the children from last to first while destroying every one except the child named
    /// BackGround. It also empties the still canvas, clears PicObj and reloads PicSize from CHash,
    /// falling back to 0.5 when nothing is stored.
    /// </summary>
    void DelGameMainObj()
    {
        for (int i = BGLayer.childCount - 1; i >= 0; i--)
        {
            var child = BGLayer.GetChild(i).gameObject;
            if (child.name != "BackGround")
            {
                Destroy(child);
            }
        }
        stillCanvas.RemoveStill();
        stillCanvas.gameObject.SetActive(false);
        PicObj = null;

        PicSize = 0.5f;
        if (CHash.isExistKey(chash_key.MY_PAGE_CHARA_RATE))
        {
            PicSize = Convert.ToSingle(CHash.Get<string>(chash_key.MY_PAGE_CHARA_RATE));
        }
        SetPicSizeAndPos();

    }
    /// <summary>
    /// Animates the mask alpha in a straight line. The rate is (toAlpha - current alpha) / time per
    /// second, applied each frame using deltaTime, and a coroutine after time seconds stops the
    /// updater and snaps the alpha to toAlpha. For example, going from 0 to 1 over 0.3 s gives
    /// about 3.33 per second, or about 0.056 per frame at 60 fps. With time 0 the alpha is set at
    /// once. If the scene is no longer current, endaction is not called.
    /// </summary>
    void MaskFade(float toAlpha, float time, Action endaction = null)
    {
        Image img = MaskLayer.GetComponent<Image>();
        float nowAlpha = img.color.a;
        if (time != 0)
        {
            float omomi = (toAlpha - nowAlpha) / time;
            System.IDisposable update = null;
            update = Observable.EveryUpdate().Subscribe(__ =>
            {
                if (CheckScene())
                {
                    nowAlpha += omomi * Time.deltaTime;
                    img.color = new Color(img.color.r, img.color.g, img.color.b, nowAlpha);
                }
                else
                {
                    if (update != null)
                    {
                        update.Dispose();
                    }
                    update = null;
                }
            });

            StartCoroutine(YieldFunction.WaitYieldFunction(time, () =>
            {
                if (update != null)
                {
                    update.Dispose();
                }
                if (CheckScene())
                {
                    img.color = new Color(img.color.r, img.color.g, img.color.b, toAlpha);
                    if (endaction != null)
                    {
                        endaction();
                    }
                }
            }));
        }
        else
        {
            if (CheckScene())
            {
                img.color = new Color(img.color.r, img.color.g, img.color.b, toAlpha);
                if (endaction != null)
                {
                    endaction();
                }
            }
        }
    }

    /// <summary>
    /// Zoom only applies in the normal layout, when no change is running and a character is shown.
    /// The delta is scaled by DEFAULT_STACK_TIME, and PicSize is clamped to 0..1 before the
    /// transform is updated.
    /// </summary>
    void OnPinch(float dic)
    {
        if (isEnd != eEndType.None)
        {
            return;
        }
        if (isChange)
        {
            return;
        }
        if (PicObj != null)
        {
            PicSize += dic * Core.Constant.Define.DEFAULT_STACK_TIME;
            if (PicSize > 1)
                PicSize = 1;

            if (PicSize < 0)
                PicSize = 0;

            SetPicSizeAndPos();
        }


    }

    /// <summary>
    /// Scales the character uniformly and moves it from MinPos toward MaxPos in step with PicSize.
    /// For example, on the normal page PicSize 1 gives scale 2 at MaxPos and PicSize 0 gives scale
    /// 0.45 at MinPos.
    /// </summary>
    void SetPicSizeAndPos()
    {
        if (PicObj == null)
        {
            return;
        }
        if (isEnd != eEndType.None)
        {
            PicObj.transform.localScale = Vector3.one * ((PIC_END_MAX_SIZE - PIC_END_MIN_SIZE) * PicSize + PIC_END_MIN_SIZE);
            PicObj.transform.localPosition = MinPos + PicOneSize_Pos * PicSize;
        }
        else
        {
            PicObj.transform.localScale = Vector3.one * ((PIC_NORMAL_MAX_SIZE - PIC_NORMAL_MIN_SIZE) * PicSize + PIC_NORMAL_MIN_SIZE);
            PicObj.transform.localPosition = MinPos + PicOneSize_Pos * PicSize;
        }
    }

    /// <summary>
    /// Slides the current content off one side: positive x slides it left and negative x slides it
    /// right. Sprite layers move by the canvas width times 0.01 in world units, and the still
    /// canvas moves by the full width in UI units. It then saves the neighbouring background type
    /// and loads it through ChangeBG.
    /// </summary>
    void OnSwipe(Vector2 info)
    {
        if (isEnd != eEndType.None)
        {
            return;
        }
        if (isChange)
        {
            return;
        }

        switch ((eMyPageBg)id)
        {
            case eMyPageBg.StandingPicture:
                // The 0.01 factor converts canvas width into world units. OnDrag moves layers on
                // the same scale, and SwipeCancel reverses it by multiplying by 100.
                if (info.x > 0)
                {
                    iTween.MoveTo(BGLayer.gameObject,
                        iTween.Hash("x", -UICanvas.sizeDelta.x * 0.01f,
                        "time", BG_FADE_SPEED,
                        "islocal", true,
                        "EaseType", iTween.EaseType.easeOutSine)
                        );
                    iTween.MoveTo(NomalBG.gameObject,
                        iTween.Hash("x", -UICanvas.sizeDelta.x * 0.01f,
                        "time", BG_FADE_SPEED,
                        "islocal", true,
                        "EaseType", iTween.EaseType.easeOutSine)
                        );
                }
                else
                {
                    iTween.MoveTo(BGLayer.gameObject,
                        iTween.Hash("x", UICanvas.sizeDelta.x * 0.01f,
                        "time", BG_FADE_SPEED,
                        "islocal", true,
                        "EaseType", iTween.EaseType.easeOutSine)
                        );
                    iTween.MoveTo(NomalBG.gameObject,
                        iTween.Hash("x", UICanvas.sizeDelta.x * 0.01f,
                        "time", BG_FADE_SPEED,
                        "islocal", true,
                        "EaseType", iTween.EaseType.easeOutSine)
                        );
                }
                break;
            case eMyPageBg.Avatar:
                if (info.x > 0)
                {
                    iTween.MoveTo(BGLayer.gameObject,
                        iTween.Hash("x", -UICanvas.sizeDelta.x * 0.01f,
                        "time", BG_FADE_SPEED,
                        "islocal", true,
                        "EaseType", iTween.EaseType.easeOutSine)
                        );
                    iTween.MoveTo(AvatarBG.gameObject,
                        iTween.Hash("x", -UICanvas.sizeDelta.x * 0.01f,
                        "time", BG_FADE_SPEED,
                        "islocal", true,
                        "EaseType", iTween.EaseType.easeOutSine)
                        );
                }
                else
                {
                    iTween.MoveTo(BGLayer.gameObject,
                        iTween.Hash("x", UICanvas.sizeDelta.x * 0.01f,
                        "time", BG_FADE_SPEED,
                        "islocal", true,
                        "EaseType", iTween.EaseType.easeOutSine)
                        );
                    iTween.MoveTo(AvatarBG.gameObject,
                        iTween.Hash("x", UICanvas.sizeDelta.x * 0.01f,
                        "time", BG_FADE_SPEED,
                        "islocal", true,
                        "EaseType", iTween.EaseType.easeOutSine)
                        );
                }
                break;
            case eMyPageBg.Still:
                if (info.x > 0)
                {
                    iTweenCommon.MoveTo(
                    stillCanvas.GetComponent<RectTransform>(),
                    new Vector2(-UICanvas.sizeDelta.x, -100),
                    BG_FADE_SPEED,
                    iTween.EaseType.easeOutSine,
                    true);
                }
                else
                {
                    iTweenCommon.MoveTo(
                    stillCanvas.GetComponent<RectTransform>(),
                    new Vector2(UICanvas.sizeDelta.x, -100),
                    BG_FADE_SPEED,
                    iTween.EaseType.easeOutSine,
                    true);
                }
                // Leaving the still view also clears the asset bundle cache through
                // LoadAssetBundle.
                CachedMonoSingleton<LoadAssetBundle>.instance.ClearCache(true);
                break;
        }
        CUser cuser = new CUser();
        cuser.GetUserOption(this, (CIUserOption option) =>
        {
            id = option.my_page_menu_type;
            // Positive x moves to the previous type and negative x to the next. With three types,
            // swiping from 0 with positive x gives -1, which wraps to 2 (Avatar).
            if (info.x > 0)
            {
                id--;
            }
            else
            {
                id++;
            }
            if (id >= EnumExtension.GetEnumNum<eMyPageBg>())
            {
                id = 0;
            }
            if (id < 0)
            {
                id = EnumExtension.GetEnumNum<eMyPageBg>() - 1;
            }
            option.my_page_menu_type = id;
            cuser.SetUserOption(this, option);

            // When no still is chosen, the same swipe is applied again to step past Still, then
            // the type is saved and loaded.
            if (id == (int)eMyPageBg.Still && option.still_id == 0)
            {
                //Stillの選択が無い場合は次の背景を探す
                OnSwipe(info);
            }
            else
            {
                //このページの背景を表示
                ChangeBG();
            }
        });
    }

    /// <summary>
    /// Ignored while a menu, play info, login bonus, news or popup is open, in the ending layout,
    /// during a change, or before BGLayer exists. Running tweens are stopped so the finger takes
    /// over a slide back. Subtracting dragDelta.x * -0.01 moves a sprite layer right by dragDelta.x
    /// * 0.01 world units, and the still canvas moves dragDelta.x UI units.
    /// </summary>
    void OnDrag(Vector2 dragDelta)
    {
        //ここのドラッグイベントで弾く　因果関係がよくわからない。
        if (CachedMonoSingleton<UIPartsManager>.instance.IsLoadUIParts(UIPartsList.eUIParts.UIGrobalMenu) ||
            CachedMonoSingleton<UIPartsManager>.instance.IsLoadUIParts(UIPartsList.eUIParts.PlayInfo) || CachedMonoSingleton<UIPartsManager>.instance.IsLoadUIParts(UIPartsList.eUIParts.UILoginBonus) || CachedMonoSingleton<UIPartsManager>.instance.IsLoadUIParts(UIPartsList.eUIParts.UINews) ||
            isEnd != eEndType.None ||
            isChange ||
            BGLayer == null || SceneManager.instance.CheckOpenPopUpWindow())
        {
            return;
        }

        switch ((eMyPageBg)id)
        {
            case eMyPageBg.StandingPicture:
                iTween.Stop(BGLayer.gameObject);
                iTween.Stop(NomalBG.gameObject);
                BGLayer.gameObject.transform.localPosition -= new Vector3(dragDelta.x * -0.01f, 0, 0);
                NomalBG.gameObject.transform.localPosition -= new Vector3(dragDelta.x * -0.01f, 0, 0);
                break;
            case eMyPageBg.Avatar:
                iTween.Stop(BGLayer.gameObject);
                iTween.Stop(AvatarBG.gameObject);
                BGLayer.gameObject.transform.localPosition -= new Vector3(dragDelta.x * -0.01f, 0, 0);
                AvatarBG.gameObject.transform.localPosition -= new Vector3(dragDelta.x * -0.01f, 0, 0);
                break;
            case eMyPageBg.Still:
                iTween.Stop(stillCanvas.gameObject);
                stillCanvas.GetComponent<RectTransform>().anchoredPosition -= new Vector2(dragDelta.x * -1f, 0);
                break;
        }
    }


    /// <summary>
    /// Uses the same blocking conditions as OnDrag, without the popup check. The page turns only
    /// when the layer is at least one third of the canvas width from centre, all fingers are lifted
    /// and no scene change is running; otherwise the layer slides back to 0. For example, with
    /// width 1080 the threshold is 360. A layer at world x 4.0 reads as 400, so OnSwipe gets -400
    /// and moves to the next type.
    /// </summary>
    void SwipeCancel(int touchCount)
    {
        //ここのドラッグイベントで弾く　因果関係がよくわからない。
        if (CachedMonoSingleton<UIPartsManager>.instance.IsLoadUIParts(UIPartsList.eUIParts.UIGrobalMenu) ||
            CachedMonoSingleton<UIPartsManager>.instance.IsLoadUIParts(UIPartsList.eUIParts.PlayInfo) || CachedMonoSingleton<UIPartsManager>.instance.IsLoadUIParts(UIPartsList.eUIParts.UILoginBonus) || CachedMonoSingleton<UIPartsManager>.instance.IsLoadUIParts(UIPartsList.eUIParts.UINews) ||
            isEnd != eEndType.None ||
            BGLayer == null ||
            isChange)
        {
            return;
        }



        float swipeWigth = UICanvas.sizeDelta.x / 3;
        float nowPosX = 0;
        switch ((eMyPageBg)id)
        {
            case eMyPageBg.StandingPicture:
                var BGpos = BGLayer.gameObject.transform.localPosition;
                // World x is multiplied by 100 to undo the 0.01 scale from OnDrag, so it compares
                // in the same units as swipeWigth.
                nowPosX = BGpos.x * 100; //BGpos.x * 100 は - * BG_SpeedRate してある数字
                break;
            case eMyPageBg.Avatar:
                nowPosX = BGLayer.gameObject.transform.localPosition.x * 100; //BGpos.x * 100 は - * BG_SpeedRate してある数字
                break;
            case eMyPageBg.Still:
                nowPosX = stillCanvas.GetComponent<RectTransform>().anchoredPosition.x;
                break;
        }

        if ((nowPosX >= swipeWigth || nowPosX <= -swipeWigth)
            && touchCount == 0 && !ChangeSceneManager.instance.IsUse)
        {
            OnSwipe(new Vector2(-nowPosX, 0));
        }
        else
        {
            switch ((eMyPageBg)id)
            {
                case eMyPageBg.StandingPicture:
                    iTween.MoveTo(BGLayer.gameObject,
                        iTween.Hash("x", 0,
                        "time", BG_FADE_SPEED,
                        "islocal", true,
                        "EaseType", iTween.EaseType.easeOutSine)
                        );
                    iTween.MoveTo(NomalBG.gameObject,
                        iTween.Hash("x", 0,
                        "time", BG_FADE_SPEED,
                        "islocal", true,
                        "EaseType", iTween.EaseType.easeOutSine)
                        );
                    break;
                case eMyPageBg.Avatar:
                    iTween.MoveTo(BGLayer.gameObject,
                        iTween.Hash("x", 0,
                        "time", BG_FADE_SPEED,
                        "islocal", true,
                        "EaseType", iTween.EaseType.easeOutSine)
                        );
                    iTween.MoveTo(AvatarBG.gameObject,
                        iTween.Hash("x", 0,
                        "time", BG_FADE_SPEED,
                        "islocal", true,
                        "EaseType", iTween.EaseType.easeOutSine)
                        );
                    break;
                case eMyPageBg.Still:
                    iTweenCommon.MoveTo(
                        stillCanvas.GetComponent<RectTransform>(),
                        new Vector2(0, -100),
                        BG_FADE_SPEED,
                        iTween.EaseType.easeOutSine,
                        true);
                    break;
            }
        }
    }

    /// <summary>
    /// Loads character1 and, if the scene is still current, clears old content before loading the
    /// ending background. It places the character with the ending zoom range and calls endAction.
    /// It then tints the overlay from EndImageFadeColor[CharaId], and after 0.5 s starts the
    /// congratulations animation in the Move state with the mask object hidden.
    /// </summary>
    void LoadEndPic(UserStandResource.UserStandResourceData.EndingMypage data, Action endAction = null)
    {
        CachedMonoSingleton<AssetBundleManager>.instance.LoadCharacter(data.character1, (Character chara) =>
        {
            if (!CheckScene())
            {
                Destroy(chara.gameObject);
                return;
            }
            DelGameMainObj();
            LoadAssetBundle.instance.LoadSprite(data.background, (Sprite spr) =>
            {
                NomalBG.SetActive(true);
                NomalBG.GetComponent<SpriteRenderer>().sprite = spr;
                NomalBG.GetComponent<SpriteSizeToCam>().SetImageSize();
                if (AvatarBG != null)
                {
                    AvatarBG.SetActive(false);
                }
                chara.transform.SetParent(BGLayer);

                PicObj = chara.gameObject;
                SetPicSizeAndPos();

                if (endAction != null)
                {
                    endAction();
                }
                imageFadeAnimation_color.color = EndImageFadeColor[CharaId];
                base.StartCoroutine(YieldFunction.WaitYieldFunction(0.5f, () =>
                {
                    imageFadeAnimation.gameObject.SetActive(true);
                    CongratulalionsState = eFadeAnimationState.Move;
                    MaskLayer.gameObject.SetActive(false);

                }));

            });
        }, true);
    }

    /// <summary>
    /// Defaults to Move, the first member, until LoadEndPic sets it. EndUpdate only runs in the
    /// ending layout.
    /// </summary>
    eFadeAnimationState CongratulalionsState;
    /// <summary>
    /// In Move, the image is kept fully opaque while the animation runs. When the animation ends,
    /// the colour overlay fades out over DEFAULT_STACK_TIME and FadeOut is scheduled after
    /// CongratulalionsLoopWaitTime seconds. FadeOut snaps the image opaque, fades it out over 1 s,
    /// then rewinds the animation, restores the overlay and returns to Move, so the sequence loops
    /// for as long as the scene runs.
    /// </summary>
    private void EndUpdate()
    {
        switch (CongratulalionsState)
        {
            case eFadeAnimationState.Move:
                if (imageFadeAnimation.IsEnd)
                {
                    CongratulalionsState = eFadeAnimationState.EndWait;
                    imageFadeAnimation_color.CrossFadeAlpha(0, Constant.Define.DEFAULT_STACK_TIME, true);
                    StartCoroutine(YieldFunction.WaitYieldFunction(CongratulalionsLoopWaitTime, () =>
                    {
                        CongratulalionsState = eFadeAnimationState.FadeOut;
                    }));
                }
                else
                {
                    imageFadeAnimation_img.CrossFadeAlpha(1, 0, false);
                }
                break;
            case eFadeAnimationState.FadeOut:
                imageFadeAnimation_img.CrossFadeAlpha(1, 0, false);
                imageFadeAnimation_img.CrossFadeAlpha(0, 1f, true);
                CongratulalionsState = eFadeAnimationState.FadeWait;
                StartCoroutine(YieldFunction.WaitYieldFunction(1f, () =>
                {
                    CongratulalionsState = eFadeAnimationState.Move;
                    imageFadeAnimation.NowPosition = 0;
                    imageFadeAnimation_color.CrossFadeAlpha(1, 0, false);
                }));
                break;
        }
    }

    /// <summary>
    /// While the play-info part is loaded, OnDrag and SwipeCancel ignore input.
    /// </summary>
    public void OpenPlayInfo()
    {
        CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.PlayInfo, UIPartsManager.GrobalType.Normal);
    }


    /// <summary>
    /// Fever banner prefab and its parent rect. CheckFever instantiates the prefab under
    /// _camvas_rect.
    /// </summary>
    [SerializeField] public RectTransform _camvas_rect;
    [SerializeField] public MyPageFever _mypage_fever_obj;
    [SerializeField] public FeverStartAnnounce _announce_popup;
    MyPageFever m_FeverObj;

    /// <summary>
    /// Each pass waits 1 s by default. With no banner shown, it asks BonusManager, and a positive
    /// remaining span creates a banner and sets the wait to that span. wait is read when
    /// WaitForSeconds is created, so only a callback that has already run changes it. After the
    /// wait, any banner is destroyed and the check repeats. For example, a 90 s fever shows the
    /// banner for 90 s and then checks again.
    /// </summary>
    IEnumerator CheckFever()
    {
        float wait = 0;
        while (_check_fever)
        {
            wait = 1;
            if (m_FeverObj == null)
            {
                BonusManager.instance.CheckGameFever((BonusManager.FEVER_STRUCT res) =>
                {
                    if (res.span.TotalSeconds > 0)
                    {
                        wait = (float)res.span.TotalSeconds;
                        if (_mypage_fever_obj != null)
                        {
                            m_FeverObj = Instantiate(_mypage_fever_obj) as MyPageFever;
                            m_FeverObj.transform.SetParent(_camvas_rect);
                            m_FeverObj.transform.localScale = Vector3.one;
                            m_FeverObj.Create(res.span, res.campaign.bonus_id);
                        }
                        else
                        {
                            Debug.LogError("オブジェクトがありません");
                        }
                    }
                }, 0);
            }
            yield return new WaitForSeconds(wait);
            if (m_FeverObj != null)
            {
                Destroy(m_FeverObj.gameObject);
                m_FeverObj = null;
            }
        }
    }
}
