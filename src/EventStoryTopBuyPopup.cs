/*
 * A purchase popup for one event episode, laid out for three states: unable to buy, able to buy,
 * and bought. The caller sets SHOP_INFO and TEXT_LIST and then calls SettingState. SettingState
 * resolves the episode title through shop, present, reward and episode master data, and
 * ChangeLayout shows the state's object, places the buttons and fills the texts. Texts come from
 * m_TextList by index through TEXT, with offsets in the bought state. Several lookups read values
 * that their callbacks write, so they need each callback to have run before its call returns.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EventStoryTopBuyPopup : EventPopupUI
{
    //Popup_image(0:閉じる 1:決定)
    private enum BUTTON
    {
        CLOSE,
        DECIDE,
        NUM,
    };

    /// <summary>
    /// ChangeLayout activates the _object entry whose index equals this state's value.
    /// </summary>
    public enum BUY_STATE
    {
        UNABLE,
        ABLE,
        COMPLETE,
        NUM,
    };

    /// <summary>
    /// Indexes into _text. m_TextList uses the same indices except in ChangeCompleteText, where
    /// some entries are offset by one.
    /// </summary>
    private enum TEXT
    {
        UnableOverText,
        UnableUnderText,
        AbleTextTitle1,
        AbleTextDetaile1,
        AbleTextTitle2,
        AbleTextDetaile2,
        AbleTextName,
        CompleteOverTextTitle,
        CompleteStoryTitle,
        CompleteUnderrText,
        NUM,
    }

    /// <summary>
    /// x is the horizontal offset and y the shared height. Decide sits at +x and close at −x,
    /// except in the unable state, where close alone sits at x 0.
    /// </summary>
    public Vector2 _button_position;
    public GameObject[] _object;
    public Image[] _button;
    public Sprite[] _close_button_sprite;
    public Sprite[] _decide_button_sprite;
    public Text[] _text;
    /// <summary>
    /// Story title position: index 0 when the favor line is shown, index 1 when it is hidden.
    /// </summary>
    public Vector3[] _complete_text_pos = new Vector3[] { new Vector3(0, 25.0f, 0), new Vector3(0, -10.0f, 0) };

    private CIMstShop m_ShopInfo;
    private BUY_STATE m_State;
    private string m_Title;
    /// <summary>
    /// Set through BUY before a purchase result is shown; it selects the just-bought texts and is
    /// cleared at the end of ChangeCompleteText.
    /// </summary>
    private bool m_BuyFlag;
    private List<EventTextResource.EventSceneText> m_TextList;

    /// <summary>
    /// プロパティ
    /// </summary>
    public BUY_STATE STATE
    {
        get { return m_State; }
    }
    public CIMstShop SHOP_INFO
    {
        get { return m_ShopInfo; }
        set { m_ShopInfo = value; }
    }
    public bool BUY
    {
        set { m_BuyFlag = value; }
    }
    public List<EventTextResource.EventSceneText> TEXT_LIST
    {
        set { m_TextList = value; }
    }
    /// <summary>
    /// エピソードのIDを取る取得する。
    /// </summary>
    /// <returns>エピソードのID</returns>
    public int GetEpisodeID()
    {
        // Needs SHOP_INFO to be set first.
        return GetEpisodeID(m_ShopInfo.id);
    }
    /// <summary>
    /// 引数 shop_idで指定したエピソードのIDを取る得
    /// </summary>
    /// <param name="shop_id">ショップのid</param>
    /// <returns>エピソードのID</returns>
    public int GetEpisodeID(int shop_id)
    {
        // The episode ID is the id of the first reward; an empty reward list makes the [0] index
        // throw.
        return GetRewardList(shop_id)[0].id;
    }
    /// <summary>
    /// 引数 shop_idのショップのリワード情報をリストで取得する。
    /// </summary>
    /// <param name="shop_id">取得したいリワードのshop_id</param>
    /// <returns>shop_idのショップID</returns>
    public List<CIMstReward> GetRewardList(int shop_id)
    {
        // Chain: present data for the shop, then the rewards whose reward_id matches the first
        // present. An error is logged and an empty list returned when either step finds nothing.
        CEvent c = new CEvent();
        List<CIMstPresent> pre_list = new List<CIMstPresent>();
        List<CIMstReward> res_list = new List<CIMstReward>();

        //プレゼント情報取得
        c.GetPresentData(this, shop_id, 
            delegate(List<CIMstPresent> res)
            {
                // pre_list is read right after GetPresentData, so it holds results only if this
                // callback has run by then. Otherwise it stays empty and the method returns early.
                pre_list = res;
            }
        );
        if(pre_list.Count <= 0)
        {
            Debug.LogError("プレゼント情報がありません : ID " + shop_id.ToString());
            return res_list;
        }

        //リワード情報取得
        res_list = DataControllerBase.GetMasterReward(this, "reward_id = " + pre_list[0].reward_id.ToString());
        if (res_list.Count <= 0)
        {
            Debug.LogError("リワード情報がありません : ID " + pre_list[0].reward_id.ToString());
            return res_list;
        }

        if(res_list[0].type != 4)
        {
            return res_list;
        }

        return res_list;
    }

    void Start()
    {

        m_BuyFlag = false;
        m_State = BUY_STATE.UNABLE;
    }
    /// <summary>
    /// 引数のstateの状態で必要な文字、ボタンを配置する。
    /// </summary>
    /// <param name="state">購入ポップアップのステート</param>
    public void SettingState( BUY_STATE state )
    {
        m_State = state;
        // The title is looked up again on each call, through shop id, then episode id, then the
        // episode master.
        m_Title = GetEpisodeTitle(GetEpisodeID(m_ShopInfo.id));
        ChangeLayout();
    }
    /// <summary>
    /// stateのレイアウトへと変更する。
    /// </summary>
    private void ChangeLayout()
    {
        //画像の切り替え
        for (int i = 0; i < _object.Length; ++i )
        {
            // Null entries are skipped. For example, state ABLE (1) turns on _object[1] and turns
            // off every other non-null entry.
            if (_object[i] != null)
            {
                if (i == (int)m_State)
                {
                    _object[i].SetActive(true);
                }
                else
                {
                    _object[i].SetActive(false);
                }
            }
        }

        // ABLE and COMPLETE share SettingButton, passing 0 or 1 to pick sprites and texts; any
        // other value gets only the object switch.
        switch (m_State)
        {
            case BUY_STATE.UNABLE:
                SettingUnable();
                break;
            case BUY_STATE.ABLE:
                SettingButton(0);
                break;
            case BUY_STATE.COMPLETE:
                SettingButton(1);
                break;
        }
    }
    /// <summary>
    /// 引数で指定したエピソードのタイトルを取得する。
    /// </summary>
    /// <param name="id">エピソードのID</param>
    /// <returns>取得したタイトル</returns>
    private string GetEpisodeTitle(int id)
    {
        string title = string.Empty;

        // The title stays empty when there is no shop info or no matching episode.
        if (m_ShopInfo != null)
        {
            List<CIMstEpisode> res_list = new List<CIMstEpisode>();
            res_list = DataControllerBase.GetMasterEpisode("id = " + id.ToString());
            if (res_list == null || res_list.Count <= 0)
            {
                Debug.LogError("Episode_ID : " + id.ToString() + "はありません");
            }
            else
            {
                //全角スペースに置き換える
                title = (res_list[0].name).Replace(" ", "　");
            }
        }

        return title;
    }

    /// <summary>
    /// 親密度がもらえるか、確認する。
    /// </summary>
    /// <returns>True : もらえる ： False : もらえない</returns>
    private bool CheckBuyFavor()
    {
        bool check = false;

        // Favor is granted when the shop has more than one present entry. One entry gives false,
        // and none logs an error. pre_list starts null and only the callback fills it, so the
        // callback must have run before Count is read.
        if (m_ShopInfo != null)
        {
            CEvent c = new CEvent();
            List<CIMstPresent> pre_list = null;
            // プレゼント情報取得
            c.GetPresentData(this,m_ShopInfo.id,
                delegate(List<CIMstPresent> res)
                {
                    pre_list = res;
                }
            );
            if(pre_list.Count > 1)
            {
                check = true;
            }
            else if(pre_list.Count <= 0)
            {
                Debug.LogError("プレゼント情報がありません : ID " + m_ShopInfo.shop_id.ToString());
            }
        }
        return check;
    }

    /// <summary>
    /// 購入不可能ステートのレイアウトを再現する。
    /// </summary>
    private void SettingUnable()
    {
        if (_button[(int)BUTTON.DECIDE] != null)
        {
            // Unable state: the decide image is hidden, and the close button takes the sprite at
            // index ABLE.
            _button[(int)BUTTON.DECIDE].enabled = false;
        }
        if (_button[(int)BUTTON.CLOSE] != null)
        {
            _button[(int)BUTTON.CLOSE].enabled = true;
            if (_close_button_sprite[(int)BUY_STATE.ABLE] != null)
            {
                _button[(int)BUTTON.CLOSE].sprite = _close_button_sprite[(int)BUY_STATE.ABLE];
            }
            Vector3 tmp_pos = _button[(int)BUTTON.CLOSE].rectTransform.localPosition;
            tmp_pos.x = 0.0f;
            tmp_pos.y = _button_position.y;
            _button[(int)BUTTON.CLOSE].rectTransform.localPosition = tmp_pos;
        }
        ChangeUnableText();
    }
    /// <summary>
    /// AbleとCompleteステートのレイアウトを再現する。
    /// </summary>
    /// <param name="number">ステートのナンバー</param>
    private void SettingButton( int number )
    {
        //決定ボタンとキャンセルボタンの文字、位置を変更
        if (_button[(int)BUTTON.DECIDE] != null)
        {
            _button[(int)BUTTON.DECIDE].enabled = true;
            // number 0 (ABLE) or 1 (COMPLETE) picks the sprite from each array, and SetNativeSize
            // resizes the decide image to its new sprite.
            _button[(int)BUTTON.DECIDE].sprite = _decide_button_sprite[number];
            _button[(int)BUTTON.DECIDE].SetNativeSize();

            Vector3 tmp_pos = _button[(int)BUTTON.DECIDE].rectTransform.localPosition;
            tmp_pos.x = _button_position.x;
            tmp_pos.y = _button_position.y;
            _button[(int)BUTTON.DECIDE].rectTransform.localPosition = tmp_pos;
        }
        if (_button[(int)BUTTON.CLOSE] != null)
        {
            _button[(int)BUTTON.CLOSE].enabled = true;
            _button[(int)BUTTON.CLOSE].sprite = _close_button_sprite[number];

            Vector3 tmp_pos = _button[(int)BUTTON.CLOSE].rectTransform.localPosition;
            tmp_pos.x = -_button_position.x;
            tmp_pos.y = _button_position.y;
            _button[(int)BUTTON.CLOSE].rectTransform.localPosition = tmp_pos;
        }

        //配置した状態に合わせて必要な文字に変更
        if (number <= 0)
        {
            ChangeAbleText();
        }
        else
        {
            ChangeCompleteText();
        }
    }

    /// <summary>
    /// 購入できないときにStateに応じた文字へと変更。
    /// </summary>
    private void ChangeUnableText()
    {
        //上のテキスト
        _text[(int)TEXT.UnableOverText].text = m_TextList[(int)TEXT.UnableOverText].text;

        //下のテキスト
        List<CIMstShopCondition> next_list = new List<CIMstShopCondition>();

        // If a condition shop is based on this shop, its target episode's title fills the {0}
        // placeholder of the under text; with no condition the placeholder gets an empty string.
        next_list = DataControllerBase.GetMasterShopCondition(this, "base_shop_id = " + m_ShopInfo.shop_id);
        string next_title = string.Empty;
        if (next_list.Count > 0)
        {
            //条件を持つエピソードタイトルを取得
            CEvent c = new CEvent();
            List<CIMstShop> res_list = c.GetMasterShop(this, "shop_id = " + next_list[0].target_shop_id);
            // Needs the target shop to exist; an empty result makes res_list[0] throw.
            next_title = GetEpisodeTitle(GetEpisodeID(res_list[0].id));
        }
        _text[(int)TEXT.UnableUnderText].text = string.Format(m_TextList[(int)TEXT.UnableUnderText].text, next_title);
    }
    /// <summary>
    /// 購入状態によってテキストの文字を切り替える。
    /// </summary>
    public void ChangeAbleText()
    {
        //一行目
        _text[(int)TEXT.AbleTextTitle1].text = m_TextList[(int)TEXT.AbleTextTitle1].text;

        //二行目
        _text[(int)TEXT.AbleTextDetaile1].text = string.Format(m_TextList[(int)TEXT.AbleTextDetaile1].text, m_ShopInfo.money);
        CUser user = new CUser();
        //所持石
        _text[(int)TEXT.AbleTextTitle2].text = m_TextList[(int)TEXT.AbleTextTitle2].text;

        // The stone total is written when the profile callback runs, while the other texts are set
        // immediately.
        user.getUserProfile(this, delegate(CIUserProfile res)
        {
            // Free and paid stones are added, for example 30 free plus 20 paid gives 50.
            int have = res.free_stone + res.paid_stone;
            _text[(int)TEXT.AbleTextDetaile2].text = string.Format(m_TextList[(int)TEXT.AbleTextDetaile1].text, have);
        });

        //購入エピソード名
        _text[(int)TEXT.AbleTextName].text = string.Format(m_TextList[(int)TEXT.AbleTextDetaile2].text, m_Title);
    }
    /// <summary>
    /// 購入状態によってテキストの文字を切り替える。
    /// </summary>
    private void ChangeCompleteText()
    {
        // Present data is queried again each time the bought layout is built.
        bool favor = CheckBuyFavor();

        //上のテキスト
        if (m_BuyFlag)
        {
            // A fresh purchase reads list entries 6 and 8 (CompleteOverTextTitle − 1 and
            // CompleteStoryTitle); otherwise entries 7 and 9 are read. The favor line reads entry
            // 10, so the list needs at least 11 entries.
            _text[(int)TEXT.CompleteOverTextTitle].text = m_TextList[(int)TEXT.CompleteOverTextTitle - 1].text;
            _text[(int)TEXT.CompleteStoryTitle].text = string.Format(m_TextList[(int)TEXT.CompleteStoryTitle].text, m_Title);
        }
        else
        {
            _text[(int)TEXT.CompleteOverTextTitle].text = m_TextList[(int)TEXT.CompleteOverTextTitle].text;
            _text[(int)TEXT.CompleteStoryTitle].text = string.Format(m_TextList[(int)TEXT.CompleteStoryTitle + 1].text, m_Title);
        }

        //親密度取得フラグがあれば、親密度の情報を表示
        _text[(int)TEXT.CompleteUnderrText].enabled = favor;
        // With the favor line shown, the title moves to _complete_text_pos[0] (default y 25);
        // otherwise it moves to [1] (y −10).
        if (favor)
        {
            _text[(int)TEXT.CompleteUnderrText].text = m_TextList[(int)TEXT.CompleteUnderrText + 1].text;
            _text[(int)TEXT.CompleteStoryTitle].rectTransform.localPosition = _complete_text_pos[0];
        }
        else
        {
            _text[(int)TEXT.CompleteStoryTitle].rectTransform.localPosition = _complete_text_pos[1];
        }

        // The next bought layout shows the already-bought texts unless BUY is set again.
        m_BuyFlag = false;
    }
}
