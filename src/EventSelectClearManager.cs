/*
 * Drives the event-clear screen, where the player picks the happy or normal ending or raises their
 * score toward the happy ending. Start reads the entered event id, fills the labels and score
 * state, then LoadIcon fetches the vitality item's icon and only afterwards wires the buttons and
 * ends the screen effect. Every button handler goes through MainAction, which blocks further input
 * and the header menu until a popup's open hook calls ActionOk. BuyScoreUpItem chains several
 * server requests, checks the jewel or star balance, buys and uses score items, then shows a
 * before-and-after result and refreshes the panel through GetUserProfile.
 */
using Core;
using Core.Scene;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventSelectClearManager : EventSceneManagerBase
{
    /// <summary>
    /// Indexes into m_TextList, so the order of members must match the order of the loaded text
    /// entries; NUM is the count, not a text.
    /// </summary>
    public enum TEXT_ID
    {
        UNIT,                           //単位
        SELECT_ENDING,                  //エンディング選択
        GO_HAPPY,                       //ハッピーエンドへ進む
        GO_NORMAL,                      //ノーマルエンドへ進む
        TOTAL_SCORE,                    //評価点
        TO_HAPPY_END,                   //ハッピーエンドまであと
        TO_NORMAL_END,                  //ノーマルエンドまで進める
        END_CAUTION,                    //一度選択したエンディングは、後から変更ができません。
        BUY_ITEM,                       //を購入する
        GO_SHOP,                       //ショップへ行く
        GO_JEWEL_SHOP,                       //ジュエルショップへ行く
        GO_STAR_SHOP,                       //スターショップへ行く
        GO_EVENT_GAME,                  //ランキングゲームで評価を上げる
        BUY_ITEM_Q,                     //を購入しますか？
        LACK_JEWEL,                     //所持ジュエルが足りないため、エンディング
        BUY_JEWEL,                      //を購入できません。ジュエルを購入しますか？
        LACK_MONEY,                     //所持スターが足りないため、エンディング
        ADD_BUY_ITEM,                   //は不足分が表示され、設定したとおりの個数表示はされません。
        JEWEL,                          //ジュエル
        STAR,                           //スター
        MISSION_TITLE,                 //完了した後の説明のリンク文
        ERROR,                          //完了お知らせ文
        NUM,
    }

    /// <summary>
    /// Inspector-assigned parts of the happy-end panel; GetUserProfile chooses which of the two
    /// happy-end buttons is visible, and SetButtonAction wires the active one.
    /// </summary>
    [Serializable]
    private class HappyEndObject
    {
        public GameObject BaseObject;
        public Image HappyEndImg;
        public Text TxtTotalScore;
        public Text TxtToHappyEnd;
        public Button BtnEventGame;
        public Button BtnBuyScoreItem;
        public Button BtnHappyEndActive;
        public Button BtnHappyEndNotActive;
    }

    /// <summary>
    /// Inspector-assigned parts of the normal-end panel; SetButtonAction always shows the active
    /// normal-end button and hides the inactive one.
    /// </summary>
    [Serializable]
    private class NormalEndObject
    {
        public GameObject BaseObject;
        public Image Character;
        public Text TxtNormalEnd1;
        public Text TxtNormalEnd2;
        public Button BtnNormalEndActive;
        public Button BtnNormalEndNotActive;
    }

    [SerializeField] private HappyEndObject HappyEndBase;
    [SerializeField] private NormalEndObject NormalEndBase;
    int HappyEndEpisodeId;
    int NomalEndEpisodeId;
    CEvent cEvent;
    int NowEntryEventId;
    /// <summary>
    /// Points still needed for the happy ending, read from EventManager; zero or below means the
    /// happy ending can be chosen.
    /// </summary>
    int ToHappyEndPoint;
    /// <summary>
    /// Filled by the GetEventUser callback in GetUserProfile and passed as the starting total to
    /// the purchase popup.
    /// </summary>
    int UserGamePoint;
    /// <summary>
    /// Filled by the same callback; SetButtonAction uses it minus one as an index into both sprite
    /// lists.
    /// </summary>
    int MainCharacterId;
    /// <summary>
    /// Thumbnail of the vitality item, set in LoadIcon before the buttons are wired and later shown
    /// in the purchase popup.
    /// </summary>
    Sprite ItemIcon;
    public BuyItemUI buyItemUI;
    public UseItemUI GameUseItemUI;
    public CommonPopUp CommonPop;
    /// <summary>
    /// Prefab carrying EventShopInfoPop, instantiated into the result popup after items are used;
    /// its Height temporarily enlarges GameUseItemUI.
    /// </summary>
    public GameObject InfoPop;
    public Sprite OkButton;

    [SerializeField] public Sprite[] ClearSpriteList;
    [SerializeField] public Sprite[] MiniCharaSpriteList;
    private UIEventHeader m_UIHeader;
    /// <summary>
    /// Loads the event header on first access and caches it; the setter discards any assigned
    /// value.
    /// </summary>
    private UIEventHeader mUIHeader
    {
        get
        {
            if (m_UIHeader == null)
            {
                m_UIHeader = (UIEventHeader)Core.Base.CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIEventHeader, UIPartsManager.GrobalType.Normal);
            }

            return m_UIHeader;
        }
        set { }
    }
    /// <summary>
    /// InitText runs first, and the text lookups in SetText and GetUserProfile come after it;
    /// NowEntryEventId is read before GetUserProfile because its event user request needs the id.
    /// </summary>
    void Start()
    {
        InitText();
        cEvent = new CEvent();
        NowEntryEventId = Core.Base.CachedMonoSingleton<EventManager>.instance.NowEntryEvent;
        SetText();
        GetUserProfile();
        StartCoroutine(LoadIcon());
    }

    /// <summary>
    /// True while a button action is in progress; set by MainAction and cleared by ActionOk.
    /// </summary>
    bool ActionFlg;
    /// <summary>
    /// Waits one frame, then takes the first growth-shop item whose effect is game-vitality
    /// recovery and loads its thumbnail. Button listeners are added only once the sprite arrives,
    /// so the buttons do nothing before then; the screen effect ends at the same point.
    /// </summary>
    IEnumerator LoadIcon()
    {
        yield return null;
        CShop shop = new CShop();
        shop.getGameShopItems(this, (int)item_sale_type.GROWTH, 0, 0, (shopResult) =>
        {
            var shopItem = shopResult.Find((a) => { return a.effect_type == (int)item_effect.RECOVER_GAME_VITALITY; });
            string iconUrl = Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.MakeThumbUrl(shopItem.id, (int)item_sale_type.GROWTH);
            Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(iconUrl, (iconsprite) =>
            {
                ItemIcon = iconsprite;
                SetButtonAction();
                Core.Base.CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
            });
        });
    }

    /// <summary>
    /// Reloads the header, reads the remaining happy-end points and requests the event user, whose
    /// callback stores the total score and main character. Labels use the UNIT format; a remaining
    /// value of zero or less is shown as 0 and reveals the active happy-end button. For example, 30
    /// remaining shows 30 with the inactive button, while -5 shows 0 with the active one. Also
    /// called after items are used to refresh the panel.
    /// </summary>
    void GetUserProfile()
    {
        mUIHeader.Reload();
        cEvent = new CEvent();
        ToHappyEndPoint = Core.Base.CachedMonoSingleton<EventManager>.instance.GetRestHappyEndPoint();
        cEvent.GetEventUser(this, NowEntryEventId, (CIUserEvent result) =>
        {
            UserGamePoint = result.game_total_point;
            MainCharacterId = result.main_character_id;
        });
        HappyEndBase.TxtTotalScore.text = string.Format(m_TextList[(int)TEXT_ID.UNIT].text, UserGamePoint.ToString());
        if(ToHappyEndPoint <= 0)HappyEndBase.TxtToHappyEnd.text = string.Format(m_TextList[(int)TEXT_ID.UNIT].text, 0);
        else HappyEndBase.TxtToHappyEnd.text = string.Format(m_TextList[(int)TEXT_ID.UNIT].text, ToHappyEndPoint.ToString());
        if (ToHappyEndPoint <= 0)
        {
            HappyEndBase.BtnHappyEndActive.gameObject.SetActive(true);
            HappyEndBase.BtnHappyEndNotActive.gameObject.SetActive(false);
        }
        else
        {
            HappyEndBase.BtnHappyEndActive.gameObject.SetActive(false);
            HappyEndBase.BtnHappyEndNotActive.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Runs from LoadIcon's sprite callback; each call adds another listener to every button it
    /// touches.
    /// </summary>
    void SetButtonAction()
    {
        HappyEndBase.BtnHappyEndActive.onClick.AddListener(delegate()
        {
            MainAction(() =>
            {
                // Confirmation popup; OK sets the ending flag to 2 and starts the event scenario,
                // and opening the popup calls ActionOk so input is released while it shows.
                var pop = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK,
                    m_TextList[(int)TEXT_ID.SELECT_ENDING].text,
                    m_TextList[(int)TEXT_ID.GO_HAPPY].text,
                    null, () =>
                    {
                        Core.Base.MonoSingleton<EpisodeManager>.instance.SetEndingFlag(2);
                        Core.Base.MonoSingleton<EpisodeManager>.instance.StartEventScenario(false, null, true);
                        return true;
                    }
                    );
                pop.OnOpenAction += () =>
                {
                    ActionOk();
                };
            });
        });

        // Goes straight to the event game scene; this path does not call ActionOk, so input stays
        // blocked until the scene changes.
        HappyEndBase.BtnEventGame.onClick.AddListener(delegate()
        {

            MainAction(() =>
            {
                Core.Base.CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventGameTop();
            });
        });
        // Opens the score-item purchase flow, whose popups call ActionOk when they open.
        HappyEndBase.BtnBuyScoreItem.onClick.AddListener(delegate()
        {
            MainAction(() =>
            {
                BuyScoreUpItem();
            });
        });
        // The normal ending is always selectable, so its active button is shown without any
        // condition.
        NormalEndBase.BtnNormalEndActive.gameObject.SetActive(true);
        NormalEndBase.BtnNormalEndNotActive.gameObject.SetActive(false);
        NormalEndBase.BtnNormalEndActive.onClick.AddListener(delegate()
        {
            MainAction(() =>
            {
                // Same as the happy-end popup, but sets the ending flag to 1.
                var pop = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK,
                    m_TextList[(int)TEXT_ID.SELECT_ENDING].text,
                    m_TextList[(int)TEXT_ID.GO_NORMAL].text,
                    null, () =>
                    {
                        Core.Base.MonoSingleton<EpisodeManager>.instance.SetEndingFlag(1);
                        Core.Base.MonoSingleton<EpisodeManager>.instance.StartEventScenario(false, null, true);
                        return true;
                    }
                    );
                pop.OnOpenAction += () =>
                {
                    ActionOk();
                };
            });
        });
        
        // The id is used minus one, so id 1 selects element 0 of each list; both lists need an
        // entry for every character id in use.
        HappyEndBase.HappyEndImg.sprite = ClearSpriteList[MainCharacterId - 1];
        NormalEndBase.Character.sprite = MiniCharaSpriteList[MainCharacterId-1];

    }

    /// <summary>
    /// Passes the server's episode id for the given episode type, within the entered event, on to
    /// resultAct.
    /// </summary>
    void GetEventClearEpisode(int EpisodeType, System.Action<int> resultAct)
    {
        cEvent.GetEventEpisodeId(this, NowEntryEventId, EpisodeType, (int result) =>
        {
            resultAct(result);
        });
    }
    /// <summary>
    /// Fills the fixed labels found by path under each panel; the paths must match the prefab
    /// hierarchy or the lookup fails.
    /// </summary>
    void SetText()
    {
        HappyEndBase.BaseObject.transform.FindChild("MessageBase/TxtTotalScore").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.TOTAL_SCORE].text;
        HappyEndBase.BaseObject.transform.FindChild("MessageBase/ToHappyEnd").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.TO_HAPPY_END].text;
        NormalEndBase.BaseObject.transform.FindChild("MessageBase/Text1").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.TO_NORMAL_END].text;
        NormalEndBase.BaseObject.transform.FindChild("MessageBase/Text2").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.END_CAUTION].text;
    }
    void Update()
    {

    }
    /// <summary>
    /// Builds the score-item purchase through nested requests: the player's items, event user, main
    /// character and profile, then the growth shop list. With all of these in hand it checks the
    /// balance, works out a default quantity, opens the purchase popup and, on confirmation, buys
    /// and uses the items before showing the result. BaseContent is assigned inside these
    /// callbacks.
    /// </summary>
    void BuyScoreUpItem()
    {
        UIPopupWindow BaseContent = null;
        // Master entry of the item with the game-vitality recovery effect; its id links the
        // player's stock and the shop entry.
        CIMstItem RecoveryMaster = DataControllerBase.GetMasterItem(this).Find((a) => { return a.effect_type == (int)item_effect.RECOVER_GAME_VITALITY; });
        CItem ItemClass = new CItem();
        ItemClass.getUserItems(this, (items) =>
        {
            CUser userData = new CUser();
            CEvent cEvent = new CEvent();
            cEvent.GetEventUser(this, Core.Base.CachedMonoSingleton<EventManager>.instance.NowEntryEvent, userMain =>
            {
                cEvent.GetEventMainCharacter(this, Core.Base.CachedMonoSingleton<EventManager>.instance.NowEntryEvent, mainChara =>
                {
                    userData.getUserProfile(this, (profile) =>
                    {
                        // The player's own stock of this item, which may be absent; it is passed
                        // to the popup as found.
                        var RecoveryItem = items.Find((a) => { return a.id == RecoveryMaster.id; });
                        CShop shop = new CShop();
                        shop.getGameShopItems(this, (int)item_sale_type.GROWTH, 0, 0, (shopResult) =>
                        {
                            var shopItem = shopResult.Find((a) => { return a.id == RecoveryMaster.id; });
                            int nowTotalPoint = UserGamePoint;
                            int clearPoint = Core.Base.CachedMonoSingleton<EventManager>.instance.GetHappyEndClearPoint();
                            int DefValue = 0;

                            // お金足りないかどうか判定
                            if (shopItem.money_type == (int)item_sale_type.JEWEL)
                            {
                                int JewelValue = (profile.free_stone + profile.paid_stone);
                                string title = String.Format(m_TextList[(int)TEXT_ID.BUY_ITEM].text, RecoveryMaster.name);
                                CommonPop.SetText(m_TextList[(int)TEXT_ID.GO_SHOP].text);
                                if (shopItem.money > JewelValue)
                                {
                                    BaseContent = UIPopupWindow.EventOpenTemplate(UIPopupWindow.Type.CANCEL,
                                    title,
                                    string.Empty
                                    ,true, CommonPop);
                                    UIPopupWindow popup = BaseContent;
                                    // Jewel shortfall: the extra button opens the jewel shop with
                                    // a fade, destroying all stacked scenes.
                                    popup.addOKButton(m_TextList[(int)TEXT_ID.GO_JEWEL_SHOP].text, 0, 0, (() =>
                                    {
                                        Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._ShopJewel, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
                                        return true;
                                    })).SetFontSize(20);
                                    return;
                                }
                            }
                            else
                            {
                                int GameValue = profile.money;
                                string title = String.Format(m_TextList[(int)TEXT_ID.BUY_ITEM].text, RecoveryMaster.name);
                                CommonPop.SetText(m_TextList[(int)TEXT_ID.GO_STAR_SHOP].text);
                                if (shopItem.money > GameValue)
                                {
                                    BaseContent = UIPopupWindow.EventOpenTemplate(UIPopupWindow.Type.OK,
                                    title,
                                    string.Empty
                                    ,true, CommonPop);
                                    UIPopupWindow popup = BaseContent;
                                    // Star shortfall: the extra button sends the player to the
                                    // event game rather than a shop.
                                    popup.addOKButton(m_TextList[(int)TEXT_ID.GO_EVENT_GAME].text, 0, 0, (() =>
                                    {
                                        Core.Base.CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventGameTop();
                                        return true;
                                    })).SetFontSize(20);
                                    return;
                                }
                            }
                            //最大購入個数判定
                            for (int i = 1; i < 100; i++)
                            {
                                int CheckPoint = nowTotalPoint + RecoveryMaster.effect_value * i;
                                DefValue = i;
                                if (shopItem != null)
                                {
                                    if (shopItem.money_type == (int)item_sale_type.JEWEL)
                                    {
                                        if ((shopItem.money * i) >=
                                            (profile.free_stone + profile.paid_stone))
                                        {
                                            break;
                                        }
                                    }
                                    else if ((shopItem.money * i) >= profile.money)
                                    {
                                        break;
                                    }
                                }
                            }
                            if (shopItem != null)
                            {
                                string RecoveryName = String.Format(m_TextList[(int)TEXT_ID.BUY_ITEM_Q].text, RecoveryMaster.name);
                                string title = String.Format(m_TextList[(int)TEXT_ID.BUY_ITEM].text, RecoveryMaster.name);
                                // Set only by the OK callback, so the close handler can tell
                                // confirmation from cancel.
                                bool success = false;
                                BaseContent = UIPopupWindow.EventOpenTemplate(UIPopupWindow.Type.CANCEL_OK,
                                    RecoveryName,
                                    string.Empty,
                                    true,
                                    buyItemUI, () =>
                                    {
                                        success = true;
                                        return true;
                                    }
                                );

                                // The popup's content is the BuyItemUI passed in; it receives the
                                // default quantity plus the current and clear points.
                                var content = BaseContent.GetContent() as BuyItemUI;

                                // Only the name fields are copied, from the first master character
                                // row matching the main character's id.
                                var miniChara = new CIUserCharacter();
                                var mst = DataControllerBase.GetMasterCharacter(this, "id = " + mainChara.character_id)[0];
                                miniChara.last_name = mst.last_name;
                                miniChara.first_name = mst.first_name;

                                content.Set(RecoveryMaster.name, ItemIcon, nowTotalPoint, clearPoint, RecoveryItem, RecoveryMaster, shopItem,
                                    miniChara, DefValue);
                                // The close handler receives the chosen quantity as obj; it shows
                                // the connecting indicator, rechecks the total price against the
                                // balance and, on a shortfall, shows a popup and returns.
                                BaseContent.OnCloseAction += (obj) =>
                                {
                                    if (success)
                                    {
                                        Core.Base.CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting(-1);
                                        // obj is unboxed to int, so the popup has to close with an
                                        // int value.
                                        int value = (int)obj;
                                        // お金足りないかどうか判定
                                        int money = 0;
                                        if (shopItem.money_type == (int)item_sale_type.JEWEL)
                                        {
                                            money = (profile.free_stone + profile.paid_stone);
                                            // Total price check: 3 items at 10 jewels cost 30,
                                            // which fails against a balance of 25.
                                            if (shopItem.money * value > money)
                                            {
                                                var popup = UIPopupWindow.EventOpenTemplate(UIPopupWindow.Type.CLOSE, title, m_TextList[(int)TEXT_ID.LACK_JEWEL].text, true);
                                                var button = popup.addOKButton(m_TextList[(int)TEXT_ID.BUY_JEWEL].text, 0, 0, () =>
                                                {
                                                    Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_shop_jevel();
                                                    return true;
                                                });
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            money = profile.money;
                                            if (shopItem.money * value > money)
                                            {
                                                var popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, title, m_TextList[(int)TEXT_ID.LACK_MONEY].text);

                                                return;
                                            }
                                        }

                                        // A single purchase entry keyed by the shop id with the
                                        // chosen quantity.
                                        List<DataSet> dataSets = new List<DataSet>();
                                        DataSet dataSet = new DataSet();
                                        dataSet.id = shopItem.shop_id;
                                        dataSet.value = value;
                                        dataSets.Add(dataSet);
                                        // A null result shows an error popup; otherwise the bought
                                        // items are used at once on the main character.
                                        shop.buyGameShopItem(this, dataSets, (shoBuyResult) =>
                                        {
                                            if (shoBuyResult != null)
                                            {
                                                CItem useItemClass = new CItem();
                                                useItemClass.useItem(this, RecoveryMaster.id, (Constants.ITEM_EFECT_TYPE)RecoveryMaster.effect_type, value, mainChara.character_id, (result) =>
                                                {
                                                    if (result == false)
                                                    {
                                                    }
                                                    else
                                                    {
                                                        // After use, the event user and profile are fetched
                                                        // again to compare with the values captured before
                                                        // the purchase.
                                                        userData = new CUser();
                                                        cEvent = new CEvent();
                                                        cEvent.GetEventUser(this, NowEntryEventId, AftermainChara =>
                                                        {
                                                            userData.getUserProfile(this, Afterprofile =>
                                                            {
                                                                // The result popup is enlarged by the info banner's
                                                                // height while it opens, then restored so later
                                                                // popups keep the original size.
                                                                float backHeight = GameUseItemUI.Height;
                                                                GameUseItemUI.Height += InfoPop.GetComponent<EventShopInfoPop>().Height;
                                                                UIPopupWindow missionPopup = UIPopupWindow.EventOpenTemplate(UIPopupWindow.Type.OK,
                                                                        title,
                                                                        string.Empty
                                                                        ,true, GameUseItemUI, () =>
                                                                        {
                                                                            return true;
                                                                        });

                                                                // お金足りないかどうか判定
                                                                int CheckMoney = 0;
                                                                if (shopItem.money_type == (int)item_sale_type.JEWEL)
                                                                {
                                                                    CheckMoney = (Afterprofile.free_stone + Afterprofile.paid_stone);
                                                                }
                                                                else
                                                                {
                                                                    CheckMoney = Afterprofile.money;
                                                                }
                                                                // The score gain is the new total minus the old one,
                                                                // e.g. 150 - 100 = 50, formatted with the score
                                                                // label.
                                                                string AddMessage = string.Empty;
                                                                AddMessage = string.Format(m_TextList[(int)TEXT_ID.ADD_BUY_ITEM].text, m_TextList[(int)TEXT_ID.TOTAL_SCORE].text, AftermainChara.game_total_point - userMain.game_total_point);

                                                                UseItemUI content = missionPopup.GetContent() as UseItemUI;
                                                                // Passes the balance before and after the purchase
                                                                // and the score before and after, with the currency
                                                                // name chosen by the price type.
                                                                content.SetUseResult(money, CheckMoney, AddMessage, 0, userMain.game_total_point, AftermainChara.game_total_point
                                                                    , m_TextList[(int)TEXT_ID.TOTAL_SCORE].text, (shopItem.money_type == (int)item_sale_type.JEWEL) 
                                                                    ? m_TextList[(int)TEXT_ID.JEWEL].text : m_TextList[(int)TEXT_ID.STAR].text);
                                                                content.CheckResult(false);

                                                                // Attaches a shop banner to the result popup;
                                                                // tapping it closes the popup and goes to the event
                                                                // shop.
                                                                GameObject info = Instantiate(InfoPop) as GameObject;
                                                                info.GetComponent<EventShopInfoPop>().SetStatus("お得なアイテム購入はこちら", () =>
                                                                {
                                                                    missionPopup.Close();
                                                                    Core.Base.CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventShopTop();
                                                                });
                                                                info.transform.SetParent(missionPopup.GetContent().transform, false);
                                                                GameUseItemUI.Height = backHeight;
                                                                // Refreshes the header, score labels and happy-end
                                                                // buttons with the new totals.
                                                                GetUserProfile();
                                                            });
                                                        });
                                                    }
                                                });

                                            }
                                            else
                                            {
                                                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, m_TextList[(int)TEXT_ID.MISSION_TITLE].text, m_TextList[(int)TEXT_ID.ERROR].text);
                                            }
                                        }, new NetworkTemplate.NonBasePopUp());
                                    }
                                };

                            }
                        });
                    });
                });
            });

        });
        // Releases input as soon as the popup opens.
        BaseContent.OnOpenAction += () =>
        {
            ActionOk();
        };
    }
    /// <summary>
    /// Runs act only when no action is in progress and no scene change is under way, then blocks
    /// further actions and disables the header's global menu until ActionOk. Taps while blocked are
    /// dropped, not queued.
    /// </summary>
    public void MainAction(Action act)
    {
        if (!ActionFlg && !Core.Base.CachedMonoSingleton<SceneManager>.instance.IsChange)
        {
            ActionFlg = true;
            Debug.Log("ActionFlg = true;");
            mUIHeader.GlobalMenuButtonState(false);
            act();
        }
    }
    /// <summary>
    /// Releases the block set by MainAction and re-enables the header menu; the popups call it from
    /// their open hooks.
    /// </summary>
    public void ActionOk()
    {
        Debug.Log("ActionOk");
        ActionFlg = false;
        mUIHeader.GlobalMenuButtonState(true);
    }
}
