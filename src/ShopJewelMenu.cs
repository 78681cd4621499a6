/*
 * Builds the jewel shop screen and runs the jewel purchase flow. Start loads the store list
 * (through CShop when Utiles.debug is set, otherwise from PurchaseManager) and the user profile
 * side by side, and MakeList waits on both flags before creating one button per item. A tapped
 * item goes through BuyJewel(item), which needs a registered birth year and month, works out the
 * age in SetUserAge, asks minors for guardian consent, then calls BuyJewel(item, callback) and
 * shows the result popup. ActionFlg blocks further taps from the start of a purchase until a popup
 * opens and ActionOk clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.Scene;
using Core.Base;
using Core.Atlas;

public class ShopJewelMenu : MonoBehaviour {
	/// <summary>
	/// With more items than this, the scrollbar stays visible; with this many or fewer, MakeList
	/// hides it and clamps scrolling.
	/// </summary>
	private const int max_button = 6;//ボタン数

    /// <summary>
    /// CheckAage treats any computed age below this as a minor and shows the guardian-consent
    /// popup; 20 and over goes straight to purchase.
    /// </summary>
    private const int MinorsAge = 20;						//未成年と判定される年齢の上限
	/// <summary>
	/// Index 0 on the year wheel maps to this year in GetBirthday.
	/// </summary>
	private const int StartYear = 1900;
	private const int StartMonth = 1;
	public GameObject button_obj;							// プレハブ受け取り用
    public GameObject NoItemBase;                           //アイテムがない場所を知らせるためのUI

	/// <summary>
	/// Filled by the Init callback or by GetPurchaseData; MakeList reads it only after DataFlg is
	/// true.
	/// </summary>
	private List<CIMstStore> ShopItemList;	// ジュエル情報が入ったクラス
	private CShop cUserShop;										// 情報取得用
	private CUser cUser;											// ユーザ情報
    /// <summary>
    /// Set once ShopItemList has arrived; MakeList polls it together with UserFlg, which the
    /// profile callback sets.
    /// </summary>
    private bool DataFlg;
    private bool UserFlg;
    /// <summary>
    /// Starts as an empty profile, so BirthdayCheck and GetUserjewel can run before the first fetch
    /// returns; each profile fetch replaces it.
    /// </summary>
    private CIUserProfile UserProfile = new CIUserProfile();
    private string LastScene;
    private int UserAge;                                // 自分の歳
    private int downcount;								// ポップを閉じるときに画面の連続押しを防ぐためのもの
	private bool EventOkFlg;							// ポップを閉じるときに画面の連続押しを防ぐためのもの
	/// <summary>
	/// False while SetAge is saving the birth month and reloading the profile; SetUserAge waits
	/// until it is true again, and it starts true so no wait happens when nothing is pending.
	/// </summary>
	private bool SetAgeFlg = true;
	public bool ActionFlg;                  // タップ制御
	public PopupContentBase UiDialPrefab;
	public PopupContentBase BuyResultJewel;				//購入結果

	/*
	 ------------------------------------
	 	ボタンの作り
	 ------------------------------------ 
	*/
	void Start(){

		
		//1つ前のシーン名を保存
		LastScene = CHash.Get<string>(chash_key.PREV_SCENE);

        // When Utiles.debug is set, the list comes from the server through CShop; otherwise the
        // purchasing library must be ready, or the screen shows only the no-item notice and
        // MakeList never runs.
        if (Utiles.debug) { 
            Init(true);
            StartCoroutine(MakeList());
        }else if(MonoSingleton<PurchaseManager>.instance.IsReady)//初期化が出来たかの確認
        {
            Init(false);
            MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
            StartCoroutine(MakeList());
        }
        else//初期化できてない
        {
            CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
            NoItemBase.SetActive(true);
            return;
        }
		
	}
	
	/// <summary>
	/// 一覧の作成
	/// </summary>
	/// <returns></returns>
	private IEnumerator MakeList(){
        // Polls once per frame until both the store list and the profile have arrived; if either
        // callback never fires, the list is never built.
        while (!DataFlg || !UserFlg)
        {
            yield return null;
        }
		GameObject ScrollButtonList = transform.Find ("ScrollButtonList").gameObject;
		GameObject Scrollbar = transform.Find ("Scrollbar").gameObject;

		 // count advances in step with i, so both index the same item.
		 var count = 0;

		for (var i = 0; i < ShopItemList.Count; i++){
			GameObject button = Instantiate (button_obj) as GameObject;

			button.transform.SetParent (ScrollButtonList.transform);
			button.transform.localScale = new Vector3 (1, 1, 1);
			button.transform.localPosition = new Vector3 (button.transform.localPosition.x, button.transform.localPosition.y, 0);
            button.AddComponent<ShopJewelTicketPointChecker>().ShopJewelMenu = transform.GetComponent<ShopJewelMenu>();
			GameObject button_text_obj = button.transform.Find ("Button_Text").gameObject;
			Text button_text = button_text_obj.GetComponent<Text> ();
            // The label is name, total count (paid plus free) and price; e.g. paid 100 and free 20
            // at price 980 gives the name, then "120個980円", and the branch below adds a line
            // "(100個＋おまけ20個)".
            button_text.text = ShopItemList[count].name + "\n" + string.Format("{0}個", ShopItemList[count].free_value + ShopItemList[count].paid_value) + string.Format("{0}円", ShopItemList[count].price);

            if (ShopItemList[count].free_value > 0)
            {
                button_text.text += "\n" + string.Format("({0}個＋おまけ{1}個)", ShopItemList[count].paid_value, ShopItemList[count].free_value);
            }

			GameObject ribbon_text_obj = button.transform.Find ("Ribbon_Text").gameObject;

			// Items without a comment lose both the ribbon and its text; DestroyImmediate removes
			// them from the hierarchy in the same frame.
			if (ShopItemList [count].comment == string.Empty) {
				GameObject Ribbon = button.transform.Find ("Ribbon").gameObject;
				DestroyImmediate (Ribbon);
				DestroyImmediate(ribbon_text_obj);
			} else {
				Text ribbon_text = ribbon_text_obj.GetComponent<Text> ();
				ribbon_text.text = ShopItemList [count].comment;
			}

			shop_btn_buyjewel BuyJewel = button.GetComponent<shop_btn_buyjewel> ();
			BuyJewel.SetStatus (ShopItemList [count] , gameObject.GetComponent<ShopJewelMenu>());
			count++;
            MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
		}
		// With 7 or more items the scrollbar is kept and set to 1.0; with 6 or fewer it is hidden
		// and the ScrollRect is switched to Clamped, so the list cannot be dragged past its ends.
		if (ShopItemList.Count > max_button) {
			Scrollbar.GetComponent<Scrollbar> ().value = 1.0f;
		} else {
			Scrollbar.SetActive (false);
			GetComponent<ScrollRect> ().movementType = ScrollRect.MovementType.Clamped;
		}

        // An empty list still reaches the screen-effect call below, with the no-item notice shown.
        if (ShopItemList.Count == 0)
        {
            NoItemBase.SetActive(true);
        }

        CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
	}

    /// <summary>
    /// 初期化を行います
    /// </summary>
    void Init(bool EditerFlg)
    {
        // Both flags are cleared here; MakeList is started right after Init and waits for the
        // callbacks to set them again.
        DataFlg = false;
        UserFlg = false;
        if (EditerFlg)
        {//エディタ
            cUserShop = new CShop();
            // On this path the list is taken exactly as the callback returns it, with no filtering
            // by type.
            cUserShop.getAppStoreItems(this, 1, 1, (List<CIMstStore> result) =>
            {
                ShopItemList = result;
                DataFlg = true;
                MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
            });
        }
        else
        {//課金ﾗｲﾌﾞﾗﾘ使用可能時
            StartCoroutine(GetPurchaseData());
        }

        // The profile fetch runs on either store path and sets UserFlg when it returns.
        SetProfile();
    }

    void SetProfile()
    {
        // SetAge calls through cUser, so SetProfile must have run once before any birth month can
        // be registered.
        cUser = new CUser();

        cUser.getUserProfile(this, (result) =>
        {
            UserProfile = result;
            UserFlg = true;
            MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
        });
    }

    /// <summary>
    /// 課金ﾗｲﾌﾞﾗﾘ使用時の処理
    /// </summary>
    /// <returns></returns>
    IEnumerator GetPurchaseData()
    {
        yield return null;
        MonoSingleton<PurchaseManager>.instance.GetMasterData((List<CIMstStore> result) =>
        {
            MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
            // Only entries whose type is 1 are kept; every other entry in the master data is left
            // off this screen.
            ShopItemList = result.FindAll((CIMstStore item) =>
            {
                return item.type == 1;
            });

            DataFlg = true;
        });
    }

    /// <summary>
    /// 生年月が登録されているかどうかの確認です
    /// </summary>
    /// <returns>true:登録済み、false:未登録</returns>
    public bool BirthdayCheck()
    {
        // Any non-empty payment_birthday counts as registered; its format is checked nowhere in
        // this method.
        bool CheckFlag = false;
        if (!string.IsNullOrEmpty(UserProfile.payment_birthday))
        {
            CheckFlag = true;
        }

        return CheckFlag;
    }

    public void SetAge(DateTime Birthday)
    {
        // Cleared before the server call, so a SetUserAge started right after this waits for the
        // result.
        SetAgeFlg = false;
        cUser.setPaymentBirthday(this, Birthday.Year, Birthday.Month, (bool result) =>
        {
            if (result)
            {
                cUser = new CUser();

                cUser.getUserProfile(this, (result2) =>
                {
                    // The profile is replaced before the flag is released, so SetUserAge reads the
                    // newly saved birthday.
                    UserProfile = result2;
                    SetAgeFlg = true;
                });
            }
            else
            {
                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "生年月登録エラー", "生年月の登録に失敗しました。\n再度お試しください。", null, null, null);
                // On failure the flag is released with the old profile, whose birthday is still
                // empty, so SetUserAge gives -1 and CheckAage stops.
                SetAgeFlg = true;
            }
        });
    }

	/// <summary>
	/// 自分の歳を求める
	/// </summary>
    public IEnumerator SetUserAge()
    {
        while ( !SetAgeFlg ) {
            yield return null;
        }

        if (string.IsNullOrEmpty(UserProfile.payment_birthday))
        {
            // -1 marks "no birthday"; CheckAage ends the purchase on it.
            UserAge = -1;
            yield break;
        }

        // payment_birthday is read as four year digits followed by two month digits; a shorter or
        // non-numeric string throws here.
        int UserYear = int.Parse(UserProfile.payment_birthday.Substring(0, 4));
        int UserMonth = int.Parse(UserProfile.payment_birthday.Substring(4, 2));
        DateTime UserBirthday = new DateTime(UserYear, UserMonth, 1);
        DateTime Today = DataCommon.GetNowDateTime();
        // Age is the year difference, minus one when the first of the birth month is on or after
        // today moved back that many years; e.g. born in month 5 of year Y with today in month 3
        // of year Y+20 gives 20, the birth date is later than the shifted today, so 19.
        UserAge = Today.Year - UserBirthday.Year;
        if (UserBirthday >= Today.AddYears(-UserAge))
        {
            UserAge--;
        }
        SetAgeFlg = true;
    }

    /// <summary>
    /// 自分の年齢を取得する
    /// </summary>
    /// <returns>自分の年齢</returns>
    public int GetUserAge()
    {
        return UserAge;
    }

    /// <summary>
    /// 自分の持ってるジュエルを取得する
    /// </summary>
    /// <returns>持ってるジュエル</returns>
    public int GetUserjewel()
    {
        // Paid plus free stones from the last fetched profile, which still holds pre-purchase
        // values until SetProfile returns.
        return UserProfile.paid_stone + UserProfile.free_stone;
    }

    /// <summary>
    /// ジュエルを購入
    /// </summary>
    /// <param name="ShopItemStatus">ショップのジュエル情報</param>
    /// <param name="result">購入完了後の処理</param>
    public void BuyJewel(CIMstStore ShopItemStatus , Action result)
    {
        Debug.Log("BuyJewel : " + ShopItemStatus.paid_value + " : " +ShopItemStatus.free_value);
        // With Utiles.debug set, no store purchase happens: paid jewels are granted through CDebug
        // (type argument 1), and free jewels (type argument 2) only after that succeeds.
        if (Utiles.debug)
        {//デバックのためジュエルを付与
            CDebug cDebug = new CDebug();
            cDebug.addJewel(this, 1, ShopItemStatus.paid_value, (bool result2) =>
            {//有料ジュエルの付与後
                if (result2)
                {
                    cDebug.addJewel(this, 2, ShopItemStatus.free_value, (bool result3) =>
                    {//無料ジュエルの付与後
                        if (result3)
                        {
                            // ヘッダー取得
                            UIHeader _header = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal, null);
                            // On success the header reloads, the caller's callback runs, and only
                            // then is the profile fetched again, so the callback still sees the
                            // pre-purchase totals.
                            _header.Reload(null);
                            result.Invoke();
                            SetProfile();
                        }
                        else
                        {
                            Debug.Log("error");
                            // Failure popups re-enable taps through ActionOk as soon as they open.
                            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "購入エラー", "購入エラーが発生しました。", null, null, null).OnOpenAction += () => ActionOk();
                        }
                    });
                }
                else
                {
                    Debug.Log("error");
                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "購入エラー", "購入エラーが発生しました。", null, null, null).OnOpenAction += () => ActionOk();
                }
            });
        }
        else
        {
            // Only an OK result reloads the header and runs the callback; Cancel and every other
            // result each open a popup that calls ActionOk on open.
            MonoSingleton<PurchaseManager>.instance.Purchase(ShopItemStatus, (PurchaseManager.ePurchaseResult type, string str, CIMstStore result2) =>
            {
                if (type == PurchaseManager.ePurchaseResult.OK)
                {
                    // ヘッダー取得
                    UIHeader _header = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal, null);
                    _header.Reload(null);
                    result.Invoke();
                    SetProfile();
                }
                else if (type == PurchaseManager.ePurchaseResult.Cancel)
                {
                    UIPopupWindow Error = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "購入キャンセル", "購入をキャンセルしました。", null, null, null);
                    Error.OnOpenAction += () =>
                    {
                        ActionOk();
                    };
                    //購入キャンセル処理
                }
                else
                {
                    UIPopupWindow Error = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "購入エラー", "購入エラーが発生しました。", null, null, null);
                    Error.OnOpenAction += () =>
                    {
                        ActionOk();
                    };
                    //エラー発生
                }
                
            });
        }
        
    }

    public string GetLastScene()
    {
        return LastScene;
    }

    /// <summary>
    /// タップを解除
    /// </summary>
    public void ActionOk()
    {
        //タップ制御を解除
        ActionFlg = false;

        // タップ可能にする
        mUIHeader.SetIconState(true);
    }

    private UIHeader m_UIHeader = null;
    /// <summary>
    /// Loads the header UI part on first access and reuses it for later SetIconState calls.
    /// </summary>
    private UIHeader mUIHeader
    {
        get 
        {
            if (m_UIHeader == null)
            {
                m_UIHeader = (UIHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal, null);
            }

            return m_UIHeader;
        }
    }

    public void BuyJewel(CIMstStore ShopItemStatus)
    {
        // Taps are ignored while a purchase is in progress or a scene change is under way;
        // ActionOk clears the flag when the next popup opens.
        if (!ActionFlg && !CachedMonoSingleton<SceneManager>.instance.IsChange)
        {
            //タップ制御を開始
            ActionFlg = true;

            // タップ不可にする
            mUIHeader.SetIconState(false);

            Dial dialpre = UiDialPrefab.GetComponent<Dial>();                                                                               // 生年月入力Window
            //生年月入力Window
            dialpre.SetText("未成年者保護法のため、生年月が未登録のユーザー様に対し、「運命の恋をしたオトナたち」では生年月の確認させて頂いております。\n登録された情報は運営チーム以外に通知されることは有りませんので、正確な情報の登録をお願い致します。");
            if (!BirthdayCheck())
            {//生年月が未登録の場合	
                // Without a registered birthday, a dial popup collects year and month; its OK
                // handler registers them and starts the age check, which waits on SetAgeFlg for
                // the registration.
                var BirthdayPopup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "生年月登録", string.Empty, UiDialPrefab, () =>
                {
                    DateTime Birthday = GetBirthday(GameObject.Find("UIDial(Clone)"));//UIDialから誕生日を取得

                    // A year of 1 is turned away with an error popup; any other year is sent to
                    // SetAge.
                    if (Birthday.Year != 1)
                    {//登録が可能な日付の場合（1以外は仮日付）
                        SetAge(Birthday);
                        // SetAge has already cleared SetAgeFlg, so CheckAage waits for the server
                        // result before reading the profile.
                        StartCoroutine(CheckAage(ShopItemStatus));
                    }
                    else
                    {
                        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "生年月登録エラー", "未来の生年月は登録することが出来ません。\n再度ご入力をよろしくお願いいたします。", null, null, null);
                    }

                    return true;
                }, null);

                BirthdayPopup.OnOpenAction += () =>
                {
                    ActionOk();
                };

                // The template's two buttons are relabelled: child 0 as cancel, child 1 as
                // register.
                GameObject button = BirthdayPopup.transform.FindChild("Button/Button").gameObject;
                button.transform.GetChild(0).FindChild("Text").GetComponent<Text>().text = "キャンセル";
                button.transform.GetChild(1).FindChild("Text").GetComponent<Text>().text = "登録";
            }
            else
            {//生年月が登録済みの場合
                StartCoroutine(CheckAage(ShopItemStatus));
            }
        }
    }

    private IEnumerator CheckAage(CIMstStore ShopItemStatus)
    {
        // Runs SetUserAge to completion first, so the age tested below is current.
        yield return StartCoroutine(SetUserAge());

        if (GetUserAge() == -1)
        {//未登録
            // With no birthday the purchase ends here, and no popup is shown.
            yield break;
        }

        if (GetUserAge() < MinorsAge)
        {//自分が未成年の場合
            // Minors see a consent popup; only its OK starts the purchase, its cancel just closes,
            // and taps are re-enabled when it opens.
            UIPopupWindow content = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "未成年者様ご確認", string.Format("{0}を購入します。\n購入する際は、必ず保護者の方の同意を得てご購入下さい。\nこの画面は、お客様がご登録頂いた生年月で20歳をお迎えになる誕生月まで、ご購入の歳に毎回表示されます。\n保護者の同意を得て購入に進む場合は「ＯＫ」ボタンを、そうでない場合は「キャンセル」ボタンをタップして下さい。"
                , "ジュエル"), null, () =>
                {
                    BuyJewel(ShopItemStatus, () =>
                    {
                        ResultBuy(ShopItemStatus);
                    });
                    return true;
                }, () =>
                {
                    return true;
                });

            content.OnOpenAction += () =>
            {
                ActionOk();
            };

            GameObject button = content.transform.FindChild("Button/Button").gameObject;
            button.transform.GetChild(0).FindChild("Text").GetComponent<Text>().text = "キャンセル";
            button.transform.GetChild(1).FindChild("Text").GetComponent<Text>().text = "OK";
        }
        else
        {//自分が20以上
            // Ages 20 and over go straight to the store purchase, with ResultBuy as the success
            // callback.
            BuyJewel(ShopItemStatus, () =>
            {
                ResultBuy(ShopItemStatus);
            });
        }
    }

    private void ResultBuy(CIMstStore ShopItemStatus)
    {
        // Before and after counts come from the profile that has not yet been refreshed: e.g. 100
        // owned and an item of 50 paid plus 10 free shows 100, then 160.
        BuyResultJewel.GetComponent<ShopJewelTicketUI>().SetResult("ジュエル", GetUserjewel(), GetUserjewel() + ShopItemStatus.paid_value + ShopItemStatus.free_value);
        UIPopupWindow Error = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "購入完了", string.Empty, BuyResultJewel , null, null);
        Error.OnOpenAction += () =>
        {
            ActionOk();
        };
        // The extra button depends on the scene recorded at Start: from _Shop it returns there,
        // from the four listed shop and gacha scenes it goes back to that scene, and from any
        // other scene only the close button is added.
        string Scene_Name = GetLastScene();
        if (Scene_Name == "_Shop")
        {
            Error.addCancelButton("閉じる", 0, 0, null);
            Error.addButton("Shopに\n戻る", AtlasTable._Common.ecommon.common_btn_m_red, 0, (int)UICommonButton.COLOR.RED, () =>
            {
                CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Shop, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
                return true;
            });
        }
        else
        {
            Error.addCancelButton("閉じる", 0, 0, null);
            switch (Scene_Name)
            {
                case "_ShopAvatar":
                    Error.addButton("さっそく\n使用する", AtlasTable._Common.ecommon.common_btn_m_red, 0, (int)UICommonButton.COLOR.RED, () =>
                    {
                        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._ShopAvatar, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
                        return true;
                    });
                    break;
                case "_ShopInterior":
                    Error.addButton("さっそく\n使用する", AtlasTable._Common.ecommon.common_btn_m_red, 0, (int)UICommonButton.COLOR.RED, () =>
                    {
                        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._ShopInterior, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
                        return true;
                    });
                    break;
                case "_ShopItem":
                    Error.addButton("さっそく\n使用する", AtlasTable._Common.ecommon.common_btn_m_red, 0, (int)UICommonButton.COLOR.RED, () =>
                    {
                        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._ShopItem, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
                        return true;
                    });
                    break;
                case "_Gacha":
                    Error.addButton("さっそく\n使用する", AtlasTable._Common.ecommon.common_btn_m_red, 0, (int)UICommonButton.COLOR.RED, () =>
                    {
                        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Gacha, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
                        return true;
                    });
                    break;
            }
        }
    }

    /// <summary>
    /// UIDialの誕生日から生年月を取得
    /// </summary>
    /// <param name="Content">UIDialを作ったときの親GameObject</param>
    /// <returns>生年月DateTime型の日付を返します。</returns>
    private DateTime GetBirthday(GameObject Content)
    {
        // The dial children are found by fixed path names under the given object.
        Transform Dial_Year = Content.transform.FindChild("Dial_Year");
        Transform Content_Year = Dial_Year.FindChild("Dial/Content");
        int year = 0;

        Vector2 anchoredPosition = Content_Year.GetComponent<RectTransform>().anchoredPosition;
        // The wheel content's offset is divided by 57 and rounded to the nearest index; y = 100
        // gives 1.75, plus 0.5 truncates to 2, so year 1902.
        float sy = anchoredPosition.y / 57;
        year = (int)(sy + 0.5f) + StartYear;
        Transform Dial_Month = Content.transform.FindChild("Dial_Month");
        Transform Content_Month = Dial_Month.FindChild("Dial/Content");
        int month = 0;
        sy = Content_Month.GetComponent<RectTransform>().anchoredPosition.y / 57;
        // The month wheel uses the same divisor but starts at 1: y = 0 gives month 1, y = 570
        // gives month 11.
        month = (int)(sy + 0.5f) + 1;

        Debug.Log(year + " 年 " + month + " 月 ");
        DateTime Birthday = new DateTime(year, month, 1);
        return Birthday;     
    }
}
