/*
 * Builds the event shop's list of set items and handles buying them with jewels. Start sets up the
 * text and calls InitShopList, which fetches the current event's shop rows and their present
 * contents. The MakeList coroutine then creates one icon per row plus an extra game point item,
 * waits for the icons to load, and may reopen a purchase that was left to visit the jewel shop.
 * Icons call BuyItem, which opens a confirm popup for a set or a single item, buys through CShop
 * and shows the result. m_TouchFlag blocks a second purchase or a scene change until a cancel
 * button or CloseWindow clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.Base;
using Core.Scene;
using Core.Atlas;

public class EventShopSetItemManager : EventSceneManagerBase
{
    // これを超えるとスクロールを有効にする
    private const int m_show_scroll_num = 4;

    // ゲームポイント系アイテムの効果タイプ
    private const int GAME_POINT_EFFECT_TYPE = 10;

    public Sprite[] _button_spr;
    public GameObject _scroll_list;
    public GameObject _scroll_bar;
    public GameObject _scroll_view;
    public GameObject NoItemBase;
    public EventItemIcon _event_item;
    public Sprite[] _icon_spr;
    public Sprite[] _title_spr;
    public EventSetItemPopup _pop_up;
    public EventBuyItemUI _item_pop_up;
    public EventBuyResultPopup _result_pop_up;

    /// <summary>
    /// One present list per entry of ShopItemList, kept at the same index and filled in
    /// InitShopList.
    /// </summary>
    private List<List<CIMstPresent>> PresentList;
    private List<CIMstShop> ShopItemList;
    private CShop cUserShop;
    private CUser cUser;
    private List<CIMstPresent> m_PresentList;
    private List<EventItemIcon> m_IconList;
    /// <summary>
    /// Set while a purchase popup or a scene change is in progress; BuyItem and ChangeShoPTop
    /// return at once while it is true.
    /// </summary>
    private bool m_TouchFlag;

    /// <summary>
    /// Each value indexes m_TextList for one label the shop shows, and NUM is the count of labels.
    /// </summary>
    public enum TEXT_ID
    {
        SHOP_TITLE,
        CANCEL,
        BUY_ACT,
        JEWEL,
        RESULT,
        BUY_RESULT,
        POPUP_TEXT2,
        GAME_TOTAL_NAME,
        BUY_ITEM,
        OK,
        NOT_MONEY,
        PRICE_CHANGE,
        BUY,
        CONFIRMATION,
        NOW_POINT,
        NEED,
        AFTER_POINT,
        PRICE,
        GAME_POINT_UP,
        POINT,
        HELP_MESSAGE,
        BUY_ERROR,
        UNIT,
        NO_SHOP,
        NUM,
    }

    void Start()
    {
        InitText();
        InitShopList();
    }

    void InitShopList()
    {
        // Both lists start empty, so MakeList can read PresentList.Count even when no shop rows
        // arrive.
        ShopItemList = new List<CIMstShop>();
        PresentList = new List<List<CIMstPresent>>();
        cUserShop = new CShop();

        // ShopItemList keeps the empty list until this callback replaces it, and the check below
        // works on whatever it holds at that point.
        cUserShop.getEventShopItems(this, EventManager.instance.NowEntryEvent, 22, (List<CIMstShop> res) =>
        {
            ShopItemList = res;
        });

        if (ShopItemList.Count > 0)
        {
            // 開催中イベントの商品のみ
            ShopItemList = ShopItemList.FindAll((CIMstShop shop) => shop.event_id == EventManager.instance.NowEntryEvent);

            // Each shop row's id is used as the present_id filter, so PresentList[i] lists what
            // ShopItemList[i] contains.
            for (int i = 0; i < ShopItemList.Count; i++)
            {
                PresentList.Add(DataControllerBase.GetMasterPresent(this, "present_id =" + ShopItemList[i].id));
            }
        }

        StartCoroutine(MakeList());
    }

    IEnumerator MakeList()
    {
        // Collects every created icon, including the game point item, for the load wait and the
        // jewel shop return below.
        m_IconList = new List<EventItemIcon>();
        int count = 0;

        // With no rows, only the no-items message is shown; the game point item is not created and
        // the load wait has nothing to wait for.
        if (PresentList.Count <= 0)
        {
            // 商品なし
            NoItemBase.transform.FindChild("Text").GetComponent<Text>().text = m_TextList[(int)TEXT_ID.NO_SHOP].text;
            NoItemBase.SetActive(true);
        }
        else
        {
            while (count < PresentList.Count)
            {
                EventItemIcon item = Instantiate(_event_item) as EventItemIcon;
                item.transform.SetParent(_scroll_list.transform);
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, 0f);

                // Only the first _icon_spr.Length icons get their own icon and title sprites. For
                // example, with 3 sprites and 5 rows, the icons at indexes 3 and 4 get only SetUI.
                if (count < _icon_spr.Length)
                {
                    item.SetUI(count, ShopItemList[count], PresentList[count], m_TextList);
                    item.SetIconImage(_icon_spr[count], _title_spr[count]);
                }
                else
                {
                    item.SetUI(count, ShopItemList[count], PresentList[count], m_TextList);
                }
                m_IconList.Add(item);
                count++;
            }

            bool scroll_enable = false;
            // Scrolling turns on only above four shop rows, counted without the game point item: 4
            // rows leave it off and 5 turn it on.
            if (PresentList.Count > m_show_scroll_num)
            {
                scroll_enable = true;
            }
            _scroll_bar.SetActive(scroll_enable);
            _scroll_view.GetComponent<ScrollRect>().enabled = scroll_enable;

            // ゲームポイントアイテム
            cUserShop = new CShop();
            List<CIMstShop> list = new List<CIMstShop>();
            List<CIMstItem> game_point_list = new List<CIMstItem>();
            // The game point item is the first item master row with effect type 10, and its id
            // selects the matching shop row; both lookups need at least one result, since index 0
            // is read.
            game_point_list = DataControllerBase.GetMasterItem(this, "effect_type = " + GAME_POINT_EFFECT_TYPE.ToString());
            list = cUserShop.GetMasterShop(this, "id = " + game_point_list[0].id.ToString());

            EventItemIcon game_point_item = Instantiate(_event_item) as EventItemIcon;
            game_point_item.transform.SetParent(_scroll_list.transform);
            game_point_item.transform.localScale = Vector3.one;
            game_point_item.transform.localPosition = new Vector3(game_point_item.transform.localPosition.x, game_point_item.transform.localPosition.y, 0f);
            // Takes the index after the last shop row. With 5 rows it is index 5, and it gets
            // _icon_spr[5] only if that many sprites exist.
            game_point_item.SetUI(count, list[0], game_point_list[0].name, m_TextList);
            if (count < _icon_spr.Length)
            {
                game_point_item.SetIconImage(_icon_spr[count], null);
            }
            m_IconList.Add(game_point_item);

            // The template icon is destroyed only after every copy has been made from it; when
            // there are no rows, it is kept.
            DestroyObject(_event_item.gameObject);
        }

        // 読み込み待ち
        int load_num = 0;
        // Stays on the same icon, yielding one frame each time, while its LOAD is true, and moves
        // to the next only when LOAD is false, so the loop ends after each icon in turn has
        // finished loading.
        while (load_num < m_IconList.Count)
        {
            if (m_IconList[load_num].LOAD)
            {
                yield return null;
            }
            else
            {
                load_num++;
            }
        }

        // ジュエルショップから戻ってきた場合は購入途中の商品を開く
        int buyingShopId = 0;
        // A shop id saved before switching to the jewel shop (in BuyItem or ShoFaildeResult)
        // reopens that item by tapping its icon; only the first matching icon is tapped.
        if (ShopJewelScene.GetShopReturnParam<int>(ref buyingShopId))
        {
            foreach (EventItemIcon icon in m_IconList)
            {
                if (icon.STORE_INFO.shop_id == buyingShopId)
                {
                    icon.TapThisIcon();
                    break;
                }
            }
        }

        // The screen effect ends only after loading and the optional reopen are done.
        SceneManager.instance.EndScreenEffect();
    }

    public void BuyItem(EventItemIcon icon_object, CIMstShop BuyItemStatus, Sprite icon, Sprite title, Text[] name, Text[] value, bool set)
    {
        // Ignores taps while another purchase flow is open; the flag stays set until a cancel
        // button or CloseWindow clears it.
        if (m_TouchFlag)
        {
            return;
        }
        m_TouchFlag = true;

        UIPopupWindow popup = null;
        CUser user = new CUser();
        // jewel becomes free plus paid stones, for example 100 free and 50 paid give 150; it stays
        // 0 unless the profile callback has run before the buttons compare it.
        int jewel = 0;
        int rest_jewel = 0;

        // 所持ジュエル
        user.getUserProfile(this, (CIUserProfile user_res) =>
        {
            jewel = user_res.free_stone + user_res.paid_stone;
        });

        if (set)
        {
            // セット商品
            _pop_up.gameObject.SetActive(true);
            // The popup content is active only while the popup is built from it, and it is hidden
            // again at the end of this branch.
            _pop_up.SetPopup(icon, title, string.Empty, BuyItemStatus.money, name, value);
            popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, m_TextList[(int)TEXT_ID.SHOP_TITLE].text, string.Empty, _pop_up, () => { return true; }, null);

            UICommonButton cancel_button = popup.addButton(m_TextList[(int)TEXT_ID.CANCEL].text, AtlasTable._Common.ecommon.common_btn_m_red, 180f, 0, () =>
            {
                _pop_up.DestroyInfoText();
                m_TouchFlag = false;
                return true;
            });
            cancel_button.SetButtunSprite(_button_spr[0]);

            UICommonButton buy_button = popup.addButton(m_TextList[(int)TEXT_ID.BUY_ACT].text, AtlasTable._Common.ecommon.common_btn_m_red, 180f, 0, () =>
            {
                // Outside the event period, the buy handler returns without buying.
                if (!EventManager.instance.CheckEventPeriod(null))
                {
                    return true;
                }

                List<DataSet> DataList = new List<DataSet>();
                DataSet data = new DataSet();
                // A set is bought in one request: one DataSet holding the shop id and the row's
                // value.
                data.id = BuyItemStatus.shop_id;
                data.value = BuyItemStatus.value;
                DataList.Add(data);

                CShop shop = new CShop();
                // A set costs its money value once, so 150 jewels against a price of 120 allows
                // the buy; otherwise the not-enough-jewels popup opens.
                if (jewel >= BuyItemStatus.money)
                {
                    shop.buyGameShopItem(this, DataList, (List<CIUserShopResultInfo> res) =>
                    {
                        // On success, the event header is reloaded and the result popup is filled
                        // before it opens.
                        if (res != null)
                        {
                            ((UIEventHeader)UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIEventHeader, UIPartsManager.GrobalType.Normal, null)).Reload(null);

                            int before_num = 0;
                            int after_num = 0;
                            int game_point_index = 0;
                            bool has_game_point = false;
                            CItem cItem = new CItem();

                            for (int i = 0; i < icon_object.DATA_LIST.Count; i++)
                            {
                                before_num = 0;
                                after_num = 0;
                                // Each item in the set adds a result row with its count before and
                                // after the purchase, as CommonUtils.GetItemNum reports it.
                                CommonUtils.GetItemNum(icon_object.DATA_LIST[i].id, icon_object.DATA_LIST[i].value, ref before_num, ref after_num);
                                // If several items have the game point type, only the last one's
                                // index is kept and used.
                                if (icon_object.DATA_LIST[i].type == GAME_POINT_EFFECT_TYPE)
                                {
                                    has_game_point = true;
                                    game_point_index = i;
                                }
                                _result_pop_up.AddInfo(icon_object.DATA_LIST[i].name, before_num.ToString(), after_num.ToString());
                            }

                            rest_jewel = jewel;
                            // DataList has exactly one entry here, so this is jewel minus one
                            // price; for example, 500 minus 120 leaves 380.
                            rest_jewel -= DataList.Count * BuyItemStatus.money;
                            _result_pop_up.AddInfo(m_TextList[(int)TEXT_ID.JEWEL].text, jewel.ToString(), rest_jewel.ToString());
                            _result_pop_up.SetMessage(m_TextList[(int)TEXT_ID.RESULT].text, string.Empty);

                            // A game point item is used on the main character right away, and the
                            // result title shows success or error depending on that use.
                            if (has_game_point)
                            {
                                // ゲームポイントは即使用
                                cItem.useItem(this, icon_object.DATA_LIST[game_point_index].id, (Constants.ITEM_EFECT_TYPE)icon_object.DATA_LIST[game_point_index].type, icon_object.DATA_LIST[game_point_index].value, EventManager.instance.GetMainCharacterID(), (bool result) =>
                                {
                                    if (result)
                                    {
                                        StartCoroutine(ShowBuyResult(_result_pop_up, m_TextList[(int)TEXT_ID.BUY_RESULT].text));
                                    }
                                    else
                                    {
                                        StartCoroutine(ShowBuyResult(_result_pop_up, m_TextList[(int)TEXT_ID.BUY_ERROR].text));
                                    }
                                });
                            }
                            else
                            {
                                StartCoroutine(ShowBuyResult(_result_pop_up, m_TextList[(int)TEXT_ID.BUY_RESULT].text));
                            }
                        }
                        else
                        {
                            // A null result goes through CloseWindow, which also clears the touch
                            // flag.
                            CloseWindow();
                        }
                        // Runs after either outcome and clears the set popup's item text.
                        _pop_up.DestroyInfoText();
                    }, null);
                }
                else
                {
                    ShoFaildeResult(icon_object);
                }
                return true;
            });
            buy_button.SetButtunSprite(_button_spr[1]);

            _pop_up.gameObject.SetActive(false);
        }
        else
        {
            // 単品商品
            _item_pop_up.gameObject.SetActive(true);
            // The item master is found by the effect type of the icon's first data entry, and
            // item[0] is treated as the item being bought.
            List<CIMstItem> item = DataControllerBase.GetMasterItem(this, "effect_type = " + icon_object.DATA_LIST[0].type.ToString());

            CEvent cEvent = new CEvent();
            int now_point = 0;
            // now_point stays 0 unless this callback has run before Set is called below.
            cEvent.GetEventUser(this, EventManager.instance.NowEntryEvent, (CIUserEvent res) =>
            {
                now_point = res.game_total_point;
            });

            _item_pop_up.Set(name[0].text, icon, now_point, EventManager.instance.GetHappyEndClearPoint(), BuyItemStatus.money, item[0], jewel, m_TextList);
            popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, m_TextList[(int)TEXT_ID.SHOP_TITLE].text, string.Empty, _item_pop_up, () => { return true; }, null);

            // Set is applied both to the template and to the content object the popup returns.
            EventBuyItemUI item_p = popup.GetContent() as EventBuyItemUI;
            item_p.Set(name[0].text, icon, now_point, EventManager.instance.GetHappyEndClearPoint(), BuyItemStatus.money, item[0], jewel, m_TextList);

            UICommonButton cancel_button = popup.addButton(m_TextList[(int)TEXT_ID.CANCEL].text, AtlasTable._Common.ecommon.common_btn_m_red, 180f, 0, () =>
            {
                m_TouchFlag = false;
                return true;
            });
            cancel_button.SetButtunSprite(_button_spr[0]);

            // The buy button appears only when the player has some jewels; with none, the OK
            // button sends the player to the jewel shop.
            if (jewel > 0)
            {
                UICommonButton buy_button = popup.addButton(m_TextList[(int)TEXT_ID.BUY_ACT].text, AtlasTable._Common.ecommon.common_btn_m_red, 180f, 0, () =>
                {
                    if (!EventManager.instance.CheckEventPeriod(null))
                    {
                        item_p.ReleaseDial();
                        _item_pop_up.ReleaseDial();
                        return true;
                    }

                    List<DataSet> DataList = new List<DataSet>();
                    DataSet data = new DataSet();
                    data.id = BuyItemStatus.shop_id;
                    // The quantity comes from the popup's dial, so the cost is money times
                    // quantity: 3 items at 50 jewels each need 150.
                    data.value = item_p.GetItemNum();
                    DataList.Add(data);

                    CShop shop = new CShop();
                    if (jewel >= BuyItemStatus.money * item_p.GetItemNum())
                    {
                        shop.buyGameShopItem(this, DataList, (List<CIUserShopResultInfo> res) =>
                        {
                            if (res != null && DataList.Count > 0)
                            {
                                ((UIEventHeader)UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIEventHeader, UIPartsManager.GrobalType.Normal, null)).Reload(null);

                                CItem cItem = new CItem();
                                // The bought quantity of the item is used at once on the main
                                // character.
                                cItem.useItem(this, item[0].id, (Constants.ITEM_EFECT_TYPE)item[0].effect_type, item_p.GetItemNum(), EventManager.instance.GetMainCharacterID(), (bool result) =>
                                {
                                    if (result)
                                    {
                                        rest_jewel = jewel;
                                        // For example, 200 jewels minus 3 × 50 leaves 50.
                                        rest_jewel -= item_p.GetItemNum() * BuyItemStatus.money;
                                        _result_pop_up.AddInfo(m_TextList[(int)TEXT_ID.JEWEL].text, jewel.ToString(), rest_jewel.ToString());

                                        // The message shows the total effect, effect_value times
                                        // quantity; for example, 10 × 3 gives 30.
                                        string message = string.Format(m_TextList[(int)TEXT_ID.POPUP_TEXT2].text, m_TextList[(int)TEXT_ID.GAME_TOTAL_NAME].text, item[0].effect_value * item_p.GetItemNum());
                                        _result_pop_up.SetMessage(message, string.Empty);
                                        StartCoroutine(ShowBuyResult(_result_pop_up, string.Format(m_TextList[(int)TEXT_ID.BUY_ITEM].text, item[0].name)));
                                    }
                                    else
                                    {
                                        StartCoroutine(ShowBuyResult(_result_pop_up, m_TextList[(int)TEXT_ID.BUY_ERROR].text));
                                    }
                                });
                            }
                            else
                            {
                                CloseWindow();
                            }
                        }, null);
                    }
                    else
                    {
                        ShoFaildeResult(icon_object);
                    }
                    return true;
                });
                // The dials on both the template and the popup content are released once the
                // buttons are added.
                item_p.ReleaseDial();
                _item_pop_up.ReleaseDial();
                buy_button.SetButtunSprite(_button_spr[1]);
            }
            else
            {
                // ジュエルがない場合はジュエルショップへ
                UICommonButton shop_button = popup.addButton(m_TextList[(int)TEXT_ID.OK].text, AtlasTable._Common.ecommon.common_btn_m_red, 180f, 0, () =>
                {
                    // Saves the shop id so MakeList can reopen this item when the player comes
                    // back from the jewel shop.
                    ShopJewelScene.SetShopReturnParam(icon_object.STORE_INFO.shop_id);
                    SceneManager.instance.ChangeScene(SceneList.eScene._ShopJewel, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
                    CloseWindow();
                    item_p.ReleaseDial();
                    _item_pop_up.ReleaseDial();
                    return true;
                });
                shop_button.SetButtunSprite(_button_spr[1]);
            }

            _item_pop_up.gameObject.SetActive(false);
        }
    }

    IEnumerator ShowBuyResult(PopupContentBase pop, string title)
    {
        // Waits one frame, so the result popup opens on the frame after the purchase callback.
        yield return null;

        UIPopupWindow result_content = null;
        result_content = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, title, string.Empty, pop, () => { return true; }, null);

        UICommonButton ok_button = result_content.addButton(m_TextList[(int)TEXT_ID.OK].text, AtlasTable._Common.ecommon.common_btn_m_red, 180f, 0, () =>
        {
            // Closing the result clears its rows, the set popup's text and the touch flag through
            // CloseWindow.
            CloseWindow();
            return true;
        });
        ok_button.SetButtunSprite(_button_spr[1]);
    }

    void ShoFaildeResult(EventItemIcon icon_object)
    {
        UIPopupWindow popup = null;
        // Shown when the jewels are below the price; its OK button leads to the jewel shop with
        // the same return id as in BuyItem.
        popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, m_TextList[(int)TEXT_ID.SHOP_TITLE].text, m_TextList[(int)TEXT_ID.NOT_MONEY].text, null, () => { return true; }, null);

        UICommonButton cancel_button = popup.addButton(m_TextList[(int)TEXT_ID.CANCEL].text, AtlasTable._Common.ecommon.common_btn_m_red, 180f, 0, () =>
        {
            CloseWindow();
            return true;
        });
        cancel_button.SetButtunSprite(_button_spr[0]);

        UICommonButton shop_button = popup.addButton(m_TextList[(int)TEXT_ID.OK].text, AtlasTable._Common.ecommon.common_btn_m_red, 180f, 0, () =>
        {
            ShopJewelScene.SetShopReturnParam(icon_object.STORE_INFO.shop_id);
            SceneManager.instance.ChangeScene(SceneList.eScene._ShopJewel, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
            CloseWindow();
            return true;
        });
        shop_button.SetButtunSprite(_button_spr[1]);
    }

    void CloseWindow()
    {
        // Clearing the flag here lets the next purchase or scene change start.
        m_TouchFlag = false;
        _result_pop_up.ReleaseList();
        _pop_up.DestroyInfoText();
    }

    public void ChangeShoPTop()
    {
        // Does nothing while a scene change is already running or another flow holds the touch
        // flag. The flag is set here and not cleared, so only the first tap leaves the screen.
        if (SceneManager.instance.IsChange)
        {
            return;
        }
        if (m_TouchFlag)
        {
            return;
        }
        m_TouchFlag = true;
        EventManager.instance.ChangeSceneToEventShopTop();
    }
}
