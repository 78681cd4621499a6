/*
 * Drives the event story top screen. It loads the event's episode shops, sets the price images,
 * wires the buy buttons and opens a purchase popup for each button. A popup prefab is loaded from
 * the event asset bundle on first use, cached in a slot chosen by _popup_number, and filled with
 * the shop data, the texts and a buy state taken from the user's shop conditions. Its OK button
 * buys the episode in the ABLE state or starts it in the COMPLETE state. m_TouchFlag blocks taps
 * while a popup or transition is pending, and close or failure callbacks clear it. A focus marker
 * moves back and forth until the first episode is bought.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// ギャラハドイベント購入ボタン制御
/// </summary>
public class EventStoryTopType2 : MonoBehaviour
{
    //Popup
    private enum POPUP
    {
        TUTORIAL,
        FAVOR,
        ATTENTION,
        NUM,
    };

    //料金表示を決めるenum
    private enum PRICE
    {
        ROOT1,
        ROOT2,
        ROOT3,
        COMMON_ROOT,
        STORY1,
        STORY2,
        STORY3,
        STORY4,
        STORY5,
        SIDE_STORY1,
        SIDE_STORY2,
        SIDE_STORY3,
        SIDE_STORY4,
        SIDE_STORY5,
        NUM,
    };


    public Vector3 _buy_popup_position;

    /// <summary>
    /// Indexed by each shop's money value: a shop with money 3 shows _price_image[3]. _price[i]
    /// pairs with the i-th shop from the query.
    /// </summary>
    public Sprite[] _price_image;
    public Image[] _price;
    /// <summary>
    /// List order gives each button its StockNumber: the first is 0, the next 1, and so on. That
    /// number indexes both m_EpisodeShopList and _popup_number.
    /// </summary>
    public List<Button> _buy_button;

    public EventPopupUI[] _popup;
    /// <summary>
    /// Maps a button index to a popup slot. Slot n loads prefab EventStoryTopBuyPopup{n+1} and is
    /// cached in m_BuyPopup[n].
    /// </summary>
    public List<int> _popup_number;

    public TextAsset _text_asset;

    /// <summary>
    /// Seconds for each focus move and for the wait that follows it in FocusUpdate.
    /// </summary>
    public float _move_frame = 1.0f;

    /// <summary>
    /// ポップアップを配置するオブジェクト
    /// </summary>
    public GameObject _popup_obejct;

    /// <summary>
    /// Offset the focus marker moves out to and back from.
    /// </summary>
    public Vector2 _move_focus = new Vector2(2.0f, 6.0f);
    public Image _focus;

    private List<CIMstShop> m_EpisodeShopList;

    private EventStoryTopBuyPopup[] m_BuyPopup;

    private int m_SelectNumber;
    /// <summary>
    /// One flag per popup slot, true once that slot's prefab has been loaded.
    /// </summary>
    private bool[] m_LoadFlag;

    /// <summary>
    /// True while input is blocked: set on a tap, cleared by popup close or failure callbacks, and
    /// left true when no shops load.
    /// </summary>
    private bool m_TouchFlag;

    /// <summary>
    /// Becomes true when the first episode is found or made bought, and that ends the focus loop.
    /// </summary>
    private bool m_FocusFlag;

    /// <summary>
    /// Written by CheckBuyState's callbacks and passed to the popup in OpenBuyPopup.
    /// </summary>
    private EventStoryTopBuyPopup.BUY_STATE m_BuyState;

    private List<EventTextResource.EventSceneText> m_TextList;

    void Start()
    {
        m_EpisodeShopList = new List<CIMstShop>();
        m_TouchFlag = false;
        Initialzie();
    }
    private void Initialzie()
    {
        //テキストの読み込み
        m_TextList = new List<EventTextResource.EventSceneText>();
        m_TextList = EventTextResource.GetEventText(_text_asset);
        //ショップID取得
        CEvent c = new CEvent();
        m_EpisodeShopList = c.GetMasterShop(this, "type = " + 22 + " and event_id = 260004");

        // With no shops the arrays stay null and taps stay blocked, though the buttons are still
        // wired.
        if (m_EpisodeShopList.Count <= 0)
        {
            Debug.LogError("ショップリストが取得できませんでした");
            m_TouchFlag = true;
        }
        else
        {
            int episodeNum = m_EpisodeShopList.Count;
            // The arrays are sized by shop count, so every _popup_number value must be below that
            // count.
            m_BuyPopup = new EventStoryTopBuyPopup[episodeNum];
            m_LoadFlag = new bool[episodeNum];
            for (int i = 0; i < m_LoadFlag.Length; ++i)
            {
                m_LoadFlag[i] = false;
            }
            SetPriceImage();
        }

        SetButtonAction();

        if (_popup_obejct == null)
        {
            _popup_obejct = gameObject.transform.FindChild("PopupObject").gameObject;
        }

        StartCoroutine(WaitLoading());
    }
    /// <summary>
    /// shopマスタの値に応じたしょうしたを設定
    /// </summary>
    private void SetPriceImage()
    {
        // Loops over _price, so the shop list needs at least _price.Length entries.
        for (int i = 0; i < _price.Length; ++i )
        {
            _price[i].sprite = _price_image[m_EpisodeShopList[i].money];
        }
    }
    /// <summary>
    /// ボタン配置
    /// </summary>
    private void SetButtonAction()
    {
        //ボタンにクリックイベント追加
        int number = 0;
        _buy_button.ForEach(delegate(Button list)
        {
            // The listener reads its index back from StockNumber rather than from number, which
            // keeps counting up after this assignment.
            list.GetComponent<StockNumber>().NUMBER = number;
            list.onClick.AddListener(() =>
            {
                // Returns early when CommonUtils.CheckMultiTap, which takes the lock by reference,
                // rejects the tap.
                if (!CommonUtils.CheckMultiTap(ref m_TouchFlag))
                {
                    return;
                }
                m_SelectNumber = list.GetComponent<StockNumber>().NUMBER;

                m_TouchFlag = true;
                StartCoroutine(OpenBuyPopup());
            });
            number++;
        });
    }
    private IEnumerator WaitLoading()
    {
        // Waits a frame at a time for EventManagerTypeB's common bundle flag, then ends the screen
        // effect and starts the focus loop.
        while (!Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.CommonAssetBundleLoadFlg)
        {
            yield return null;
        }
        Core.Base.CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();

        m_FocusFlag = CheckBuyStartEpisod();
        StartCoroutine(FocusUpdate());

        Debug.Log("読み込み完了");
    }
    /// <summary>
    /// 購入ポップアップを開く
    /// </summary>
    private IEnumerator OpenBuyPopup()
    {
        // The prefab loads only on the slot's first open. A network popup covers the load, and the
        // coroutine waits for the load flag.
        if (!m_LoadFlag[_popup_number[m_SelectNumber]])
        {
            UINetworkPopup _net_pop = new UINetworkPopup();

            _net_pop.OnNetworkConnectionStart();
            bool load = false;
            // For example, slot 0 loads EventStoryTopBuyPopup1 from the bundle named after the
            // event's resource name plus EventStoryTopBuyPopup.
            int number = _popup_number[m_SelectNumber] + 1;

            //prefab(EventStoryTopMenu)「 並列してロードを開始」
            Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab(Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.
                GetEventData().resource_name + "EventStoryTopBuyPopup","EventStoryTopBuyPopup" + number.ToString(),
                delegate(GameObject obj)
                {
                    if (_popup_obejct != null)
                    {
                        obj.transform.SetParent(_popup_obejct.transform, false);
                    }
                    else
                    {
                        obj.transform.SetParent(this.transform, false);
                    }
                    m_BuyPopup[_popup_number[m_SelectNumber]] = obj.GetComponent<EventStoryTopBuyPopup>();
                    m_LoadFlag[_popup_number[m_SelectNumber]] = true;
                    load = true;
                    _net_pop.OnNetworkConnectionEnd();
                }
            );
            while (!load)
            {
                yield return null;
            }
        }
        // Shop data follows the button index and the popup follows its slot, so two buttons that
        // map to one slot reuse one popup with different shop data.
        m_BuyPopup[_popup_number[m_SelectNumber]].SHOP_INFO = m_EpisodeShopList[m_SelectNumber];
        m_BuyPopup[_popup_number[m_SelectNumber]].TEXT_LIST = m_TextList;
        // m_BuyState is read right after CheckBuyState, so it matches this episode only if those
        // callbacks have already run.
        CheckBuyState();
        m_BuyPopup[_popup_number[m_SelectNumber]].SettingState(m_BuyState);

        // OpenTemplate's second callback clears the tap lock. The OK listener then acts on the
        // state the cached popup holds at the moment of the press.
        EventStoryTopBuyPopup pop = Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.OpenTemplate(m_BuyPopup[_popup_number[m_SelectNumber]], _buy_popup_position, delegate()
        {
        },
        delegate()
        {
            m_TouchFlag = false;
        }).GetComponent<EventStoryTopBuyPopup>();

        pop.OKBtnList[0].onClick.AddListener(() =>
        {
            switch (m_BuyPopup[_popup_number[m_SelectNumber]].STATE)
            {
                case EventStoryTopBuyPopup.BUY_STATE.ABLE:
                    BuyItem(m_BuyPopup[_popup_number[m_SelectNumber]].SHOP_INFO);
                    break;

                case  EventStoryTopBuyPopup.BUY_STATE.COMPLETE:
                    // Outside the event period the press does nothing.
                    if (! Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.CheckEventPeriod(null))
                    {
                        return;
                    }
                    Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.StartEpisodeFromId(m_BuyPopup[_popup_number[m_SelectNumber]].GetEpisodeID(),
                        delegate()
                        {
                            Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.ChangeSceneToEventStoryTop();
                        }
                    );  
                    break;
            }

        });
    }

    /// <summary>
    /// 選択中エピソードの購入状態を確認する。
    /// </summary>
    private void CheckBuyState()
    {
        //購入状態の確認(エピソード)
        CEvent eve = new CEvent();
        // A user shop condition for the episode means it is bought (COMPLETE). Otherwise the
        // master condition decides: with none the state is ABLE; with one it is ABLE only if the
        // user also has a condition for the target shop, and UNABLE if not.
        eve.GetUserShopCondition(this, m_EpisodeShopList[m_SelectNumber].shop_id, 0,
            delegate (CIUserShopCondition res)
            {
                if (res == null)
                {
                    //１話の購入条件を取得
                    List<CIMstShopCondition> cond_list = DataControllerBase.GetMasterShopCondition(this, "base_shop_id = " + m_EpisodeShopList[m_SelectNumber].shop_id);
                    if (cond_list.Count > 0)
                    {
                        //条件があれば次のエピソードの完了状態を確認
                        eve.GetUserShopCondition(this, cond_list[0].target_shop_id, 0,
                            delegate(CIUserShopCondition target)
                            {
                                 if (target == null)
                                 {
                                    //完了していなければ進められない
                                    m_BuyState = EventStoryTopBuyPopup.BUY_STATE.UNABLE;
                                 }
                                 else
                                 {
                                     //完了していれば購入可能
                                     m_BuyState = EventStoryTopBuyPopup.BUY_STATE.ABLE;
                                 }
                            }
                        );
                    }
                    else
                    {
                        //条件がなければ確認不要。
                        m_BuyState = EventStoryTopBuyPopup.BUY_STATE.ABLE;      
                    }                    
                }
                else
                {
                    //購入済みの場合はプレイボタンを表示
                    m_BuyState = EventStoryTopBuyPopup.BUY_STATE.COMPLETE;
                }     
            }
        );

    }
    /// <summary>
    /// ストーリーの購入処理を行う。
    /// </summary>
    /// <param name="shop_info">ショップ情報</param>
    private void BuyItem(CIMstShop shop_info)
    {
        if (!Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.CheckEventPeriod(null))
        {
            return;
        }
        //　アイテムをもっているか確認
        CUser u = new CUser();
        int have = 0;
        //エピソード購入料金　＜　自分の所持石
        u.getUserProfile(this,
            delegate(CIUserProfile user_res)
            {
                // have is compared right after the call and stays 0 unless the callback has run.
                // For example, 50 stones against a price of 30 buys, while 20 against 30 opens the
                // not-enough dialog.
                have = user_res.free_stone + user_res.paid_stone;
            });

        if (have < shop_info.money)
        {
            //所有無料石(庫石}、課金石 確認
            Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.NotEnoughStone(0, null, () =>
            //エラー終了
            {
                m_TouchFlag = false;
            }, null);

            return;

        }
        // 購入
        CEvent c = new CEvent();
        c.buyEventItems( this ,Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.NowEntryEvent, shop_info.shop_id,
            delegate(List<CIUserShopResultInfo> buy_res)
            {
                // A non-null result marks the popup as bought, redraws it as COMPLETE, and opens
                // it again as the completion popup, whose OK button starts the episode. A null
                // result clears the tap lock.
                if (buy_res != null)
                {
                    //初回購入だったら点滅を解除
                    if (!m_FocusFlag && m_SelectNumber == 0)
                    {
                        m_FocusFlag = true;
                    }
                    //購入済みのポップアップの状態へと切り替え
                    m_BuyPopup[_popup_number[m_SelectNumber]].BUY = true;
                    m_BuyPopup[_popup_number[m_SelectNumber]].SettingState(EventStoryTopBuyPopup.BUY_STATE.COMPLETE);
                    //購入完了ポップアップを表示
                    EventStoryTopBuyPopup complete = Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.OpenTemplate(
                        m_BuyPopup[_popup_number[m_SelectNumber]], _buy_popup_position, delegate()
                        {
                        },
                        null).GetComponent<EventStoryTopBuyPopup>();

                    //プレイのボタンにアクション追加
                    complete.OKBtnList[0].onClick.AddListener(() =>
                    {
                        Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.StartEpisodeFromId(m_BuyPopup[_popup_number[m_SelectNumber]].GetEpisodeID(),
                            delegate()
                            {
                                Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.ChangeSceneToEventStoryTop();
                            }
                        );       
                    });
                }
                else
                {
                    m_TouchFlag = false;
                }
            },
            null);
    }
    /// <summary>
    /// チュートリアル説明のポップアップを表示
    /// </summary>
    public void TapTutorial()
    {
        // Same pattern in each tap handler: a rejected tap does nothing, otherwise the popup opens
        // at the centre and its first callback clears the lock.
        if (!CommonUtils.CheckMultiTap(ref m_TouchFlag))
        {
            return;
        }
        Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.OpenTemplate(_popup[(int)POPUP.TUTORIAL], Vector3.zero, delegate()
        {
            m_TouchFlag = false;
        }, null);
    }
    /// <summary>
    /// 親密度説明のポップアップを表示
    /// </summary>
    public void TapFavor()
    {
        if (!CommonUtils.CheckMultiTap(ref m_TouchFlag))
        {
            return;
        }
        Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.OpenTemplate(_popup[(int)POPUP.FAVOR], Vector3.zero, delegate()
        {
            m_TouchFlag = false;
        }, null);
    }
    /// <summary>
    /// イベントストーリーへと戻る
    /// </summary>
    public void TapStory()
    {
        if (!CommonUtils.CheckMultiTap(ref m_TouchFlag))
        {
            return;
        }
        if(! Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.CheckEventPeriod(null))
        {
            return;
        }
        // Passes both the tap lock and the event period check before changing to the event opening
        // scene.
        Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.ChangeSceneToEventOP();
    }
    /// <summary>
    /// 注意事項のポップアップを表示
    /// </summary>
    public void TapAttentionButton()
    {
        if (!CommonUtils.CheckMultiTap(ref m_TouchFlag))
        {
            return;
        }
        Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.OpenTemplate(_popup[(int)POPUP.ATTENTION], Vector3.zero, delegate()
        {
            m_TouchFlag = false;
        }, null);
    }
    /// <summary>
    /// 画面右上のボタンを押したときの処理
    /// </summary>
    public void TapGrobalButton()
    {
        // This handler does not check the tap lock.
        Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.EventHeaderMenu(0, null, null);
    }
      /// <summary>
      /// 初めの一話を購入したか確認する(購入していたら true、購入していない場合は Falseを返す)
      /// </summary>
      private bool CheckBuyStartEpisod()
      {
          bool check = false;
          if (m_EpisodeShopList.Count > 0)
          {
              CEvent eve = new CEvent();
              // check is read after the call and is true only if the callback has already run and
              // found a condition for the first episode.
              eve.GetUserShopCondition(this, m_EpisodeShopList[0].shop_id, 0,
                  delegate(CIUserShopCondition res)
                  {
                      if (res != null)
                      {
                          check = true;
                      }
                  }
              );
          }
          else
          {
              Debug.LogError("エピソードが取得できませんでした1");
          }
          return check;
      }
    /// <summary>
    /// 購入ボタンの点滅
    /// </summary>
    private IEnumerator FocusUpdate()
    {
        // Moves between Start and Start + _move_focus, one move every _move_frame seconds, and
        // checks m_FocusFlag between moves. Afterwards it destroys the _focus Image component.
        Vector2 Start = _focus.rectTransform.localPosition;
        Vector2 End = Start + _move_focus;
        bool move = true;

        while (!m_FocusFlag)
        {
            if(move)
            {
                iTweenCommon.MoveTo(_focus.rectTransform, End, _move_frame, iTween.EaseType.easeOutQuad, true);
            }
            else
            {
                iTweenCommon.MoveTo(_focus.rectTransform, Start, _move_frame, iTween.EaseType.easeOutQuad, true);
            }
            yield return new WaitForSeconds(_move_frame);
            if (move)
            {
                move = false;
            }
            else
            {
                move = true;
            }
        }
        Destroy(_focus);
        yield return null;
    }
}
