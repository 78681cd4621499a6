/*
 * Fills the story purchase popup in two modes. SetDetaile shows the price, the player's total
 * stones and a confirmation, with the close and decide buttons. ChangePopupText reuses the same
 * text slots after a purchase to show the amount paid and a read button. Both take a text list
 * whose slots follow EventStoryMain.TEXT_ID when called from there. Both sum free and paid stones
 * from the user profile into m_HaveMoney before formatting. The enums map fixed positions in the
 * serialized arrays, so the inspector order of _button, _over_text and _under_text must match
 * them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Core.Base;

/// <summary>
/// イベント メインシーン ストーリー購入ポップアップクラス
/// </summary>
public class EventStoryBuyPopup : EventPopupUI
{
    /// <summary>
    /// アイコン画像オブジェクト
    /// </summary>
    [SerializeField] public Image _icon_image;
    /// <summary>
    /// テキスト親オブジェクト
    /// </summary>
    [SerializeField] public GameObject[] _text_parent;
    /// <summary>
    /// 上段テキスト
    /// </summary>
    [SerializeField] public Text[] _over_text;
    /// <summary>
    /// 下段テキスト
    /// </summary>
    [SerializeField] public Text[] _under_text;
    /// <summary>
    /// ボタン
    /// </summary>
    [SerializeField] public Button[] _button;

    /// <summary>
    /// ボタン
    /// </summary>
    private enum BUTTON
    {
        /// <summary>
        /// Indexes into _button: 0 close, 1 decide, 2 read. NUM is the count.
        /// </summary>
        CLOSE,
        DECIDE,
        READ,
        NUM
    }

    /// <summary>
    /// 上段テキスト
    /// </summary>
    private enum OVER_TEXT
    {
        /// <summary>
        /// Indexes into _over_text: the label and value for the upper line, then the label and
        /// value for the lower line.
        /// </summary>
        OVER,
        OVER_VALUE,
        UNDER,
        UNDER_VALUE,
        NUM
    }

    /// <summary>
    /// テキスト親オブジェクト
    /// </summary>
    private enum TEXT_PARENT
    {
        /// <summary>
        /// Indexes into _text_parent: 0 upper block, 1 lower block.
        /// </summary>
        OVER,
        UNDER,
        NUM
    }

    /// <summary>
    /// 下段テキスト
    /// </summary>
    private enum UNDER_TEXT
    {
        /// <summary>
        /// Indexes into _under_text: 0 name, 1 confirmation sentence.
        /// </summary>
        NAME,
        CONFIMATION,
        NUM
    }

    /// <summary>
    /// ポップアップ設定の為の情報をまとめてもらう
    /// </summary>
    private CIMstShop m_ShopInfo;
    /// <summary>
    /// ショップ名称
    /// </summary>
    private string m_Name;
    /// <summary>
    /// 所有数
    /// </summary>
    private int m_HaveMoney;
    /// <summary>
    /// 必要数
    /// </summary>
    private int m_Money;
    /// <summary>
    /// 多重タップ防止フラグ
    /// </summary>
    private bool m_TouchFlag;

    /// <summary>
    /// This list is read by fixed number in SetText and ChangePopupText. It needs at least six
    /// entries, since slot 5 is read.
    /// </summary>
    protected List<EventTextResource.EventSceneText> m_TextList;

    /// <summary>
    /// ストーリーバナー用詳細設定
    /// </summary>
    /// <param name="icon">アイコン</param>
    /// <param name="name">ショップ名称</param>
    /// <param name="shop">ショップ情報</param>
    /// <param name="list">テキストリスト</param>
    public void SetDetaile(Sprite icon, string name, CIMstShop shop,List<EventTextResource.EventSceneText> list)
    {
        // A null shop keeps the shop stored by an earlier call, so SetText then formats that
        // earlier price.
        if (shop != null)
        {
            m_ShopInfo = shop;
        }
        m_TextList = list;
        
        // ショップ名称ネームを取得
        m_Name = name;
        // テキスト設定
        SetText(m_ShopInfo);
        // アイコン設定
        if (_icon_image != null)
        {
            _icon_image.sprite = icon;
        }

        // ボタンの表示切り替え
        _button[(int)BUTTON.CLOSE].gameObject.SetActive(true);
        // In the pre-purchase mode, close and decide are shown and the read button is hidden.
        _button[(int)BUTTON.DECIDE].gameObject.SetActive(true);
        _button[(int)BUTTON.READ].gameObject.SetActive(false);
        // 多重起動防止
        m_TouchFlag = false;
    }

    /// <summary>
    /// テキスト設定
    /// </summary>
    private void SetText(CIMstShop shop)
    {
        // 所持クリスタを取得
        CUser user = new CUser();
        // m_HaveMoney is read below right after this call returns. The numbers shown are whatever
        // the callback has stored by then.
        user.getUserProfile(this, (user_res)=>
        {
            m_HaveMoney = user_res.free_stone + user_res.paid_stone;
        });

        // 必要数を設定
        if (shop != null)
        {
            m_Money = shop.money;
        }

        //上段
        // 単位
        if (_over_text.Length > 0)
        {
            if (_over_text[(int)OVER_TEXT.OVER])
            {
                _over_text[(int)OVER_TEXT.OVER].text = m_TextList[1].text;
            }
            // 必要数
            if (_over_text[(int)OVER_TEXT.OVER_VALUE])
            {
                // Slot 0 is a format string. A format of "{0}" with a price of 300 shows "300".
                // Slot 1 is the label above it.
                _over_text[(int)OVER_TEXT.OVER_VALUE].text = string.Format(m_TextList[0].text, m_Money.ToString());
            }
            // 現在の所持数
            if (_over_text[(int)OVER_TEXT.UNDER])
            {
                // Slot 2 is the label for the player's current holdings.
                _over_text[(int)OVER_TEXT.UNDER].text = m_TextList[2].text;
            }
            if (_over_text[(int)OVER_TEXT.UNDER_VALUE])
            {
                _over_text[(int)OVER_TEXT.UNDER_VALUE].text = string.Format(m_TextList[0].text, m_HaveMoney.ToString());
            }
        }
        
        // 下段
        if (_under_text.Length > 0)
        {
            // ショップ情報のキャラ名
            if (_under_text[(int)UNDER_TEXT.NAME])
            {
                _under_text[(int)UNDER_TEXT.NAME].text = m_Name;
            }
            // 確認文章
            if (_under_text[(int)UNDER_TEXT.CONFIMATION])
            {
                // Slot 3 holds the confirmation sentence, matching TEXT_ID.BUY_CONFILM.
                _under_text[(int)UNDER_TEXT.CONFIMATION].text = m_TextList[3].text;
            }
        }
    }

    /// <summary>
    /// ストーリーアイテム　キャラのテキストなどを変更
    /// </summary>
    /// <param name="icon"></param>
    public void ChangePopupText(Sprite icon, string name, int paid, List<EventTextResource.EventSceneText> list)
    {
        // アイコンを設定
        if (_icon_image != null)
        {
            _icon_image.sprite = icon;
        }
        m_TextList = list;

        // ボタンの表示切り替え
        _button[(int)BUTTON.CLOSE].gameObject.SetActive(false);
        _button[(int)BUTTON.DECIDE].gameObject.SetActive(false);
        // After a purchase only the read button stays visible.
        _button[(int)BUTTON.READ].gameObject.SetActive(true);

        // 所持クリスタを取得
        CUser user = new CUser();
        user.getUserProfile(this, (user_res) =>
        {
            m_HaveMoney = user_res.free_stone + user_res.paid_stone;
        });
        // 上段テキストを変化
        if (_over_text.Length > 0)
        {
            if (_over_text[(int)OVER_TEXT.OVER])
            {
                _over_text[(int)OVER_TEXT.OVER].text = m_TextList[4].text;
            }
            // 使用ジュエル数
            if (_over_text[(int)OVER_TEXT.OVER_VALUE])
            {
                // The paid amount comes from the caller rather than m_Money, so this mode does not
                // depend on an earlier SetDetaile call.
                _over_text[(int)OVER_TEXT.OVER_VALUE].text = string.Format(m_TextList[0].text, paid.ToString());
            }
            // 現在の所持数
            if (_over_text[(int)OVER_TEXT.UNDER])
            {
                _over_text[(int)OVER_TEXT.UNDER].text = m_TextList[1].text;
            }
            if (_over_text[(int)OVER_TEXT.UNDER_VALUE])
            {
                _over_text[(int)OVER_TEXT.UNDER_VALUE].text = string.Format(m_TextList[0].text, m_HaveMoney.ToString());
            }
        }

        // 下段テキストを変化
        if (_under_text.Length > 0)
        {
            // ショップ情報のキャラ名
            if (_under_text[(int)UNDER_TEXT.NAME])
            {
                _under_text[(int)UNDER_TEXT.NAME].text = name;
            }
            // 確認文章
            if (_under_text[(int)UNDER_TEXT.CONFIMATION])
            {
                // Slot 5 matches TEXT_ID.BUY_END.
                _under_text[(int)UNDER_TEXT.CONFIMATION].text = m_TextList[5].text;
            }
        }

        // Clearing the flag lets TapReadButton pass its check once for this popup.
        m_TouchFlag = false;
    }

    /// <summary>
    /// 読むボタンタップ
    /// </summary>
    public void TapReadButton()
    {
        // The body is only the multi-tap check against m_TouchFlag, which both setup methods
        // clear.
        if (!CommonUtils.CheckMultiTap(ref m_TouchFlag))
        {
            return;
        }
    }
}
