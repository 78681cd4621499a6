/*
 * Shows one story banner: its image, a jewel price, a buy button, a read button and a bought
 * stamp. SetBanner stores the shop item, episode and unit text, then CheckBannerStatus decides the
 * state. Bought banners show the stamp and read button and destroy the buy widgets. Others show
 * the price and enable buying only when the shop has no conditions or one of its target shops is
 * met. EventStoryMain calls SetBanner once and CheckBannerStatus again after each purchase, and
 * reads ENABLED, NAME, SHOP and EPISODE.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using System;
using Core.Base;

/// <summary>
/// イベントストーリートップ　バナークラス
/// </summary>
public class EventStoryMainBanner : MonoBehaviour
{
    /// <summary>
    /// Indexes into _button: 0 buy, 1 read.
    /// </summary>
    private enum BUTTON
    {
        BUY,
        READ,
        NUM
    }
    /// <summary>
    /// ボタンオブジェクト　0:購入ボタン　1:読むボタン
    /// </summary>
    [SerializeField] public Button[] _button;
    /// <summary>
    /// バナー画像//
    /// </summary>
    [SerializeField] public Image _banner;
    /// <summary>
    /// 購入済みスタンプ//
    /// </summary>
    [SerializeField] public Image _stamp;
    /// <summary>
    /// 必要ジュエル数テキスト
    /// </summary>
    [SerializeField] public Text _jewel_text;
    /// <summary>
    /// ジュエル素材画像
    /// </summary>
    [SerializeField] public Image _jewel_image;

    /// <summary>
    /// このバナーが登録しているショップ情報
    /// </summary>
    private CIMstShop m_ShopInfo;
    /// <summary>
    /// This is the episode the read flow plays, and its name becomes m_Name.
    /// </summary>
    private CIMstEpisode m_Episode;
    /// <summary>
    /// キャラクター名称
    /// </summary>
    private string m_Name;
    /// <summary>
    /// 購入ボタンを起動するかどうか
    /// </summary>
    private bool m_BuyEnabled;
    /// <summary>
    /// 購入可能かどうか
    /// </summary>
    private bool m_BuyFlag;
    /// <summary>
    /// 単位テキスト
    /// </summary>
    private string m_UnitText;
    /// <summary>
    /// 購入ボタン用スプライト配列
    /// </summary>
    private Sprite[] m_BuyButtonSprArray;

    /// <summary>
    /// 購入ボタンが起動中かどうか
    /// </summary>
    public bool ENABLED
    {
        get
        {
            // Only CheckBannerStatus and CheckBuyEnabled set this. It is false after purchase or
            // when conditions are not met.
            return m_BuyEnabled;
        }
    }

    /// <summary>
    /// 購入済みかどうか
    /// </summary>
    public bool BUY
    {
        get
        {
            return m_BuyFlag;
        }
        set
        {
            // The setter changes m_BuyFlag only. CheckBannerStatus overwrites it on its next run.
            m_BuyFlag = value;
        }
    }

    public CIMstEpisode EPISODE
    {
        get
        {
            return m_Episode;
        }
    }

    /// <summary>
    /// キャラクター名
    /// </summary>
    public string NAME
    {
        get
        {
            return m_Name;
        }
    }

    /// <summary>
    /// ショップ情報
    /// </summary>
    public CIMstShop SHOP
    {
        get
        {
            return m_ShopInfo;
        }
    }

    /// <summary>
    /// バナー設定スタート
    /// </summary>
    /// <param name="spr_array">購入ボタン用スプライト</param>
    /// <param name="episode">エピソード情報</param>
    /// <param name="shop">ショップ情報</param>
    /// <param name="banner_spr">バナー画像</param>
    /// <param name="text">単位テキスト</param>
    public void SetBanner(Sprite[] spr_array,CIMstEpisode episode, CIMstShop shop, Sprite banner_spr, string text)
    {
        // ボタン画像を設定
        if (spr_array != null)
        {
            // A null array keeps any earlier sprites. With none stored, the buy button keeps its
            // own sprite.
            m_BuyButtonSprArray = spr_array;
        }


        // A missing episode or shop is only logged and setup continues. A null shop shows a price
        // of 0 and is never buyable.
        if (episode == null)
        {
            Debug.LogWarning("エピソード情報がありません");
        }
        if (shop == null)
        {
            Debug.LogWarning("ショップ情報がありません");
        }

        if (_banner != null)
        {
            _banner.sprite = banner_spr;
        }

        // ショップ情報を保存
        m_ShopInfo = shop;
        m_Episode = episode;

        // キャラクター名称を取得
        m_Name = m_Episode != null ? m_Episode.name : null;

        m_UnitText = text;
        // バナー情報の確認
        CheckBannerStatus();
    }

    /// <summary>
    /// バナー状態を確認//
    /// </summary>
    public void CheckBannerStatus()
    {
        // 購入ボタンの起動状態をチェック
        CheckBuyStatus();

        /*場合分け
         購入済みかどうか　→　購入済　　　：　スタンプ表示　ボタン切り替え（読むのみ）　ボタン以外破棄
                                          → 未購入　　　
        　　購入上限に達してるかどうか　→　上限達してない　：　必要ジュエル表示　ボタン表示　
                         *購入処理は非表示のボタンの処理でやる
                                        → 上限達してる　  ：   購入ボタン無効*/
        if (m_BuyFlag)
        {
            // The null checks matter on repeated calls. Unity objects removed with Destroy compare
            // equal to null, so a later pass skips the buy button, text and image already
            // destroyed.
            if (_stamp != null)
                _stamp.enabled = true;
            if (_button[(int)BUTTON.READ] != null)
                _button[(int)BUTTON.READ].gameObject.SetActive(true);
            // 購入ボタンの破棄
            if (_button[(int)BUTTON.BUY] != null)
                GameObject.Destroy(_button[(int)BUTTON.BUY].gameObject);

            if (_jewel_text != null)
                GameObject.Destroy(_jewel_text.gameObject);

            if (_jewel_image)
                GameObject.Destroy(_jewel_image.gameObject);

            // ボタン起動ステータス
            m_BuyEnabled = false;
        }
        else
        {
            CheckBuyEnabled();
        }
    }

    /// <summary>
    /// 購入ボタンが起動中かどうか
    /// </summary>
    private void CheckBuyEnabled()
    {
        if (_stamp != null)
            _stamp.enabled = false;
        if (_button[(int)BUTTON.BUY] != null)
            _button[(int)BUTTON.BUY].gameObject.SetActive(true);
        if (_button[(int)BUTTON.READ] != null)
            _button[(int)BUTTON.READ].gameObject.SetActive(false);

        if (_jewel_text != null)
        {
            if (m_ShopInfo == null)
            {
                Debug.LogWarning("ショップ情報がありません");
                // m_UnitText is a format string. With "{0}" and money 300 the text reads "300".
                _jewel_text.text = string.Format(m_UnitText, 0);
            }
            else
            {
                _jewel_text.text = string.Format(m_UnitText, m_ShopInfo.money);
            }
        }

        // Sprite 0 shows a usable button and sprite 1 a disabled one. Turning off the Button
        // component stops clicks while the object stays visible.
        if (CheckBuyEnable())
        {
            // 購入ボタンを動作させる
            if (m_BuyButtonSprArray != null)
                _button[(int)BUTTON.BUY].GetComponent<Image>().sprite = m_BuyButtonSprArray[0];
            _button[(int)BUTTON.BUY].enabled = true;
            m_BuyEnabled = true;
        }
        else
        {
            // 購入ボタンを動作させない
            if (m_BuyButtonSprArray != null)
                _button[(int)BUTTON.BUY].GetComponent<Image>().sprite = m_BuyButtonSprArray[1];
            _button[(int)BUTTON.BUY].enabled = false;
            m_BuyEnabled = false;
        }
    }

    /// <summary>
    /// 購入済みかどうかチェック
    /// </summary>
    private void CheckBuyStatus()
    {
        // Without a shop the banner counts as not bought.
        if (m_ShopInfo == null)
        {
            m_BuyFlag = false;
            return;
        }
        CEvent async = new CEvent();
        async.GetUserShopCondition(this, m_ShopInfo.shop_id, 0,
            (condition) =>
            {
                // Bought means GetUserShopCondition returns a non-null record for this shop.
                // CheckBannerStatus reads whatever m_BuyFlag the callback has set by then.
                if (condition == null)
                {
                    m_BuyFlag = false;
                }
                else
                {
                    m_BuyFlag = true;
                }
            });
    }

    /// <summary>
    /// 購入可能かどうかチェック
    /// </summary>
    /// <returns></returns>
    private bool CheckBuyEnable()
    {
        bool enable = false;
        if (m_ShopInfo == null)
        {
            return false;
        }
        CEvent async = new CEvent();
        List<CIMstShopCondition> condition_list = DataControllerBase.GetMasterShopCondition(this, "base_shop_id = " + m_ShopInfo.shop_id.ToString());
        // No condition rows means no prerequisite, so the banner is buyable.
        if (condition_list == null || condition_list.Count <= 0)
        {
            return true;
        }

        // Conditions are OR'd: the first target shop with a non-null user record makes the banner
        // buyable. With conditions on two shops and only the second met, the result is true.
        for (int i = 0; i < condition_list.Count; ++i)
        {
            async.GetUserShopCondition(this, condition_list[i].target_shop_id, 0, (res_condition) =>
            {
                if (res_condition != null)
                {
                    enable = true;
                }
            });
            if (enable)
            {
                break;
            }
        }

        return enable;
    }
}
