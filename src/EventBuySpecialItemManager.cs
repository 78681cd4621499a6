/*
 * Runs an event shop screen. On start it loads the event's shop items, trims them to as many as
 * there are button images, clones one buy button per item and wires up the menu, episode, caution
 * and purchase buttons. Each item button asks the server whether the user already has a set reward
 * for that shop_id: items with one are tinted gray and disabled, and the others open a confirm
 * popup whose OK button runs BuyItem. BuyItem checks the event period and the paid plus free stone
 * total, buys, then refreshes the profile and button states and reuses the same popup to show the
 * result. Every handler shares m_TouchFlag to refuse repeated taps, and popup close callbacks
 * clear it. Update separately keeps the left and right arrows of a banner dial in step with the
 * dial's index.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using System;
using Core.Sound;

public class EventBuySpecialItemManager : EventSceneManagerBase
{
    /// <summary>
    /// Child path, relative to each cloned item button, of the Text that shows the item's price.
    /// </summary>
    private const string ItemBasePricePath = "PriceBase/Price";

    /// <summary>
    /// Shared request object for server calls. Start creates it before GetShopData calls through
    /// it, and GetUserProfile replaces it with a new instance on every call.
    /// </summary>
    private CEvent cEvent;

    /// <summary>
    /// Scene references for the menu button, the item button template, the parent that the clones
    /// go under, and the caution and episode buttons.
    /// </summary>
    [SerializeField]
    BuyItemObject BuyItemBase;

    /// <summary>
    /// The single purchase popup. SetBuyItemStatus fills it as a confirmation and SetResultStatus
    /// refills it as a result.
    /// </summary>
    [SerializeField]
    BuyPopupObject BuyPopupBase;

    [Serializable]
    class BuyItemObject
    {
        public Button BtnMenu;
        public GameObject BtnBuyItemBase;
        public Button BtnBuyItem;
        public Button BtnAboutEvent;
        public Button BtnBuyEpisode;
    }

    [Serializable]
    public class BuyPopupObject
    {
        public EventPopupUI PopupObject;
        public Image ImgItem;
        public Text TxtPrice;
        public Text TxtValue1;
        public Text Value1;
        public Text TxtValue2;
        public Text Value2;
        public Text TxtBottomMessage;
        public Button BtnBuy;
        public Button BtnClose;
    }

    /// <summary>
    /// Popup offering the episode purchase; its OK button changes to the event story scene.
    /// </summary>
    public EventPopupUI PopUpJumpToBuyEpisode;
    public EventPopupUI PopUpCaution;
    /// <summary>
    /// Filled once in SetButtonAction from the CAUTION text, with &lt;br&gt; turned into line
    /// breaks.
    /// </summary>
    public Text TxtCaoution;

    /// <summary>
    /// Most recent popup returned by OpenTemplate; OK listeners are added to its first OK button.
    /// </summary>
    private EventPopupUI Popup;

    //購入するアイテム画像リスト
    public List<Sprite> ImgItemBaseList;

    //購入ポップアップ画像リスト
    public List<Sprite> ImgItemList;

    /// <summary>
    /// Tint for bought items: 67 percent gray, fully opaque. It is applied to the button image and
    /// to its first child's image.
    /// </summary>
    private Color GrayOutColor = new Color(0.67f, 0.67f, 0.67f, 1f);

    //アイテムボタンリスト
    private List<GameObject> ItemBtnList = new List<GameObject>();

    /// <summary>
    /// Shop items shown on this screen, in ascending shop_id order after GetShopData. Index i lines
    /// up with ItemBtnList[i], ImgItemBaseList[i] and ImgItemList[i].
    /// </summary>
    private List<CIMstShop> SetItemList = new List<CIMstShop>();

    //ユーザプロファイル取得用
    private CIUserProfile UserProfile;

    //連打チェック用
    private bool m_TouchFlag = false;

    /// <summary>
    /// Indexes into the m_TextList inherited from EventSceneManagerBase. UNIT is used as a format
    /// string with the amount as its single argument, and NUM is the number of entries before it.
    /// </summary>
    public enum TEXT_ID
    {
        UNIT = 0,                   // 通貨単位
        HAVE_JEWEL = 1,             // 所持ジュエル
        NEED_JEWEL = 2,             // 必要ジュエル
        BUY_CONFILM = 3,            // 購入確認メッセージ
        USE_JEWEL = 4,              // 所持ジュエル

        BUY_END = 5,                // 購入完了メッセージ

        CAUTION = 6,                // ご注意ください

        NUM
    }

    /// <summary>
    /// Number of pages on the lower banner dial; the right arrow hides once HorizontalId reaches
    /// this value minus one.
    /// </summary>
    public int _max_under_banner_num;
    /// <summary>
    /// CheckUnderBannerDial uses index 0 as the left arrow and index 1 as the right arrow, so at
    /// least two entries are needed.
    /// </summary>
    public GameObject[] _under_arrow_icon;
    public DialRect _under_banner_dial;

    /// <summary>
    /// Last HorizontalId seen, so Update refreshes the arrows only when the dial has moved.
    /// </summary>
    int m_PrevUnderIndex = 0;

    // イベント初期化
    void Start()
    {
        // Runs ahead of SetButtonAction, which formats prices and messages from m_TextList.
        InitText();

        m_TouchFlag = false;

        // Must exist before GetShopData, which calls through this field.
        cEvent = new CEvent();

        GetShopData();

        // BuyItem and SetBuyItemStatus read the stone totals from the UserProfile this fetch
        // stores.
        GetUserProfile();

        //	ボタンにアクションを割り当てる
        SetButtonAction();

        m_PrevUnderIndex = _under_banner_dial.HorizontalId;
        // Sets the arrows once for the starting page; after this, Update calls it only on a
        // change.
        CheckUnderBannerDial();
    }

    void Update()
    {
        if (m_PrevUnderIndex != _under_banner_dial.HorizontalId)
        {
            //バナーのインデックスが変わったので矢印の表示非表示を更新
            CheckUnderBannerDial();
        }
    }

    /// <summary>
    /// Example with _max_under_banner_num 3: HorizontalId 0 hides the left arrow and shows the
    /// right one, 1 shows both, and 2 hides the right arrow and shows the left one.
    /// </summary>
    void CheckUnderBannerDial()
    {
        m_PrevUnderIndex = _under_banner_dial.HorizontalId;

        if (m_PrevUnderIndex >= (_max_under_banner_num - 1))
        {
            //一番右まで来たら矢印を消す
            _under_arrow_icon[1].SetActive(false);
        }
        else
        {
            // activeInHierarchy is also false when a parent is inactive; SetActive(true) then
            // still sets the arrow's own flag.
            if (_under_arrow_icon[1].activeInHierarchy == false)
            {
                //矢印が消えているので表示する
                _under_arrow_icon[1].SetActive(true);
            }
        }

        if (m_PrevUnderIndex <= 0)
        {
            //一番左まで来たら矢印を消す
            _under_arrow_icon[0].SetActive(false);
        }
        else
        {
            if (_under_arrow_icon[0].activeInHierarchy == false)
            {
                //矢印が消えているので表示する
                _under_arrow_icon[0].SetActive(true);
            }
        }
    }

    //自分のユーザープロファイル取得
    public void GetUserProfile()
    { 
        // A fresh CEvent is made on each call, which also swaps the field that later shop calls
        // use.
        cEvent = new CEvent();
        cEvent.getUserProfile(
            this,
            (result) =>
            {
                // BuyItem and both popup fillers read paid_stone plus free_stone from this
                // profile.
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

        //shop_idの降順で並び替えて　指定個数分削除して昇順に戻す
        SetItemList.Sort((x, y) => y.shop_id.CompareTo(x.shop_id));
        // Keeps as many items as there are base images, choosing the highest shop_ids. For ids 3,
        // 1, 5, 2 and two images, the descending sort gives 5, 3, 2, 1, GetRange keeps 5 and 3,
        // and the final sort leaves 3, 5.
        int ReturnCount = ImgItemBaseList.Count;
        // GetRange throws if SetItemList holds fewer entries than ImgItemBaseList, so the server
        // list must be at least that long.
        SetItemList = SetItemList.GetRange(0, ReturnCount);
        SetItemList.Sort((x, y) => x.shop_id.CompareTo(y.shop_id));
    }

    //ボタンにアクションを割り当てる
    void SetButtonAction()
    {
        //献上メニューへ戻る
        BuyItemBase.BtnMenu.onClick.AddListener
        (
            delegate () 
            {
                // Each handler goes on only when CommonUtils.CheckMultiTap, given m_TouchFlag by
                // reference, returns true; close callbacks clear the flag again.
                if (CommonUtils.CheckMultiTap(ref m_TouchFlag) == false)
                {
                    return;
                }
                SoundManager.instance.sePlay(SEID.BUTTON_OK);

                // The callback clears m_TouchFlag when the header menu finishes.
                EventManagerTypeB.instance.EventHeaderMenu(
                    1,
                    () =>
                    {
                        m_TouchFlag = false;
                    }
                );
            }
        );

        // Count advances in step with SetItemList, so each clone takes the sprites at its own
        // index.
        int Count = 0;
        SetItemList.ForEach
        (
            delegate(CIMstShop obj) 
            {
                GameObject ItemBase = (GameObject)Instantiate(BuyItemBase.BtnBuyItem.gameObject);
                // Read now into a per-item local so the listeners below, which run later, keep
                // this item's sprite instead of reading ImgItemList with Count after it has moved
                // on.
                Sprite ItemImg = ImgItemList[Count];
                ItemBtnList.Add(ItemBase);
                // Passing false keeps the template's local layout values instead of preserving its
                // world position.
                ItemBase.transform.SetParent(BuyItemBase.BtnBuyItemBase.transform, false);
                // The click listener is attached only from this callback. A null result leaves the
                // item buyable; any record tints the item and disables its Button.
                cEvent.GetUserShopSetReward(
                    this,
                    obj.shop_id,
                    EventManagerTypeB.instance.NowEntryEvent,
                    (CIUserShopSetreward result) =>
                    {
                        if (result == null)
                        {
                            //個数制限が0ならば購入開始
                            ItemBase.GetComponent<Button>().onClick.AddListener
                            (
                                delegate ()
                                {
                                    if (CommonUtils.CheckMultiTap(ref m_TouchFlag) == false)
                                    {
                                        return;
                                    }

                                    SoundManager.instance.sePlay(SEID.BUTTON_OK);

                                    // Fills the shared popup as a confirmation before it opens.
                                    SetBuyItemStatus(BuyPopupBase, ItemImg, obj);
                                    Popup = (EventPopupUI)EventManagerTypeB.instance.OpenTemplate(BuyPopupBase.PopupObject, BuyPopupBase.PopupObject.transform.GetComponent<RectTransform>().anchoredPosition3D,
                                    () =>
                                    {
                                        m_TouchFlag = false;
                                    }
                                    );

                                    // OK on the popup runs BuyItem for this item, behind the same
                                    // tap guard.
                                    Popup.OKBtnList[0].onClick.AddListener
                                    (
                                        delegate()
                                        {
                                            if (CommonUtils.CheckMultiTap(ref m_TouchFlag) == false)
                                            {
                                                return;
                                            }
                                                
                                            BuyItem(obj);
                                        }
                                    );
                                }
                            );
                            
                        }
                        else
                        {
                            //個数制限チック購入済みならボタンをグレーに
                            ItemBase.GetComponent<Image>().color = GrayOutColor;
                            // Disabling the Button component stops clicks while the object stays
                            // visible.
                            ItemBase.GetComponent<Button>().enabled = false;
                            ItemBase.transform.GetChild(0).GetComponent<Image>().color = GrayOutColor;
                        }

                    }
                );
                
                //Itembaseの画像の設定
                ItemBase.GetComponent<Image>().sprite = ImgItemBaseList[Count];

                //Itembaseの下の価格
                Text ItemBasePrice = ItemBase.transform.FindChild(ItemBasePricePath).GetComponent<Text>();

                // Places the item's money into the UNIT format string for the label under the
                // button.
                ItemBasePrice.text = string.Format(m_TextList[(int)TEXT_ID.UNIT].text, obj.money);

                // Shows the clone, whatever active state it took from the template.
                ItemBase.SetActive(true);

                Count++;
            }
        );

        //イベントストーリー購入・第6回イベント購入（2016/01/14）
        BuyItemBase.BtnBuyEpisode.onClick.AddListener
        (
            delegate ()
            {
                if (CommonUtils.CheckMultiTap(ref m_TouchFlag) == false)
                {
                    return;
                }

                SoundManager.instance.sePlay(SEID.BUTTON_OK);
                
                // Its close callback clears m_TouchFlag; OK, behind the tap guard, leaves for the
                // event story scene.
                Popup = (EventPopupUI)EventManagerTypeB.instance.OpenTemplate(PopUpJumpToBuyEpisode, PopUpJumpToBuyEpisode.GetComponent<RectTransform>().anchoredPosition3D,
                () =>
                {
                    m_TouchFlag = false;
                }
                );

                Popup.OKBtnList[0].onClick.AddListener
                (
                    delegate ()
                    {
                        if (CommonUtils.CheckMultiTap(ref m_TouchFlag) == false)
                        {
                            return;
                        }

                        EventManagerTypeB.instance.ChangeSceneToEventStoryMain();
                    }
                );
            }
        );

        //ご注意ください
        BuyItemBase.BtnAboutEvent.onClick.AddListener
        (
            delegate()
            {
                if (CommonUtils.CheckMultiTap(ref m_TouchFlag) == false)
                {
                    return;
                }

                SoundManager.instance.sePlay(SEID.BUTTON_OK);


                // The returned popup is not kept in Popup because no OK listener is needed here.
                EventManagerTypeB.instance.OpenTemplate(PopUpCaution, PopUpCaution.GetComponent<RectTransform>().anchoredPosition3D,
                () =>
                {
                    m_TouchFlag = false;
                }
                );
            }
        );

        // Converts <br> markers in the caution text into newlines for the Text component.
        TxtCaoution.text = m_TextList[(int)TEXT_ID.CAUTION].text.Replace("<br>", "\n");

        // Started last, after all buttons are built.
        StartCoroutine(WaitEndScene());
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
        // Count pairs SetItemList[i] with ItemBtnList[i], which SetButtonAction filled in the same
        // order.
        int Count = 0;
        CEvent cEvent = new CEvent();

        SetItemList.ForEach
        (
            delegate (CIMstShop obj)
            {
                GameObject ItemBase = ItemBtnList[Count];
                
                cEvent.GetUserShopSetReward(
                    this,
                    obj.shop_id,
                    EventManagerTypeB.instance.NowEntryEvent,
                    (CIUserShopSetreward result) =>
                    {
                        // Only grays buttons out: a null result leaves a button unchanged, and
                        // none is ever re-enabled here.
                        if (result != null)
                        {
                            //個数制限が設定されているならチェックして購入済みならグレーにする
                            ItemBase.GetComponent<Image>().color = GrayOutColor;
                            ItemBase.GetComponent<Button>().enabled = false;
                            ItemBase.transform.GetChild(0).GetComponent<Image>().color = GrayOutColor;
                        }
                    }
                );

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

        // Example: money 300 with paid_stone 100 and free_stone 150 gives 300 > 250, so the
        // not-enough-stone dialog opens and its callback clears m_TouchFlag.
        if (BuyItem.money > (UserProfile.paid_stone + UserProfile.free_stone))
        {
            EventManagerTypeB.instance.NotEnoughStone((int)EventManagerTypeB.PriceType.JULE,
                () =>
                {
                    m_TouchFlag = false;
                }
            );
        }
        else
        {
            // Buys the item by shop_id for the current entry event.
            cEvent.buyEventItems(
                this,
                EventManagerTypeB.instance.NowEntryEvent,
                BuyItem.shop_id,
                (List<CIUserShopResultInfo> result) =>
                {
                    // A non-null result refreshes the profile, rechecks every item button and
                    // reopens the popup as a result view.
                    if (result != null)
                    {
                        //所持ジュエル更新
                        GetUserProfile();

                        //個数制限が設定されているならチェックして購入済みならグレーにする
                        ResetItemStatus();

                        // Refills the same popup object before opening it, so the confirmation
                        // layout is replaced.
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
    /// Turns the shared popup into a confirmation. Price and needed stones come from money, held
    /// stones from paid_stone plus free_stone, and BUY_CONFILM gets the item name with &lt;br&gt;
    /// turned into line breaks; the buy button is shown.
    /// </summary>
    public void SetBuyItemStatus(BuyPopupObject BuyPopup, Sprite ItemImg, CIMstShop BuyItem)
    {
        BuyPopup.ImgItem.sprite = ItemImg;

        BuyPopup.TxtPrice.text = string.Format(m_TextList[(int)TEXT_ID.UNIT].text, BuyItem.money.ToString());
        BuyPopup.TxtValue1.text = m_TextList[(int)TEXT_ID.HAVE_JEWEL].text;
        BuyPopup.Value1.text = string.Format(m_TextList[(int)TEXT_ID.UNIT].text, (UserProfile.paid_stone + UserProfile.free_stone));
        BuyPopup.TxtValue2.text = m_TextList[(int)TEXT_ID.NEED_JEWEL].text;
        BuyPopup.Value2.text = string.Format(m_TextList[(int)TEXT_ID.UNIT].text, BuyItem.money.ToString());
        BuyPopup.TxtBottomMessage.text = string.Format(m_TextList[(int)TEXT_ID.BUY_CONFILM].text.Replace("<br>", "\n"), BuyItem.name);

        BuyPopup.BtnBuy.gameObject.SetActive(true);
    }

    /// <summary>
    /// Turns the same popup into a result view: USE_JEWEL with the spent money, HAVE_JEWEL with the
    /// current total, and BUY_END with the item name. The buy button is hidden, and ImgItem keeps
    /// the sprite that SetBuyItemStatus set.
    /// </summary>
    public void SetResultStatus(BuyPopupObject BuyPopup, CIMstShop BuyItem)
    {
        BuyPopup.TxtPrice.text = string.Format(m_TextList[(int)TEXT_ID.UNIT].text, BuyItem.money.ToString());
        BuyPopup.TxtValue1.text = m_TextList[(int)TEXT_ID.USE_JEWEL].text;
        BuyPopup.Value1.text = string.Format(m_TextList[(int)TEXT_ID.UNIT].text, BuyItem.money.ToString());
        BuyPopup.TxtValue2.text = m_TextList[(int)TEXT_ID.HAVE_JEWEL].text;
        BuyPopup.Value2.text = string.Format(m_TextList[(int)TEXT_ID.UNIT].text, (UserProfile.paid_stone + UserProfile.free_stone));
        BuyPopup.TxtBottomMessage.text = string.Format(m_TextList[(int)TEXT_ID.BUY_END].text.Replace("<br>", "\n"), BuyItem.name);

        BuyPopup.BtnBuy.gameObject.SetActive(false);
    }
}
