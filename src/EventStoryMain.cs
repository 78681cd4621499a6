/*
 * Drives the event story top screen. It shows a horizontal strip of story banners with arrows and
 * indicator icons, plus a bonus strip with its own arrows. Start waits for the event manager's
 * common asset bundle. It then builds banners from event shop items whose present and reward
 * resolve to an episode, and focuses the first buyable one. Update follows the strip index each
 * frame. Tapping a banner opens the buy popup. Its decide button checks stones and buys, then
 * reopens the popup to offer the episode. One m_TouchFlag guards the tap handlers and is cleared
 * by popup callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using System;
using Core.Base;

/// <summary>
/// イベントストーリートップシーンクラス
/// </summary>
public class EventStoryMain : EventSceneManagerBase
{
    /// <summary>
    /// Slot positions in m_TextList. The buy popup reads the same list by these numbers.
    /// </summary>
    public enum TEXT_ID
    {
        UNIT,
        NEED_JEWEL,
        HAVE_JEWEL,
        BUY_CONFILM,
        USE_JEWEL,
        BUY_END,
        NUM
    }

    /// <summary>
    /// バナーオブジェクト
    /// </summary>
    [SerializeField] public EventStoryMainBanner[] _banner_object;
    /// <summary>
    /// 購入ポップアップのアイコン スプライト
    /// </summary>
    [SerializeField] public Sprite[] _buy_popup_icon;
    /// <summary>
    /// 購入確認ポップアップのボタン用スプライト
    /// </summary>
    [SerializeField] public Sprite[] _buy_button_spr;
    /// <summary>
    /// バナー画像
    /// </summary>
    [SerializeField] public Sprite[] _banner_spr;
    /// <summary>
    /// 切り替え用アイコンスプライト
    /// </summary>
    [SerializeField] public Sprite[] _icon_spr;
    /// <summary>
    /// 左右矢印オブジェクト　配列　0:左。1:右
    /// </summary>
    [SerializeField] public GameObject[] _arrow_icon;
    /// <summary>
    /// Uses the same left/right layout as _arrow_icon, for the bonus strip driven by
    /// _under_banner_dial.
    /// </summary>
    [SerializeField] public GameObject[] _under_arrow_icon;
    /// <summary>
    /// アイコン画像
    /// </summary>
    [SerializeField] public Image[] _icon_object;
    /// <summary>
    /// アイコンの最初の位置
    /// </summary>
    [SerializeField] public Vector3 _icon_std_pos;
    /// <summary>
    /// アイコン間スペース
    /// </summary>
    [SerializeField] public Vector3 _icon_space;
    /// <summary>
    /// 購入確認ポップアップの位置
    /// </summary>
    [SerializeField] public Vector3 _buy_popup_pos;
    /// <summary>
    /// 矢印アイコンの外
    /// </summary>
    [SerializeField] public float _image_width;

    [SerializeField] public DialRect _under_banner_dial;
    /// <summary>
    /// Sets where the bonus strip's right arrow hides. With a value of 3, index 2 is the last page.
    /// </summary>
    [SerializeField] public int _max_under_banner_num;

    /// <summary>
    /// おまけ引継ぎ数表示ポップアップ
    /// </summary>
	[SerializeField] public EventPopupUI _popup;
	/// <summary>
	/// 購入確認ポップアップ
	/// </summary>
	[SerializeField] public EventStoryBuyPopup _buy_popup;
    /// <summary>
    /// バナースクロール窓
    /// </summary>
    [SerializeField] public DialRect _content_rect;
    /// <summary>
    /// チュートリアルポップアップ
    /// </summary>
	[SerializeField] public EventPopupUI _tutorial_popup;
	/// <summary>
	/// お気に入り登録ポップアップ
	/// </summary>
	[SerializeField] public EventPopupUI _favor_popup;

    /// <summary>
    /// Index of the banner in focus, clamped every frame in Update.
    /// </summary>
    public int m_NowIndex;
    private int m_MaxIndex;
    /// <summary>
    /// m_PrevIndex and m_PrevUnderIndex hold the last indices handled, so icon and arrow work runs
    /// only when an index changes.
    /// </summary>
    private int m_PrevIndex;
    private int m_PrevUnderIndex;
    /// <summary>
    /// This flag is shared by the tap handlers, so one open flow blocks the others until a callback
    /// sets it back to false.
    /// </summary>
    private bool m_TouchFlag;

    /// <summary>
    /// 開始処理
    /// </summary>
    private void Start()
    {
        InitText();
        StartCoroutine(WaitEndScene());
    }
    

    /// <summary>
    /// 共通処理の読み込みの終了を待ち、各処理を行う
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitEndScene()
    {
        // Polls once per frame until the manager singleton exists and reports its common asset
        // bundle as loaded. Banner setup uses NowEntryEvent from that manager.
        while (CachedMonoSingleton<EventManagerTypeB>.instance == null || !CachedMonoSingleton<EventManagerTypeB>.instance.CommonAssetBundleLoadFlg)
        {
            yield return null;
        }

        // アイコン位置設定
        SetIconPosition();
        // バナー設定
        SetBanner();

        // Waits while the strip reports SCROLL_H, so the index read below is taken only once the
        // strip has stopped scrolling.
        while (_content_rect.SCROLL_H)
        {
            yield return null;
        }

        // 現在のインデックス記憶
        m_NowIndex = _content_rect.HorizontalId;
        m_PrevUnderIndex = _under_banner_dial.HorizontalId;
        // Arrows are set once here. After that, Update refreshes them only when an index changes.
        CheckIconActive();
        CheckUnderBannerDial();

        // フェード終了
        CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
    }


    /// <summary>
    /// 画像アイコンの位置を設定
    /// </summary>
    private void SetIconPosition()
    {
        // 配列がある場合は処理
        if (_icon_object.Length > 0)
        {
            Vector3 temp_pos = Vector3.zero;
            for (int i = 0; i < _icon_object.Length; ++i)
            {
                if (_icon_object[i] != null)
                {
                    // Icon i sits at _icon_std_pos + _icon_space * i. With a start of (0,0,0) and
                    // spacing of (40,0,0), icon 2 lands at (80,0,0). Null slots are skipped but
                    // still count toward the spacing.
                    temp_pos = _icon_std_pos + _icon_space * i;
                    _icon_object[i].rectTransform.localPosition = temp_pos;
                }
            }
        }
    }

    /// <summary>
    /// ストーリー用バナー設定
    /// </summary>
    private void SetBanner()
    {
        CEvent async = new CEvent();
        List<CIMstShop> shop_list = new List<CIMstShop>();
        // shop_list is read right after this call, so only items the callback has stored by then
        // are used.
        async.GetEventSetItem(this,
            CachedMonoSingleton<EventManagerTypeB>.instance.NowEntryEvent,
            22, 1,//特別なシナリオ
            (res) =>
            {
                shop_list = res;
            });
        // m_MaxIndex follows the banner count. With four banners, Update clamps the index to 0..3.
        m_MaxIndex = _banner_object.Length - 1;

        List<CIMstEpisode> episode_list = new List<CIMstEpisode>();
        List<CIMstEpisode> episode_list_some = new List<CIMstEpisode>();
        List<int> exclusion_id_list = new List<int>() { };// 除外リスト
        List<CIMstShop> episode_shop_list = new List<CIMstShop>();
        // リストがあればエピソード設定作業
        if (shop_list.Count > 0)
        {
            int episode_id = 0;
            for (int i = 0; i < shop_list.Count; ++i)
            {
                // エピソードIDがあれば設定
                episode_id = GetEpisodeID(shop_list[i]);
                // GetEpisodeID gives 0 when the chain shop, present, reward does not end in an
                // episode, and such items are skipped.
                if (episode_id != 0)
                {
                    episode_list_some = DataControllerBase.GetMasterEpisode("id = " + episode_id.ToString());
                    if (episode_list_some == null || episode_list_some.Count <= 0)
                    {
                        Debug.LogWarning("Episode_ID : " + episode_id.ToString() + "はありません");
                    }
                    else
                    {
                        // Only the first matching episode row is used. episode_list and
                        // episode_shop_list grow together, so index i in each refers to the same
                        // shop item.
                        episode_list.Add(episode_list_some[0]);
                        exclusion_id_list.Add(shop_list[i].shop_id);
                        episode_shop_list.Add(shop_list[i]);
                    }
                }
            }
        }

        if (episode_list == null)
        {
            Debug.LogWarning("エピソードが取得できませんでした。");
        }

        // With no episodes, the banners are left unset and the strip index is not moved.
        if (episode_list.Count <= 0)
        {
            Debug.LogError("データが取得できませんでした");
            return;
        }

        // バナー設定
        for (int i = 0; i < _banner_object.Length && i < episode_list.Count; ++i)
        {
            // Banner i takes episode i, its shop item and _banner_spr[i]. The loop stops at
            // whichever of banners or episodes runs out first, so extra banners keep their
            // inspector state.
            _banner_object[i].SetBanner(_buy_button_spr, episode_list[i], episode_shop_list[i], _banner_spr[i], m_TextList[(int)TEXT_ID.UNIT].text);
        }


        // 購入可能な中で一番最初のものを先頭に設定
        for (int i = 0; i < _banner_object.Length; i++)
        {
            // ENABLED is true only for a banner not yet bought whose purchase conditions are met.
            // If no banner qualifies, the strip stays where it was.
            if (_banner_object[i].ENABLED)
            {
                _content_rect.SetHorizontalId(i, false);
                break;
            }
        }
    }

    /// <summary>
    /// エピソードID取得　ショップ情報→プレゼント情報→リワード情報
    /// 結局エピソードIDがほしい
    /// </summary>
    /// <param name="shop">ショップ情報</param>
    /// <returns>エピソードID</returns>
    private int GetEpisodeID(CIMstShop shop)
    {
        CEvent epi_api = new CEvent();
        List<CIMstPresent> pre_list = null;
        // pre_list is read right after the call, and only the first present's reward_id is
        // followed.
        epi_api.GetPresentData(this, shop.id, (res) =>
        {
            pre_list = res;
        });

        if (pre_list.Count <= 0)
        {
            Debug.LogWarning("プレゼント情報がありません : ID " + shop.id.ToString());
            return 0;
        }

        //プレゼント情報からリワード情報を取得
        List<CIMstReward> reward_list = DataControllerBase.GetMasterReward(this, "reward_id = " + pre_list[0].reward_id.ToString());
        if (reward_list.Count <= 0)
        {
            Debug.LogWarning("リワード情報がありません : ID " + pre_list[0].reward_id.ToString());
            return 0;
        }

        // エピソードIDがなかったら0を返す
        if (reward_list[0].type != 4)
        {
            // Type 4 rewards are the only ones turned into an episode ID (the reward's own id).
            // Every other type gives 0.
            return 0;
        }

        // リワードからエピソードIDを返す。
        return reward_list[0].id;
    }

    /// <summary>
    /// バナー→の処理
    /// </summary>
    private void Update()
    {
        // ストーリーバナー
        m_NowIndex = _content_rect.HorizontalId;
        // Clamps to 0..m_MaxIndex. Until SetBanner sets m_MaxIndex it is 0, so every index clamps
        // to 0 during loading.
        if (m_NowIndex < 0)
        {
            m_NowIndex = 0;
        }
        else if (m_NowIndex >= m_MaxIndex)
        {
            m_NowIndex = m_MaxIndex;
        }

        if (m_NowIndex != m_PrevIndex)
        {
            // _icon_spr[0] marks the focused banner's icon and _icon_spr[1] the others. Moving
            // from 0 to 2 resets icon 0 and highlights icon 2.
            _icon_object[m_PrevIndex].sprite = _icon_spr[1];
            _icon_object[m_NowIndex].sprite = _icon_spr[0];
            m_PrevIndex = m_NowIndex;

            CheckIconActive();
        }

        // おまけバナー
        if (m_PrevUnderIndex != _under_banner_dial.HorizontalId)
        {
            // CheckUnderBannerDial updates m_PrevUnderIndex itself, so this runs once per change.
            CheckUnderBannerDial();
        }

    }

    /// <summary>
    /// 矢印アイコンチェック
    /// </summary>
    private void CheckIconActive()
    {
        // 右端チェック
        if (m_NowIndex >= _banner_object.Length - 1)
        {
            // The right arrow (index 1) hides on the last banner and the left arrow (index 0) on
            // the first. An arrow is activated only when it is not already active in the
            // hierarchy.
            _arrow_icon[1].SetActive(false);
        }
        else
        {
            if (!_arrow_icon[1].activeInHierarchy)
            {
                _arrow_icon[1].SetActive(true);
            }
        }

        // 左端チェック
        if (m_NowIndex <= 0)
        {
            _arrow_icon[0].SetActive(false);
        }
        else
        {
            if (!_arrow_icon[0].activeInHierarchy)
            {
                _arrow_icon[0].SetActive(true);
            }
        }
    }

    /// <summary>
    /// おまけ情報の矢印アイコンチェック
    /// </summary>
    private void CheckUnderBannerDial()
    {
        m_PrevUnderIndex = _under_banner_dial.HorizontalId;
        // 右端チェック
        if (m_PrevUnderIndex >= _max_under_banner_num - 1)
        {
            _under_arrow_icon[1].SetActive(false);
        }
        else
        {
            if (!_under_arrow_icon[1].activeInHierarchy)
            {
                _under_arrow_icon[1].SetActive(true);
            }
        }

        // 左端チェック
        if (m_PrevUnderIndex <= 0)
        {
            _under_arrow_icon[0].SetActive(false);
        }
        else
        {
            if (!_under_arrow_icon[0].activeInHierarchy)
            {
                _under_arrow_icon[0].SetActive(true);
            }
        }
    }

    /// <summary>
    /// バナー送る
    /// </summary>
    public void AddBanner()
    {
        // Moves the strip with AddHorizontalId(-1) unless the focused index is at or past the
        // banner count.
        if (m_NowIndex >= _banner_object.Length)
        {
            return;
        }

        _content_rect.AddHorizontalId(-1);

    }

    /// <summary>
    /// バナー戻る
    /// </summary>
    public void DecBanner()
    {
        // Does nothing when the first banner is in focus.
        if (m_NowIndex <= 0)
        {
            return;
        }

        _content_rect.DecHorizontalId(-1);

    }

    /// <summary>
    /// バナーをタップ
    /// </summary>
    public void TapBanner()
    {
        if (!CommonUtils.CheckMultiTap(ref m_TouchFlag))
        {
            return;
        }
        // The serialized popup is enabled only around OpenTemplate and disabled again afterwards.
        // The object returned by OpenTemplate is the one configured.
        _buy_popup.gameObject.SetActive(true);
        // Both callbacks clear m_TouchFlag, so closing the popup by either path re-enables taps.
        EventStoryBuyPopup popup = CachedMonoSingleton<EventManagerTypeB>.instance.OpenTemplate(_buy_popup, _buy_popup_pos,
            () =>
            {
                m_TouchFlag = false;
            },
            () =>
            {
                m_TouchFlag = false;
            }).GetComponent<EventStoryBuyPopup>();
        // The icon, name and shop all come from the focused banner at m_NowIndex.
        popup.SetDetaile(_buy_popup_icon[m_NowIndex], _banner_object[m_NowIndex].NAME, _banner_object[m_NowIndex].SHOP,m_TextList);
        // The first OK button leads to TapDecideButton, which runs the purchase.
        popup.OKBtnList[0].onClick.AddListener(() => { TapDecideButton(); });
        _buy_popup.gameObject.SetActive(false);
    }

    /// <summary>
    /// 決定ボタンタップ
    /// </summary>
    private void TapDecideButton()
    {
        if (!CommonUtils.CheckMultiTap(ref m_TouchFlag))
        {
            return;
        }
        // Purchases are refused outside the event period.
        if (!CachedMonoSingleton<EventManagerTypeB>.instance.CheckEventPeriod())
        {
            return;
        }

        // イベントストーリーを購入
        // 石をチェック
        CUser user = new CUser();
        int have = 0;
        // have starts at 0 and holds the free plus paid stones the callback has set by the time of
        // the comparison.
        user.getUserProfile(this, (user_res) =>
        {
            have = user_res.free_stone + user_res.paid_stone;
        });

        // With 250 stones and a price of 300, the not-enough-stone dialog opens, and its callback
        // clears m_TouchFlag.
        if (have < _banner_object[m_NowIndex].SHOP.money)
        {
            CachedMonoSingleton<EventManagerTypeB>.instance.NotEnoughStone(0, null, () =>
            {
                m_TouchFlag = false;
            });
            return;
        }
        else
        {
            CEvent async = new CEvent();
            async.buyEventItems(this, CachedMonoSingleton<EventManagerTypeB>.instance.NowEntryEvent, _banner_object[m_NowIndex].SHOP.shop_id, (buy_res) =>
            {
                // A non-null buy result counts as success. A null result only clears m_TouchFlag.
                if (buy_res != null)
                {
                    // バナーの状態更新
                    BannerUpdate();
                    // 購入完了を確認
                    EventStoryBuyPopup popup = CachedMonoSingleton<EventManagerTypeB>.instance.OpenTemplate(_buy_popup, _buy_popup_pos,
                    () =>
                    {
                        m_TouchFlag = false;
                    },
                    () =>
                    {
                        m_TouchFlag = false;
                    }).GetComponent<EventStoryBuyPopup>();
                    // BannerUpdate has already rechecked every banner. The same popup is then
                    // reopened in its post-purchase mode, with the price as the paid amount.
                    popup.ChangePopupText(_buy_popup_icon[m_NowIndex] ,_banner_object[m_NowIndex].NAME, _banner_object[m_NowIndex].SHOP.money,m_TextList);
                    // The second OK button starts the bought episode.
                    popup.OKBtnList[1].onClick.AddListener(() => { ReadEpisode(); });
                }
                else
                {
                    m_TouchFlag = false;
                }
            }, null);
        }
    }

    /// <summary>
    /// エピソード再生
    /// </summary>
    public void ReadEpisode()
    {
        // Plays the focused banner's episode, then reloads this story scene when playback ends.
        CachedMonoSingleton<EventManagerTypeB>.instance.StartEpisodeFromId(_banner_object[m_NowIndex].EPISODE.id, () =>
        {
            Debug.Log("ストーリー再生");
            CachedMonoSingleton<EventManagerTypeB>.instance.ChangeSceneToEventStoryMain();
        });
    }

    /// <summary>
    /// バナーの状態を更新
    /// </summary>
    private void BannerUpdate()
    {
        for (int i = 0; i < _banner_object.Length; ++i)
        {
            // Each banner re-reads its bought state, so the one just bought switches to its stamp
            // and read button.
            _banner_object[i].CheckBannerStatus();
        }
    }

    /// <summary>
    /// 大元ボタンタップ
    /// </summary>
    public void TapGlobalButton()
    {
        if (!CommonUtils.CheckMultiTap(ref m_TouchFlag))
        {
            return;
        }

        // イベントメニューのポップアップ表示
        CachedMonoSingleton<EventManagerTypeB>.instance.EventHeaderMenu(0, null, () =>
        {
            m_TouchFlag = false;
        });
    }

    /// <summary>
    /// お知らせボタンタップ
    /// </summary>
    public void TapMenu1Button()
    {
        if (!CommonUtils.CheckMultiTap(ref m_TouchFlag))
        {
            return;
        }

        // The tutorial, favorite and panel popups follow the same enable, open, disable pattern as
        // TapBanner.
        _tutorial_popup.gameObject.SetActive(true);
        CachedMonoSingleton<EventManagerTypeB>.instance.OpenTemplate(_tutorial_popup, Vector3.zero, null, () =>
        {
            m_TouchFlag = false;
        });
        _tutorial_popup.gameObject.SetActive(false);
    }

    /// <summary>
    /// お気に入りボタンタップ
    /// </summary>
    public void TapMenu2Button()
    {
        if (!CommonUtils.CheckMultiTap(ref m_TouchFlag))
        {
            return;
        }

        _favor_popup.gameObject.SetActive(true);
        CachedMonoSingleton<EventManagerTypeB>.instance.OpenTemplate(_favor_popup, Vector3.zero, null, () =>
        {
            m_TouchFlag = false;
        });
        _favor_popup.gameObject.SetActive(false);
    }

    /// <summary>
    /// 紹介編へボタン
    /// </summary>
    public void TapMenu3Button()
    {
        if (!CommonUtils.CheckMultiTap(ref m_TouchFlag))
        {
            return;
        }
        // スタートシーンに戻る
        CachedMonoSingleton<EventManagerTypeB>.instance.ChangeSceneToEventOP();
    }

    /// <summary>
    /// 引継ぎ情報パネルボタンをタップ
    /// </summary>
    public void TapPanelButton()
    {
        if (!CommonUtils.CheckMultiTap(ref m_TouchFlag))
        {
            return;
        }

        _popup.gameObject.SetActive(true);
        CachedMonoSingleton<EventManagerTypeB>.instance.OpenTemplate(_popup, Vector3.zero, null, () =>
        {
            m_TouchFlag = false;
        });
        _popup.gameObject.SetActive(false);
    }

    /// <summary>
    /// 石購入シーンへボタン
    /// </summary>
    public void ChnageToBuyScene()
    {
        // お店シーンに飛ばす
        CachedMonoSingleton<EventManagerTypeB>.instance.ChangeSceneToEventBuySpecialItem();
    }
}
