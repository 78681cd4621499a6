/*
 * Runs an event shop screen whose items are shown as bought or buyable. It loads the event's shop
 * items in ascending shop_id order, clones one button per item, and grays out and disables those
 * that CheckItemBought reports as bought. What counts as bought depends on ext_type: 2 or 3 check
 * the user's set reward, 4 checks a once-only shop condition, and any other type is never treated
 * as bought. Tapping an item fills the shared popup through SetBuyItemStatus and opens it with
 * OpenBuyItemPopup, whose OK button runs BuyItem; after a purchase the profile and every button
 * are rechecked and the popup becomes a result view. Start can also open an item's popup directly
 * when ShopJewelScene returns a matching shop id.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Collections;
using Core.Sound;

public class EventBuySpecialItemOnlyManager : EventSceneManagerBase
{
    /// <summary>
    /// Path looked up under each cloned item button for its price Text.
    /// </summary>
    private const string ItemBasePricePath = "BtnBuyItem/Price";

    /// <summary>
    /// Optional sprite for bought items; when it is unset, the first child's image is tinted with
    /// GrayOutColor instead.
    /// </summary>
    public Sprite BtnGrayOut;

    /// <summary>
    /// Shared request object. Start creates it before GetShopData uses it, and GetUserProfile
    /// replaces it on every call.
    /// </summary>
    private CEvent cEvent;

    [SerializeField]
    BuyItemObject BuyItemBase;

    /// <summary>
    /// The single purchase popup, filled as a confirmation by SetBuyItemStatus and as a result by
    /// SetResultStatus.
    /// </summary>
    [SerializeField]
    BuyPopupObject BuyPopupBase;

    [Serializable]
    class BuyItemObject
    {
        public Button BtnMenu;
        public GameObject BtnBuyItemBase;
        public GameObject BtnBuyItem;
        public Button BtnAboutEvent;
    }

    [Serializable]
    public class BuyPopupObject
    {
        public EventPopupUI PopupObject;
        public Image ImgItem;
        public Text TxtValue1;
        public Text Value1;
        public Text TxtValue2;
        public Text Value2;
        public Text TxtTopMessage;
        public Text TxtBottomMessage;
        public Button BtnBuy;
        public Button BtnClose;
    }

    public EventPopupUI PopUpCaution;
    public Text TxtCaoution;

    /// <summary>
    /// Most recent popup from OpenTemplate; OK listeners go on its first OK button.
    /// </summary>
    private EventPopupUI Popup;

    //購入するアイテム画像リスト
    public List<Sprite> ImgItemBaseList;

    //購入ポップアップ画像リスト
    public List<Sprite> ImgItemList;

    /// <summary>
    /// Opaque 67 percent gray tint for the bought state.
    /// </summary>
    private Color GrayOutColor = new Color(0.67f, 0.67f, 0.67f, 1f);
    /// <summary>
    /// Black at 34 percent alpha, used only on the first grandchild image of a bought button.
    /// </summary>
    private Color GrayOutColor2 = new Color(0f, 0f, 0f, 0.34f);


    //アイテムボタンリスト
    private List<GameObject> ItemBtnList = new List<GameObject>();

    /// <summary>
    /// Items in ascending shop_id order; index i matches ItemBtnList, ImgItemList and
    /// ImgItemBaseList.
    /// </summary>
    private List<CIMstShop> SetItemList = new List<CIMstShop>();

    /// <summary>
    /// NEED_JEWEL and HAVE_JEWEL are 1 and 2 here, the reverse of
    /// EventBuySpecialItemManager.TEXT_ID, so each screen's text list must follow its own enum.
    /// </summary>
    public enum TEXT_ID
    {
        UNIT = 0,                   // 通貨単位
        NEED_JEWEL = 1,             // オブジェガチャ必要ジュエル
        HAVE_JEWEL = 2,             // 所持ジュエル
        BUY_CONFILM = 3,            // 購入確認メッセージ
        USE_JEWEL = 4,              // 所持ジュエル
        BUY_END = 5,                // 購入完了メッセージ
        CAUTION = 6,                // ご注意ください
        BUY_MESSAGE1 = 7,           // 配布終了メッセージ
        BUY_MESSAGE2 = 8,           // 配布期間メッセージ
        RESULT_MESSAGE = 9,         // 配布済メッセージ

        NUM
    }

    //ユーザプロファイル取得用
    private CIUserProfile UserProfile;

    //連打チェック用
    private bool m_TouchFlag = false;

    // イベント初期化
    void Start()
    {
        // Runs ahead of SetButtonAction, which reads m_TextList.
        InitText();

        m_TouchFlag = false;

        // Must exist before GetShopData calls through it.
        cEvent = new CEvent();

        GetShopData();

        GetUserProfile();

        //	ボタンにアクションを割り当てる
        SetButtonAction();

        // Looks for a shop id returned through ShopJewelScene. If it matches a loaded item, that
        // item's confirm popup opens at once.
        int JumpShopId = 0;
        if (ShopJewelScene.GetShopReturnParam<int>(ref JumpShopId) == true)
        {
            for (int i = 0; i < SetItemList.Count; i++)
            {
                if (SetItemList[i].shop_id == JumpShopId)
                {
                    // Set before opening, so other taps are refused until the popup's close
                    // callback clears it.
                    m_TouchFlag = true;
                    // Index i serves both ImgItemList and SetItemList, which rely on the same
                    // order.
                    SetBuyItemStatus(BuyPopupBase, ImgItemList[i], SetItemList[i]);
                    OpenBuyItemPopup(SetItemList[i]);
                    // Stops at the first match; with no match nothing opens and m_TouchFlag stays
                    // false.
                    break;
                } 
            }
        }
    }

    //自分のユーザープロファイル取得
    public void GetUserProfile()
    {
        // A fresh CEvent per call also replaces the field that later shop and check calls use.
        cEvent = new CEvent();
        cEvent.getUserProfile(
            this,
            (result) =>
            {
                // BuyItem and both popup fillers read paid_stone plus free_stone from here.
                UserProfile = result;
            }
        ); 
    }

    //イベントショップデータ取得
    public void GetShopData()
    {   
        // The callback replaces SetItemList with the server's list for the current entry event.
        cEvent.GetEventSetItem(
            this,
            EventManagerTypeB.instance.NowEntryEvent, 
            22, 
            0,
            (List<CIMstShop> result) =>
            {
                SetItemList = result;
            }
        );

        // Only sorted, not trimmed, so ImgItemList and ImgItemBaseList need at least as many
        // sprites as SetItemList has items.
        SetItemList.Sort((x, y) => x.shop_id.CompareTo(y.shop_id));

        Debug.Log("SetItemList ; " + SetItemList.Count.ToString());
    }

    //ボタンにアクションを割り当てる
    void SetButtonAction()
    {
        //献上メニューへ戻る
        BuyItemBase.BtnMenu.onClick.AddListener
        (delegate ()
            {
                if (CommonUtils.CheckMultiTap(ref m_TouchFlag) == false)
                {
                    return;
                }

                SoundManager.instance.sePlay(SEID.BUTTON_OK);

                // The flag is cleared at once here rather than by a close callback.
                UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIGrobalMenu, UIPartsManager.GrobalType.Normal);
                m_TouchFlag = false;
            }
        );
        
        // Count advances with SetItemList to pick each clone's sprites.
        int Count = 0;
        SetItemList.ForEach
        (
            delegate(CIMstShop obj) 
            {
                // The template here is a plain GameObject, cloned as is.
                GameObject ItemBase = (GameObject)Instantiate(BuyItemBase.BtnBuyItem);
                // Copied into a per-item local so the listener keeps this item's sprite after
                // Count moves on.
                Sprite ItemImg = ImgItemList[Count];
                ItemBtnList.Add(ItemBase);
                ItemBase.transform.SetParent(BuyItemBase.BtnBuyItemBase.transform, false);

                // The Button sits on the clone itself; the price Text and the bought styling are
                // found beneath it.
                Button ItemButton = ItemBase.transform.GetComponent<Button>();

                // Bought items never get a click listener; unbought ones fill and open the confirm
                // popup.
                if (CheckItemBought(obj.shop_id, obj.ext_type) == false)
                {
                    ItemButton.onClick.AddListener
                    (
                        delegate ()
                        {
                            if (CommonUtils.CheckMultiTap(ref m_TouchFlag) == false)
                            {
                                return;
                            }
                            SoundManager.instance.sePlay(SEID.BUTTON_OK);
                            SetBuyItemStatus(BuyPopupBase, ItemImg, obj);

                            OpenBuyItemPopup(obj);
                        }
                    );
                }
                else
                {
                    //購入済みならボタンをグレーに
                    Transform ItemBaseChild = ItemBase.transform.GetChild(0);

                    // Swaps in the bought sprite when one is assigned, otherwise falls back to
                    // tinting.
                    if (BtnGrayOut != null)
                    {
                        ItemBaseChild.GetComponent<Image>().sprite = BtnGrayOut;
                    }
                    else
                    {
                        ItemBaseChild.GetComponent<Image>().color = GrayOutColor;
                    }
                    
                    // These lookups need the first child to have at least three children: images
                    // at 0 and 1 and a Text at 2.
                    ItemBaseChild.transform.GetChild(0).GetComponent<Image>().color = GrayOutColor2;
                    ItemBaseChild.transform.GetChild(1).GetComponent<Image>().color = GrayOutColor;
                    ItemBaseChild.transform.GetChild(2).GetComponent<Text>().color = GrayOutColor;
                    // Disabling the Button stops clicks while the grayed button stays visible.
                    ItemButton.enabled = false;
                }
                
                //Itembaseの画像の設定
                ItemBase.GetComponent<Image>().sprite = ImgItemBaseList[Count];

                //Itembaseの下の価格
                Text ItemBasePrice = ItemButton.transform.FindChild(ItemBasePricePath).GetComponent<Text>();

                // Places money into the UNIT format string as the price label.
                ItemBasePrice.text = string.Format(m_TextList[(int)TEXT_ID.UNIT].text, obj.money);

                // Shows the clone, whatever active state it took from the template.
                ItemBase.SetActive(true);

                Count++;
            }
        );

        //ご注意ください
        BuyItemBase.BtnAboutEvent.onClick.AddListener
        (
            delegate ()
            {
                if (CommonUtils.CheckMultiTap(ref m_TouchFlag) == false)
                {
                    return;
                }

                SoundManager.instance.sePlay(SEID.BUTTON_OK);

                EventManagerTypeB.instance.OpenTemplate(PopUpCaution, PopUpCaution.GetComponent<RectTransform>().anchoredPosition3D,
               () =>
               {
                m_TouchFlag = false;
               }
               );
            }   
        );

        // Converts <br> markers in the caution text into newlines.
        TxtCaoution.text = m_TextList[(int)TEXT_ID.CAUTION].text.Replace("<br>", "\n");
        
        // Started last, after all buttons are built.
        StartCoroutine(WaitEndScene());
    }

    //グッズ購入カウントを開くとき
    void OpenBuyItemPopup(CIMstShop obj)
    {
        // Expects SetBuyItemStatus to have filled BuyPopupBase first, as both callers do; the
        // close callback clears m_TouchFlag.
        Popup = (EventPopupUI)EventManagerTypeB.instance.OpenTemplate(BuyPopupBase.PopupObject, BuyPopupBase.PopupObject.transform.GetComponent<RectTransform>().anchoredPosition3D,
        () =>
        {
            m_TouchFlag = false;
        }
        );

        // OK, behind the tap guard, runs BuyItem for this item.
        Popup.OKBtnList[0].onClick.AddListener
        (
            delegate ()
            {
                if (CommonUtils.CheckMultiTap(ref m_TouchFlag) == false)
                {
                    return;
                }
                    
                BuyItem(obj);
            }
        );
    }

    //サーバーから取得終了まで待つ
    IEnumerator WaitEndScene()
    {
        // Checks once per frame until the common asset bundle flag is set, then ends the screen
        // effect.
        while (!EventManagerTypeB.instance.CommonAssetBundleLoadFlg) { yield return null; }

        SceneManager.instance.EndScreenEffect();
    }

    //個数制限が設定されているものを再取得して購入済みならグレーにする
    public void ResetItemStatus()
    {
        // Count pairs SetItemList[i] with ItemBtnList[i], built in the same order.
        int Count = 0;
        CEvent cEvent = new CEvent();

        SetItemList.ForEach
        (
            delegate (CIMstShop obj)
            {
                GameObject ItemBase = ItemBtnList[Count];
                Button ItemButton = ItemBase.transform.GetComponent<Button>();

                // Applies the same gray styling as SetButtonAction and never restores the enabled
                // look.
                if (CheckItemBought(obj.shop_id, obj.ext_type))
                {
                    //購入済みならボタンをグレーにする
                    Transform ItemBaseChild = ItemBase.transform.GetChild(0);

                    if (BtnGrayOut != null)
                    {
                        ItemBaseChild.GetComponent<Image>().sprite = BtnGrayOut;
                    }
                    else
                    {
                        ItemBaseChild.GetComponent<Image>().color = GrayOutColor;
                    }

                    ItemBaseChild.transform.GetChild(0).GetComponent<Image>().color = GrayOutColor2;
                    ItemBaseChild.transform.GetChild(1).GetComponent<Image>().color = GrayOutColor;
                    ItemBaseChild.transform.GetChild(2).GetComponent<Text>().color = GrayOutColor;
                    ItemButton.enabled = false;
                }

                Count++;
            }
        );
    }

    //購入処理
    public void BuyItem(CIMstShop BuyItem)
    {
        // Outside the event period the purchase stops here.
        if (EventManagerTypeB.instance.CheckEventPeriod() == false)
        {
            //イベント終了している場合は購入ポップアップ閉じる
            return;
        }

        // Example: money 500 with paid_stone 200 and free_stone 300 gives 500 > 500 false, so an
        // exact total is enough to buy.
        if (BuyItem.money > (UserProfile.paid_stone + UserProfile.free_stone))
        {
            // The item's shop_id is passed as the last argument, with null before it.
            EventManagerTypeB.instance.NotEnoughStone((int)EventManagerTypeB.PriceType.JULE,
                ()=>
                {
                    m_TouchFlag = false;
                },
                null,
                BuyItem.shop_id
            ); 
        }
        else
        {
            cEvent.buyEventItems(
                this,
                EventManagerTypeB.instance.NowEntryEvent,
                BuyItem.shop_id,
                (List<CIUserShopResultInfo> result) =>
                {
                    // A non-null result refreshes the profile, rechecks all buttons and reopens
                    // the popup as a result view.
                    if (result != null)
                    {
                        //所持ジュエル更新
                        GetUserProfile();

                        //個数制限が設定されているならチェックして購入済みならグレーにする
                        ResetItemStatus();

                        // Refills the popup object before it is opened again.
                        SetResultStatus(BuyPopupBase, BuyItem);
                        Popup = (EventPopupUI)EventManagerTypeB.instance.OpenTemplate(BuyPopupBase.PopupObject, BuyPopupBase.PopupObject.transform.GetComponent<RectTransform>().anchoredPosition3D,
                        () =>
                        {
                            m_TouchFlag = false;
                        }
                        );
                    }
                }
            );
        }
    }

    /// <summary>
    /// Fills the confirmation. The top message carries the item name, and the bottom message
    /// depends on ext_type and, for types 2 and 3, on CheckSendDate.
    /// </summary>
    public void SetBuyItemStatus(BuyPopupObject BuyPopup, Sprite ItemImg, CIMstShop BuyItem)
    {
        BuyPopup.ImgItem.sprite = ItemImg;
        
        BuyPopup.TxtValue1.text = m_TextList[(int)TEXT_ID.NEED_JEWEL].text;
        BuyPopup.Value1.text = string.Format(m_TextList[(int)TEXT_ID.UNIT].text, BuyItem.money.ToString());
        BuyPopup.TxtValue2.text = m_TextList[(int)TEXT_ID.HAVE_JEWEL].text;
        BuyPopup.Value2.text = string.Format(m_TextList[(int)TEXT_ID.UNIT].text, (UserProfile.paid_stone + UserProfile.free_stone));
        BuyPopup.TxtTopMessage.text = string.Format(m_TextList[(int)TEXT_ID.BUY_CONFILM].text.Replace("<br>", "\n"), BuyItem.name);
        //ext_typeが2か3の場合は配布可能日時を確認してメッセージを分けて表示
        if (BuyItem.ext_type == 2 || BuyItem.ext_type == 3)
        {
            // For ext_type 2 or 3, false selects BUY_MESSAGE1 and true selects BUY_MESSAGE2.
            if (CheckSendDate(BuyItem.shop_id) == false)
            {
                BuyPopup.TxtBottomMessage.text = m_TextList[(int)TEXT_ID.BUY_MESSAGE1].text.Replace("<br>", "\n");
            }
            else
            {
                BuyPopup.TxtBottomMessage.text = m_TextList[(int)TEXT_ID.BUY_MESSAGE2].text.Replace("<br>", "\n");
            }
        }
        else
        {
            // Other ext_type values, such as 4, always get BUY_MESSAGE1 without a date check.
            BuyPopup.TxtBottomMessage.text = m_TextList[(int)TEXT_ID.BUY_MESSAGE1].text.Replace("<br>", "\n");
        }
        
        // Shown here and hidden again by SetResultStatus.
        BuyPopup.BtnBuy.gameObject.SetActive(true);
    }

    /// <summary>
    /// Result view: spent money, current total, BUY_END with the item name on top and
    /// RESULT_MESSAGE below; the buy button is hidden.
    /// </summary>
    public void SetResultStatus(BuyPopupObject BuyPopup, CIMstShop BuyItem)
    {
        BuyPopup.TxtValue1.text = m_TextList[(int)TEXT_ID.USE_JEWEL].text;
        BuyPopup.Value1.text = string.Format(m_TextList[(int)TEXT_ID.UNIT].text, BuyItem.money.ToString());
        BuyPopup.TxtValue2.text = m_TextList[(int)TEXT_ID.HAVE_JEWEL].text;
        BuyPopup.Value2.text = string.Format(m_TextList[(int)TEXT_ID.UNIT].text, (UserProfile.paid_stone + UserProfile.free_stone));
        BuyPopup.TxtTopMessage.text = string.Format(m_TextList[(int)TEXT_ID.BUY_END].text.Replace("<br>", "\n"), BuyItem.name);
        BuyPopup.TxtBottomMessage.text = m_TextList[(int)TEXT_ID.RESULT_MESSAGE].text.Replace("<br>", "\n");

        BuyPopup.BtnBuy.gameObject.SetActive(false);
    }

    //交換可能日チェック
    public bool CheckSendDate(int ShopId)
    {
        // Set only inside the callback below; the method returns whatever it holds once
        // GetMasterShopSetReward returns.
        bool ReturnFlg = false;
        // Passed as the second argument to CheckDate, along with the reward's send_date.
        string ToDate = "9999-01-01 00:00:00";

        // Asks for the item's master set rewards, sorted by PARAM2_ASC.
        cEvent.GetMasterShopSetReward(
            this,
            ShopId,
            EventManagerTypeB.instance.NowEntryEvent,
            (int)EventManagerTypeB.SetRewardSortType.PARAM2_ASC,
            (List<CIMstShopSetreward> result) =>
            {
                if (result != null)
                {
                    // Only a single reward row can make this true; zero rows or several rows leave
                    // it false.
                    if ((result.Count == 1) && (Drasavio.Mathematics.CheckDate(result[0].send_date, ToDate) == true))
                    {
                        ReturnFlg = true;
                    }
                }
            }
        );

        return ReturnFlg;
    }

    //ボタンが購入済みかをチェック
    bool CheckItemBought(int ShopId, int ShopExtType)
    { 
        // Defaults to false, so ext_type values other than 2, 3 and 4 are never treated as bought.
        bool ReturnFlg = false;
        if ((ShopExtType == 2 || ShopExtType == 3))
        {
            // Types 2 and 3 count as bought when the user has any set reward record for this
            // shop_id.
            cEvent.GetUserShopSetReward(
                this,
                ShopId,
                EventManagerTypeB.instance.NowEntryEvent,
                (CIUserShopSetreward result) =>
                    {
                        if (result != null)
                        {
                            ReturnFlg = true;
                        }
                    }
            );
        }
        else if (ShopExtType == 4)
        {
            // Type 4 counts as bought when a user shop condition of kind ONCE exists.
            cEvent.GetUserShopCondition(
                this,
                ShopId,
                (int)EventManagerTypeB.ShopConditionType.ONCE,
                (CIUserShopCondition result) =>
                {
                    if (result != null)
                    {
                        ReturnFlg = true;
                    }
                }
            );
        }

        // Returns whatever the callbacks have set by the time the request call returns.
        return ReturnFlg;
    }
}
