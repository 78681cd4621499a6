/*
 * Drives the screen header: it shows money, the stone total, a grade badge, a love gauge and the
 * avatar face from server data, routes the top-menu and avatar buttons, and slides a subtitle, a
 * back button and the whole header in and out. Child UI parts are found by path on first use and
 * then cached. Callers ask for the subtitle or back button through SetSubTitle, SetSubTitleAsText
 * or SetBackButton, and these only raise flags. Update then plays the slide-in unless a scene
 * change has just started. Start wires the two buttons and calls Reload, which can be called again
 * to refresh the values.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using Core.Scene;
using Core.Sound;

public class UIHeader : UIPartsBase
{

    /// <summary>
    /// サブタイトルのアニメ移動速度
    /// </summary>
    public const float SUBTITLE_MOVE_SPEED = 0.3f;

    private const int LAVE_MATER_MAX = 1000;

    // アニメ終了フラグ
    private bool headerMoveFlag = false;

    // サブタイトル
    private RectTransform mSubTitle;
    /// <summary>
    /// Each getter below finds its child by path on first access, stores it in the backing field,
    /// and returns that cached reference on later calls.
    /// </summary>
    private RectTransform SubTitle {
        get {
            if(mSubTitle == null) {
                mSubTitle = cachedTransform.FindChild("SubTitle").GetComponent<RectTransform>();
            }
            return mSubTitle;
        }
    }

    // お金テキスト
    private Text mMoneyText;
    private Text MoneyText {
        get {
            if(mMoneyText == null) {
                mMoneyText = cachedTransform.FindChild("Money/Bar/Text").GetComponent<Text>();
            }
            return mMoneyText; 
        }
    }

    // 鉱石テキスト
    private Text mStoneText;
    private Text StoneText {
        get { 
            if (mStoneText == null) {
                mStoneText = cachedTransform.FindChild("Stone/Bar/Text").GetComponent<Text>();
            }
            return mStoneText; 
        }
    }
    
    // トップメニューボタン
    private Button mTopMenuButton;
    private Button TopMenuButton {
        get { 
            if(mTopMenuButton==null) {
                mTopMenuButton = cachedTransform.FindChild("TopMenu").GetComponent<Button>();
            }
            return mTopMenuButton; 
        }
    }

    // ラブゲージスライダー
    private Slider mLoveGaugeSlider;
    private Slider LoveGaugeSlider {
        get { 
            if(mLoveGaugeSlider==null) {
                mLoveGaugeSlider = cachedTransform.FindChild("LoveGauge/base/LoveGauge").GetComponent<Slider>();
            }
            return mLoveGaugeSlider; 
        }
    }
    
    
    // アバター顔
    private Image mAvatarFaceImage;
    private Image AvatarFaceImage {
        get { 
            if(mAvatarFaceImage==null) {
                mAvatarFaceImage = cachedTransform.FindChild("IconBase/Mask/Icon").GetComponent<Image>();
            }
            return mAvatarFaceImage;
        }
    }

    // バックボタン
    private RectTransform mBackButton;
    private RectTransform BackButton {
        get {
            if(mBackButton == null) {
                mBackButton = cachedTransform.FindChild("BackButton").GetComponent<RectTransform>();
            }
            return mBackButton; 
        }
    }


    // アイコンボタン
    private Button mIconButton;
    private Button IconButton {
        get { 
            if(mIconButton==null) {
                mIconButton = cachedTransform.FindChild("IconBase/IconFrame").GetComponent<Button>();
            }
            return mIconButton; 
        }
    }

    /// <summary>
    /// グレード
    /// </summary>
    private Image m_GradeImage;

    /// <summary>
    /// グレードスプライトアトラス
    /// </summary>
    public Sprite[] m_GradeSpriteArray;

    private Image GradeImage
    {
        get {
            if (m_GradeImage == null) {
                m_GradeImage= cachedTransform.FindChild("Grade").GetComponent<Image>();
            }
            return m_GradeImage; }
    }
	

	/// <summary>
	/// Reports whether the avatar icon button component is enabled, as set by GlobalMenuButtonState
	/// or SetIconState.
	/// </summary>
	public bool IsIconState
	{
		get { return IconButton.enabled; }
	}

    void Awake()
    {
    }
    
    void Start () 
    {
        // トップメニューボタン
        TopMenuButton.onClick.AddListener(()=>{
			
			// The menu variant is chosen in this order: EventFlg true gives EventTypeA, otherwise
			// a nonzero result here gives EventTypeB, otherwise Normal.
			int Eventtype = Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.CheckEventOptionMoveGrobalMenu ();

			if(Core.Base.CachedMonoSingleton<EventManager>.instance.EventFlg)
			{
                Core.Base.CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIGrobalMenu, UIPartsManager.GrobalType.EventTypeA, null);
			}
			else
			{
				if( Eventtype != 0 )
				{
                    Core.Base.CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIGrobalMenu, UIPartsManager.GrobalType.EventTypeB, null);
                }else{
                    Core.Base.CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIGrobalMenu, UIPartsManager.GrobalType.Normal, null);
                }
			}
        });

        // 衣装変更ボタン
        IconButton.onClick.AddListener(()=>{
            // Pressing the avatar icon fades to the closet scene.
            Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._closet, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
        });
        // Fills in the header values once both listeners are in place.
        Reload();
    }

    /// <summary>
    /// 中のテキストを変える
    /// </summary>
    /// <param name="textid"></param>
    public void SetSubTitle(HeaderTitleList.eHeaderMesId textid) {
        // Indexes the message table by the enum's integer value, then marks the subtitle for
        // slide-in on the next Update.
        SubTitle.FindChild("Text").GetComponent<Text>().text = HeaderTitleList.HeaderMesList[(int)textid];
        SetShowSubTitle = true;

    }
    /// <summary>
    /// 中の文字列で変える
    /// </summary>
    /// <param name="text"></param>
    public void SetSubTitleAsText(string text) {
        SubTitle.FindChild("Text").GetComponent<Text>().text = text;
        SetShowSubTitle = true;
    }
    /// <summary>
    /// サブタイトル表示処理
    /// </summary>
    private void Show() {
        // Stopping any running tween first keeps an earlier hide from continuing against this
        // move; the subtitle slides to x 0 here, while HideSubTitle sends it to x 500 at the same
        // height.
        iTween.Stop(SubTitle.gameObject);
        iTweenCommon.MoveTo(SubTitle, new Vector2(0, -102), SUBTITLE_MOVE_SPEED, iTween.EaseType.easeInOutSine, true, iTween.LoopType.none);
    }
    
    /// <summary>
    /// サブタイトルを隠す
    /// </summary>
    public void HideSubTitle() {
        iTween.Stop(SubTitle.gameObject);
        iTweenCommon.MoveTo(SubTitle, new Vector2( 500, -102), SUBTITLE_MOVE_SPEED, iTween.EaseType.easeInOutSine, true, iTween.LoopType.none);
    }

    /// <summary>
    /// バックボタンの設定
    /// </summary>
    public void SetBackButton(string text ,UnityAction call) {
        BackButton.FindChild("Text").GetComponent<Text>().text = text;
        // Clearing the listeners first keeps repeated calls from stacking old callbacks; the click
        // sound is added before call, so the sound runs first on each press.
        BackButton.GetComponent<Button>().onClick.RemoveAllListeners();
        BackButton.GetComponent<Button>().onClick.AddListener(() =>
		{
			Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.BUTTON_OK,false,0,1f);          
		});
        BackButton.GetComponent<Button>().onClick.AddListener(call); 
        SetShowBackButton = true;
    }
    void ShowBackButton() {
        iTween.Stop(BackButton.gameObject);
        // The back button shows at x 10 and hides at x -200, both at y -180.
        iTweenCommon.MoveTo(BackButton, new Vector2( 10, -180), SUBTITLE_MOVE_SPEED, iTween.EaseType.easeInOutSine, true, iTween.LoopType.none);
    }
    public void HideBackButton() {
        iTween.Stop(BackButton.gameObject);
        iTweenCommon.MoveTo(BackButton, new Vector2(-200, -180), SUBTITLE_MOVE_SPEED, iTween.EaseType.easeInOutSine, true, iTween.LoopType.none);
    }

    /// <summary>
    /// Pending show requests; Update clears each one when it starts the matching slide-in.
    /// </summary>
    bool SetShowSubTitle = false;
    bool SetShowBackButton = false;
    /// <summary>
    /// 前回の切り替え状況
    /// </summary>
    bool LastChange = false;
    void Update() {

        // チェンジシーン中ならサブタイトルを出さない
        if (!LastChange && Core.Base.CachedMonoSingleton<SceneManager>.instance.IsChange) {
            HideSubTitle();
            HideBackButton();
        }
        else {
            // サブタイトルをセットされたら、show関数で登場アニメをさせる
            if (SetShowSubTitle) {
                SetShowSubTitle = false;
                Show();
            }
            if (SetShowBackButton) {
                SetShowBackButton = false;
                ShowBackButton();
            }
        }
        LastChange = Core.Base.CachedMonoSingleton<SceneManager>.instance.IsChange;
    }

    /// <summary>
    /// グローバルメニューボタンの状態設定
    /// </summary>
    /// <param name="state"></param>
    public void GlobalMenuButtonState(bool state) {
        // The top menu button becomes non-interactable, while the icon button has its component
        // disabled, which also changes IsIconState.
        TopMenuButton.interactable = state;
		IconButton.enabled = state;
    }


    /// <summary>
    /// 戻るボタンの状態設定
    /// </summary>
    /// <param name="state"></param>
    public void SetBackButtonState(bool state) {
        BackButton.GetComponent<Button>().enabled = state;
    }
    

    public void MoveHeader() {

        // Toggles the header position: an exact y of 0 moves it to y 1500, and any other y, such
        // as 230 after SetHideHeader, puts it back at 0.
        if(transform.GetComponent<RectTransform>().anchoredPosition.y == 0){
            transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 1500);
        }else{
            transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }
        
    }

	public void Reload(System.Action loadEndAction = null)
	{
        // One request object serves both the profile call and the main character call; their
        // callbacks fill the texts and the gauge separately from the avatar load.
        CUser request = new CUser ();

        //ユーザー情報取得
		{
			request.getUserProfile (this, (CIUserProfile result) =>
		    {
				MoneyText.text = result.money.ToString ();
                // Shows paid and free stones as one total; for example, 30 paid plus 120 free
                // displays 150.
                StoneText.text = (result.paid_stone + result.free_stone).ToString();

                // The grade badge needs the inspector-set sprite array; if the array is null, the
                // badge stays hidden.
                if (m_GradeSpriteArray != null)
                {
                    // grade_id is one-based: grade 3 uses sprite index 2, and a grade of 0 or
                    // below hides the badge.
                    if (result.grade_id >= 1)
                    {
                        GradeImage.enabled = true;
                        GradeImage.sprite = m_GradeSpriteArray[result.grade_id -1];
                    }
                    else
                    {
                        GradeImage.enabled = false;
                    }
                }
                else
                {
                    GradeImage.enabled = false;
                }
		    });
		}

        //マスタキャラクター取得
        List<CIMstCharacter> mastCharaList = DataControllerBase.GetMasterCharacter (this, null);

        //メインキャラクター情報
        {
            request.getMainCharacter (this, (CIUserCharacter result) =>
            {
                //マスターデータと一致するキャラクター取得
                CIMstCharacter mastChara = mastCharaList.Find (a => a.id == result.id);{
		    		// A missing master entry or a zero threshold leaves no divisor, so the gauge
		    		// is emptied instead.
		    		if (mastChara == null || mastChara.happy_favorability == 0) {
		    			LoveGaugeSlider.value = 0f;
					} else {
						// Reaching the threshold fills three quarters of the slider. Favorability
						// 200 with happy_favorability 400 gives 0.375, and 800 gives 1.5, which is
						// clamped to 1.
						float val = (float)result.favorability / (float)mastChara.happy_favorability * 0.75f;
						LoveGaugeSlider.value = Mathf.Clamp01 (val);
		    		}
	    		}
            });
        }
        
        //アイコンを見えなくして
        AvatarFaceImage.gameObject.SetActive(false);
        //ロード完了したら
        Core.Base.MonoSingleton<AvatarManager>.instance.LoadMyFaceAvatarIcon(AvatarManager.eBaseType.female,(spr) => {
            AvatarFaceImage.sprite = spr;
            AvatarFaceImage.gameObject.SetActive(true);
            if(loadEndAction != null)loadEndAction();
        });
	}
    
	//アイコンボタンスイッチ
	public void SetIconState(bool state)
	{
		// This is also the state that IsIconState reports.
		IconButton.enabled = state;
	}


    /// <summary>
    /// ヘッダーを上に持っていく完成までの時間
    /// </summary>
    /// <param name="time"></param>
    public void SetHideHeader(float time = 1f)
    {
        // Ignores the request while a timed hide or show is still moving; a time of zero or less
        // snaps to y 230 at once without setting the flag.
        if (headerMoveFlag) return;
        if (time <= 0)
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 230);
        }
        else
        {
            headerMoveFlag = true;
            iTweenCommon.MoveTo(GetComponent<RectTransform>(), new Vector2(0, 230), time, iTween.EaseType.easeInOutSine, true, iTween.LoopType.none);
            // Clears the flag after the same time the tween takes, so the next hide or show can go
            // through.
            StartCoroutine(YieldFunction.WaitYieldFunction(time, () =>
            {
                headerMoveFlag = false;
            }));
        }
    }

    /// <summary>
    /// ヘッダーを下に持ってくる完成までの時間
    /// </summary>
    /// <param name="time"></param>
    public void SetShowHeader(float time = 1f)
    {
        // Works like SetHideHeader, but the target is y 0.
        if (headerMoveFlag) return;
        if (time <= 0)
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }
        else
        {
            headerMoveFlag = true;
            iTweenCommon.MoveTo(GetComponent<RectTransform>(), new Vector2(0, 0), time, iTween.EaseType.easeInOutSine, true, iTween.LoopType.none);
            StartCoroutine(YieldFunction.WaitYieldFunction(time, () =>
            {
                headerMoveFlag = false;
            }));
        }
    }

    /// <summary>
    /// ハート加算
    /// </summary>
    /// <param name="value"></param>
    public void AddEffectLoveGauge(float value)
    {
        // Recomputes the gauge as Reload does, but adds value to the fetched favorability before
        // dividing; for example, 200 plus 40 over 400 gives 0.45. This method only sets the
        // slider.
        List<CIMstCharacter> mastCharaList = DataControllerBase.GetMasterCharacter(this, null);

        {
            CUser request = new CUser();
            request.getMainCharacter(this, (CIUserCharacter result) =>
            {
                //マスターデータと一致するキャラクター取得
                CIMstCharacter mastChara = mastCharaList.Find(a => a.id == result.id);
                {
                    if (mastChara == null || mastChara.happy_favorability == 0)
                    {
                        LoveGaugeSlider.value = 0;
                    }
                    else
                    {
                        float val = (float)(result.favorability + value) / (float)mastChara.happy_favorability * 0.75f;
                        LoveGaugeSlider.value = Mathf.Clamp01(val);
                    }
                }
            });
        }
    }
}
