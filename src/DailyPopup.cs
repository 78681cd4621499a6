/*
 * Fills a daily mission popup. Create builds up to three DailyMissionContent rows from the mission
 * list, wires each row to ChangeDetail, preselects the first uncleared mission and then calls the
 * caller's open callback. ChangeDetail writes the chosen mission's description, reward name and
 * amount into the detail panel, then asks GetRewardIcon for an icon. That icon comes from fixed
 * reward-type sprites or, for item rewards, from the item master's effect type via GetItemSprite.
 * ChangeDetail ignores a row whose NUMBER already equals m_SelectNumber, and ClearDetail and
 * NoMission blank the panel when nothing can be selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyPopup : DefaultPopupBase
{
    // デイリーミッションはナッツガチャ、メール、転送陣を除いて、３つしかリストがでないはず
    private const int m_max_list_num = 3;

    /// <summary>
    /// Sprites set in the inspector; a reward or effect type that matches no field here yields a
    /// null sprite.
    /// </summary>
    [System.Serializable]
    private class IconSprite
    {
        public Sprite s_jewel;
        public Sprite s_star;
        public Sprite s_ticket;
        public Sprite s_game_vital;
        public Sprite s_talk_vital;
        public Sprite s_interior;
        public Sprite s_closet;
        public Sprite s_love;
        public Sprite s_friendly;

        public IconSprite(Sprite _jewel, Sprite _star, Sprite _ticket, Sprite _game, Sprite _talk, Sprite _interior, Sprite _closet, Sprite _love, Sprite _friendly)
        {
            this.s_jewel = _jewel;
            this.s_star = _star;
            this.s_ticket = _ticket;
            this.s_game_vital = _game;
            this.s_talk_vital = _talk;
            this.s_interior = _interior;
            this.s_closet = _closet;
            this.s_love = _love;
            this.s_friendly = _friendly;
        }
    }

    [SerializeField]
    private IconSprite _icon_spr;

    /// <summary>
    /// デイリーミッションのコンテンツのデザイン
    /// </summary>
    public Sprite[] _contents_design;

    /// <summary>
    /// ミッションリストの親
    /// </summary>
    public GameObject _mission_list;
    /// <summary>
    /// 報酬のアイコンと文字の親
    /// </summary>
    public GameObject _reward_text_icon;
    /// <summary>
    /// デイリーミッションのミッションリスト
    /// </summary>
    public DailyMissionContent _list_contents;

    /// <summary>
    /// チュートリアルの詳細
    /// </summary>
    [System.Serializable]
    private class MissionDetail
    {
        public Text tutorial;
        public Text reward;
        public Text reward_item;
        public Text reward_item_value; 
        public Image icon;

        public MissionDetail(Text _tutorial, Text _reward, Text _reward_item, Text _reward_itme_value, Image _icon)
        {
            this.tutorial = _tutorial;
            this.reward = _reward;
            this.reward_item = _reward_item;
            this.reward_item_value = _reward_itme_value;
            this.icon = _icon;
        }
    }

    /// <summary>
    /// ミッションのデータ
    /// </summary>
    [SerializeField]
    private MissionDetail detail;

    /// <summary>
    /// 現在選択してるミッションの番号
    /// 中身に何もないときは必ず処理を飛ばす
    /// </summary>
    public int m_SelectNumber;

    /// <summary>
    /// 取得してきたデイリーミッションのデータ
    /// </summary>
    List<CIUserDailyMission> m_DailyMissionList;

    /// <summary>
    /// 作成したミッションコンテンツのリスト
    /// </summary>
    List<DailyMissionContent> m_ContentsList;

    /// <summary>
    /// ミッション数で出現数が変わる
    /// 3以内は画像のデザインは一種
    /// </summary>
    /// <param name="mission"></param>
    public void Create(List<CIUserDailyMission> mission, Action PopUpOpen)
    {
        // count is the row index while building rows, and is reused below to record whether an
        // uncleared mission was found.
        int count = 0;
        m_DailyMissionList = mission;

        // An empty list skips row creation and shows the no-mission text; PopUpOpen is called in
        // both cases.
        if (m_DailyMissionList.Count > 0)
        {
            
            m_ContentsList = new List<DailyMissionContent>();

            // Starts from a value larger than every index handed to SetUI, so the first
            // ChangeDetail call below is not stopped by its early return.
            m_SelectNumber = mission.Count + 1;

            foreach (var item in m_DailyMissionList)
            {
            if (count < m_max_list_num)
            {
                DailyMissionContent DailyContent = Instantiate(_list_contents) as DailyMissionContent;
                DailyContent.transform.SetParent(_mission_list.transform);
                DailyContent.transform.localPosition = Vector3.zero;
                DailyContent.transform.localScale = Vector3.one;

                DailyContent.SetSprite(_contents_design[count]);
                DailyContent.SetUI(item, count);
                m_ContentsList.Add(DailyContent);
                count++;
                }
            }
            //アクションの更新
            m_ContentsList.ForEach((List) => 
            {
                // Each lambda captures its own row, so pressing a row shows that row's mission.
                List.SetPushAction(() => { ChangeDetail(List); });
            });

            
            count = 0;

            //ミッションがクリアされていなかったら
            for (int i = 0; i < m_ContentsList.Count; i++)
            {
                // Example: with rows cleared, uncleared, uncleared, the loop stops at index 1,
                // shows that mission and records 1 as the selection.
                if (m_ContentsList[i].CLEAR == false)
                {
                    count++;
                    ChangeDetail(m_ContentsList[i]);
                    m_SelectNumber = i;
                    break;
                }
            }
            //全てクリアしてたら
            if (count <= 0)
            {
                // No row had CLEAR false, so the all-cleared message replaces the mission details.
                ClearDetail();
            }
        }
        else
        {
            Debug.Log("現在ミッションがありません");
            NoMission();
        }
        PopUpOpen();
    }

    /// <summary>
    /// 三項対応
    /// </summary>
    /// <param name="mission"></param>
    public void SetButtonAction(List<CIUserDailyMission> mission)
    {
        // Reuses the rows already under _mission_list; mission and _contents_design need at least
        // as many entries as there are child rows, and each child needs a DailyMissionContent.
        for (int i = 0; i < _mission_list.transform.childCount; i++)
        {
            DailyMissionContent content = _mission_list.transform.GetChild(i).GetComponent<DailyMissionContent>();
            //UIの更新
            content.SetSprite(_contents_design[i]);
            // content is declared inside the loop, so each push action refers to its own row.
            content.SetUI(mission[i], i);

            //アクションの更新
            content.SetPushAction(() => { ChangeDetail(content); });
        }
    }

    /// <summary>
    /// クリアしてる場合の画面
    /// </summary>
    private void ClearDetail()
    {
        // Only detail.icon is hidden; _reward_text_icon keeps whatever active state ChangeDetail
        // last gave it.
        detail.tutorial.text = CommonUtils.ChangeLineCode("本日のミッションは全てクリア済み！<br>また明日も挑戦してね！");
        detail.reward.text = string.Empty;
        detail.reward_item.text = string.Empty;
        detail.reward_item_value.text = string.Empty;
        detail.icon.gameObject.SetActive(false);
    }

    /// <summary>
    /// ミッションなしの場合
    /// </summary>
    private void NoMission()
    {
        // Same blanking as ClearDetail, with the message for an empty mission list.
        detail.tutorial.text = CommonUtils.ChangeLineCode("本日のミッションはありません。");
        detail.reward.text = string.Empty;
        detail.reward_item.text = string.Empty;
        detail.reward_item_value.text = string.Empty;
        detail.icon.gameObject.SetActive(false);
    }

    private void ChangeDetail(DailyMissionContent info)
    {
        // Pressing the row that is already selected leaves the panel and icon unchanged.
        if (m_SelectNumber == info.NUMBER)
        {
            return;
        }


        //テキストを色々更新
        m_SelectNumber = info.NUMBER;
        
        // detail.icon may have been hidden by ClearDetail or NoMission, so it is shown again.
        _reward_text_icon.gameObject.SetActive(true);
        detail.icon.gameObject.SetActive(true);


        detail.tutorial.text = CommonUtils.ChangeLineCode(info.MISSION_INFO.description);
        detail.reward.text = "報酬：";

        detail.reward_item.text = Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.GetItemName(info.MISSION_REWARD.id, info.MISSION_REWARD.type, true);


        //必要なもの
        detail.reward_item_value.text = string.Format("× {0}", info.MISSION_REWARD.value);

        // The lambda parameter _icon_spr hides the field of the same name and is the resolved
        // sprite. A null sprite logs an error and keeps the previous sprite while the icon stays
        // active.
        GetRewardIcon(info.MISSION_REWARD, (_icon_spr) =>
        {
            Sprite icon = _icon_spr;
            if (icon == null)
            {
                Debug.LogError("アイコン画像がありません");
                return;
            }
            detail.icon.sprite = icon;
            // GetRewardIcon sets the local scale before calling back, so the drawn size is the
            // native size times 0.7 or 0.5.
            detail.icon.SetNativeSize();
        });
    }

    /// <summary>
    /// 報酬のアイコン取る
    /// </summary>
    /// <param name="type"></param>
    private void GetRewardIcon(CIMstReward reward, Action<Sprite> endAction)
    {
        // Type 6 goes through the item master at 0.7 scale, even when that lookup returns null.
        // Every other type uses 0.5 scale: 7 gives s_star, 8 and 9 give s_jewel, 10 and 11 give
        // s_ticket, and any other type gives null.
        switch (reward.type)
        {
            case 6:
                GetItemSprite(reward, (item_icon) =>
                {
                    detail.icon.rectTransform.localScale = Vector3.one * 0.7f;
                    endAction(item_icon);
                });
                break;
            default:
                Sprite s = null;
                switch (reward.type)
                {
                    case 8:
                    case 9:
                        s = _icon_spr.s_jewel;
                        break;
                    case 10:
                    case 11:
                        s = _icon_spr.s_ticket;
                        break;
                    case 7:
                        s = _icon_spr.s_star;
                        break;
                }
                detail.icon.rectTransform.localScale = Vector3.one * 0.5f;
                endAction(s);
                break;
        }
    }

    /// <summary>
    /// アイテムのスプライトを返す
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private void GetItemSprite(CIMstReward reward, Action<Sprite> endAction)
    {
        // Queries the item master with a condition string built from the reward id and uses only
        // the first match.
        var m_item = DataControllerBase.GetMasterItem(this, "id = " + reward.id);

        if (m_item.Count > 0)
        {
            // Effect types 9 and 10 give null. Types 1, 2, 3, 4, 6 and 7 map to the talk, game,
            // love, friendly, closet and interior sprites, and any other type also gives null.
            switch (m_item[0].effect_type)
            {
                case 9:
                case 10:
                    endAction(null);
                    return;
                default:
                    Sprite s = null;
                    switch (m_item[0].effect_type)
                    {
                        case 1:
                            s = _icon_spr.s_talk_vital;
                            break;
                        case 2:
                            s = _icon_spr.s_game_vital;
                            break;
                        case 3:
                            s = _icon_spr.s_love;
                            break;
                        case 4:
                            s = _icon_spr.s_friendly;
                            break;
                        case 6:
                            s = _icon_spr.s_closet;
                            break;
                        case 7:
                            s = _icon_spr.s_interior;
                            break;
                    }
                    endAction(s);
                    break;
            }
        }
        else
        {
            // endAction still runs with null, so ChangeDetail's callback always fires.
            Debug.LogError("該当するアイテムがありません");
            endAction(null);
        }
    }

    private IEnumerator WaitLoading()
    {
        // Yields a single frame and ends.
        yield return null;
    }
}
