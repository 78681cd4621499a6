/*
 * Collects each character's items and score during the event game and turns them into the final
 * result screen. AddScore adds into five per-character slots that Start creates. TotalScore
 * fetches rank information, boosts the selected character's score by a kare_point tier offset, and
 * sets up the red panel and four blue panels with staggered start delays. It then chains callbacks
 * that look up avatar and total-sense tier offsets and multiply them into the summed score.
 * SaveResult stores that score, fetches the rank again, fills result_2 and starts
 * ShowResultUpdate, which slides in result_1, fades the mask, starts the panels and flips result_1
 * over to result_2. A null network result shows an error popup and leaves the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// イベントゲーム
/// </summary>
public class EventGameManager : EventSceneManagerBase
{

    //フレーム
    const float m_red_panel_frame = 1.0f;
    const float m_blue_panel_frame = 0.5f;
    const float m_last_wait_frame = 0.4f;
    const float m_alpha_frame = 0.55f;

    //アルファ度
    public float m_max_mask_alpha = 0.4f;

    //Offset
    const float _offset_persent = 10000.0f;
    /// <summary>
    /// Offset tables store values where 10000 means 100%: an offset of 500 divided by
    /// _offset_persent is 0.05, a ×1.05 multiplier, and multiplied by _persent it shows as 5.
    /// </summary>
    const float _persent = 100.0f;
    const int _max_load_count = 3;

    //オブジェクト
    public EventGameBluePanelManager[] _blue_panel;
    public EventGameRedPanelManager _red_panel;
    public GameObject _back_mask;               //リザルト背景マスク
    public GameObject result_1;                 //リザルトオブジェクト1
    /// <summary>
    /// Back face of result_1; RotationAnimation turns it in as result_1 turns away.
    /// </summary>
    public EventGameResult_2 result_2;          //リザルトオブジェクト2(リザルト1の裏)
    public EventTumuTumuManager tumuManager;    //ツムツム

    //値格納変数
    private CEvent cEvent;
    private List<CIMstScenarioInfo> scenarioInfoList;
    private List<CIMstEpisode> episodeList;
    /// <summary>
    /// Indexed 0 to 4 by character ID minus 1; max_count holds item counts and total_score holds
    /// scores.
    /// </summary>
    private int[] panel_count;
    private int[] total_score;
    private int[] max_count;

    //アニメーションフレーム
    const float m_scaling_frame = 0.15f;

    //サイズ
    const float m_max_size = 1.3f;

    //フレーム
    const float m_rotation_wait = 1.0f;

    //終わった位置
    private readonly Vector2 m_end_pos = new Vector2(0, 0);

    //----------ネットワークモジュール-------------
    private UINetworkPopup m_UIPop;
    private NetworkTemplate.NonBasePopUp m_NetworkPop;


    //ちびキャラの画像
    public Sprite[] _chibi_head;

    //リザルトポップアップ
    public GameObject resultPopUp;

    //戻るOKボタン
    private static UICommonButton.ButtonAction dri;


    //テキスト

    public enum TEXT_ID
    {
        /// <summary>
        /// POINT is 0, so each entry's value is its index into m_TextList, for example SCORE for
        /// the blue panel label.
        /// </summary>
        POINT = 0,
        GAME_START1,
        GAME_START2,
        GAME_TITLE,
        GO_GAME_TOP,
        BACK_GAME_TOP,
        BACK_GAME,
        CAUTION,
        TIME_UP,
        PERCENT,
        PRICE_CHANGE,
        NOW_RANK,
        RECOVERY,
        TOTAL_SCORE,
        INTERIOR_BONUS,
        AVATAR_BONUS,
        TOTAL_SCORE_TITLE,
        NOW_RANKING,
        CLOSE,
        RETRY,
        GET_STAR,
        CHARA1_COMMENT_BAD1,
        CHARA1_COMMENT_BAD2,
        CHARA1_COMMENT_NORMAL1,
        CHARA1_COMMENT_NORMAL2,
        CHARA1_COMMENT_GOOD1,
        CHARA1_COMMENT_GOOD2,
        CHARA2_COMMENT_BAD1,
        CHARA2_COMMENT_BAD2,
        CHARA2_COMMENT_NORMAL1,
        CHARA2_COMMENT_NORMAL2,
        CHARA2_COMMENT_GOOD1,
        CHARA2_COMMENT_GOOD2,
        CHARA3_COMMENT_BAD1,
        CHARA3_COMMENT_BAD2,
        CHARA3_COMMENT_NORMAL1,
        CHARA3_COMMENT_NORMAL2,
        CHARA3_COMMENT_GOOD1,
        CHARA3_COMMENT_GOOD2,
        CHARA4_COMMENT_BAD1,
        CHARA4_COMMENT_BAD2,
        CHARA4_COMMENT_NORMAL1,
        CHARA4_COMMENT_NORMAL2,
        CHARA4_COMMENT_GOOD1,
        CHARA4_COMMENT_GOOD2,
        CHARA5_COMMENT_BAD1,
        CHARA5_COMMENT_BAD2,
        CHARA5_COMMENT_NORMAL1,
        CHARA5_COMMENT_NORMAL2,
        CHARA5_COMMENT_GOOD1,
        CHARA5_COMMENT_GOOD2,
        VITALITY,
        NON_VITAL,
	    RECOVERY_MESSAGE,
	    MAX_VITAL,
        NOW_VITAL,
        ITEM_ERROR,
        LACK_VITAL,
        LINE_CODE,
        PURCHASED_CHECK,
        GO_ITEM_SHOP,
        SCORE,
        KARE_AVATAR_BONUS,
        /// <summary>
        /// NUM equals the number of entries before it.
        /// </summary>
        NUM,
    };

    /// <summary>
    /// スタート
    /// </summary>
    void Start()
    {
        //初期化
        InitText();

        //ツムツム初期化
        EventTumuTumuManager.instance.TEXT_LIST = m_TextList;
        // The text list is handed over before Init is called.
        EventTumuTumuManager.instance.Init();

        //---------ネットワークモジュール---------------
        m_NetworkPop = new NetworkTemplate.NonBasePopUp();
        m_UIPop = new UINetworkPopup();
        cEvent = new CEvent();

        //スコア初期化
        int chara_count = 5;
        // Five slots, one per character ID 1 to 5, matching the fixed loops of 5 in SettingResult.
        total_score = new int[chara_count];
        max_count = new int[chara_count];
        panel_count = new int[chara_count];
        for (int i = 0; i < chara_count; i++)
        {
            this.total_score[i] = 0;
            this.max_count[i] = 0;
            this.panel_count[i] = 0;
        }
    }

    /// <summary>
    /// スコア加算
    /// </summary>
    /// <param name="charaID">キャラID</param>
    /// <param name="ballCount">取ったパネル数</param>
    /// <param name="score">スコア</param>
    public void AddScore(int charaID, int ballCount, int score)
    {
        //計算用にキャラIDの値を一つ下げる
        int id = charaID;
        // Maps IDs 1–5 to slots 0–4. An ID of 0 also lands in slot 0, and an ID above 5 or below 0
        // throws IndexOutOfRangeException.
        if (id > 0)
        {
            id--;
        }

        //指定したキャラIDのスコアとパネル数を足す
        max_count[id] = max_count[id] + ballCount;
        total_score[id] = total_score[id] + score;
    }

    /// <summary>
    /// 合計得点算出
    /// </summary>
    /// <param name="character_id">選択したキャラのキャラID</param>
    public void TotalScore(int character_id)
    {
        //スコア計算呼び出し
        SettingResult(character_id, 0);
    }

    /// <summary>
    /// 計算結果の格納
    /// </summary>
    /// <param name="character_id">キャラID</param>
    /// <param name="num">カウンタ（クロージャ内で破壊を防ぐため引数に設定）</param>
    private void SettingResult(int character_id, int num)
    {
        //ネットワーク通信開始
        m_UIPop.OnNetworkConnectionStart();

        // イベントランク情報取得(callback:イベントランク情報)
        cEvent.GetEventRankInfo(this, EventManager.instance.NowEntryEvent, (CIUserEventGameRankInfo result) =>
        {
            CCloset closet;
            if (result != null)
            {
                closet = new CCloset();
                float value = 0.0f;

                //値
                int total = 0;
                int score = 0;
                // character_id is used 1-based here; total_work begins as that character's
                // unboosted score.
                float total_work = total_score[character_id - 1];

                //カウント算出
                for (int count = 0; count < 5; count++)
                {
                    // total is the item count of all five characters; it goes to SetRedPanel and
                    // decides the final extra wait.
                    total += max_count[count];
                }

                //オフセット用key
                int kare_point = 0;
                int store_id = 0;
                int offset_id = 0;
                float work = 0.0f;
                List<CIMstGameScoreOffset> offset_list;


                //彼氏アバター数
                closet.countCloset(this, 2, 2, (int res) =>
                {
                    kare_point = res;
                });


                //オフセット
                offset_id = 2;
                offset_list = DataControllerBase.GetMasterGameScoreOffset(this, "type = " + offset_id.ToString());
                // Tier lookup over a list ordered by value: store_id counts entries whose value is
                // at most kare_point until the first larger one, then steps back one. With values
                // 0, 5, 10 and kare_point 7 it stops at 10 with 2 and uses index 1. A kare_point
                // below the first value uses index 0, and an empty list makes offset_list[0]
                // throw.
                for (int count = 0; count < offset_list.Count; count++)
                {
                    if (kare_point >= offset_list[count].value)
                    {
                        ++store_id;
                    }
                    else
                    {
                        break;
                    }
                }
                if (store_id > 0)
                {
                    --store_id;
                }
                work = offset_list[store_id].offset;
                work = (work / EventGameManager._offset_persent);
                value = work;


                //合計得点算出
                value += 1.0f;
                // With a raw score of 1000 and an offset of 500, value is 1.05 and total_work
                // becomes 1050.
                total_work *= value;

                //初期ウェイト
                float wait = 0.0f;
                // The red panel count-up takes m_red_panel_frame seconds, which is why wait gains
                // 1 second below when this character has items.
                _red_panel.COUNT_FRAME = m_red_panel_frame;


                //レッドパネルカウント
                _red_panel.SetRedPanel(_chibi_head[character_id - 1], max_count[character_id - 1], (int)total_work, total, wait, work * EventGameManager._persent,m_TextList);

                //再計算スコア格納
                total_score[character_id - 1] = (int)total_work;


                //ブルーパネルカウント
                if (max_count[character_id - 1] > 0)
                {
                    // Blue panels start after the red one only when the red one animates.
                    wait += 1.0f;
                }


                // count2 packs the four other characters into blue panel slots 0–3; with
                // character_id 3, characters 1, 2, 4 and 5 fill slots 0–3. Each panel gets the
                // running wait, and only characters with items push it 0.5 seconds later, so empty
                // panels do not delay the rest.
                int count2 = 0;
                for (int count = 0; count < 5; count++)
                {
                    if (character_id != count + 1)
                    {
                        _blue_panel[count2].SetBluePanel(_chibi_head[count], max_count[count], total_score[count], wait, m_blue_panel_frame,m_TextList);
                        if (max_count[count] > 0)
                        {
                            wait += m_blue_panel_frame;
                        }

                        ++count2;
                    }
                }


                //総合得点加算
                for (int count = 0; count < 5; count++)
                {
                    // Sums the already boosted selected score with the other characters' raw
                    // scores.
                    score += total_score[count];
                }

                //ツムツム直前ウェイト
                if (total <= 0)
                {
                    // With no items at all, none of the panels add time, so a short 0.4-second
                    // pause is added instead.
                    wait += m_last_wait_frame;
                }


                //連続処理のために初期化
                int result_score = score;

                // アバター得点取得
                closet.countCloset(this, 1, 0, (int point) =>
                {
                    // The avatar tier uses type 3 offsets and a strict >, so a point equal to a
                    // threshold stays in the tier below: with values 0, 5, 10 a point of 5 uses
                    // index 0.
                    float avatar_point = point;
                    int store = 0;

                    //オフセット
                    offset_id = 3;
                    offset_list = DataControllerBase.GetMasterGameScoreOffset(this, "type = " + offset_id.ToString());
                    for (int count = 0; count < offset_list.Count; count++)
                    {
                        if (avatar_point > offset_list[count].value)
                        {
                            ++store;
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (store > 0)
                    {
                        --store;
                    }
                    avatar_point = offset_list[store].offset;

                    // 部屋センス取得
                    CRoom room = new CRoom();
                    // Total sense is tiered the same way against type 4 offsets, inside this
                    // callback so both offsets are known together.
                    room.getTotalSense(this, (int interia) =>
                    {
                        float inter = interia;
                        int inter_store = 0;

                        //オフセット
                        offset_id = 4;
                        offset_list = DataControllerBase.GetMasterGameScoreOffset(this, "type = " + offset_id.ToString());
                        for (int count = 0; count < offset_list.Count; count++)
                        {
                            if (inter > offset_list[count].value)
                            {
                                ++inter_store;
                            }
                            else
                            {
                                break;
                            }
                        }
                        if (inter_store > 0)
                        {
                            --inter_store;
                        }
                        inter = offset_list[inter_store].offset;


                        //オフセットを計算
                        avatar_point = (avatar_point / _offset_persent);
                        inter = (inter / _offset_persent);

                        // Final score is score × (1 + avatar offset) × (1 + sense offset): 2000
                        // with offsets 500 and 1000 gives 2000 × 1.05 × 1.1 = 2310.
                        value = score;
                        float avatar_offset = avatar_point + 1.0f;
                        float interia_offset = inter + 1.0f;
                        value = value * avatar_offset * interia_offset;

                        //連続処理のために格納
                        result_score = (int)value;

                        //最後にパーセント割合に変える
                        avatar_point = avatar_point * _persent;
                        // Converted to whole percents for display; SaveResult receives the sense
                        // percent before the avatar percent.
                        inter = inter * _persent;

                        // Adds one more second to the delay that ShowResultUpdate waits before
                        // showing result_2.
                        wait += 1.0f;

                        //ネットワーク
                        SaveResult(result_score, max_count[character_id - 1], (int)inter, (int)avatar_point, wait);

                    }
                    );

                });
            }
            else
            {
                // ポップアップの決定ボタン処理
                UICommonButton.ButtonAction okAction = () =>
                {
                    EventManager.instance.ChangeSceneToEventGameTop();
                    return true;
                };

                // A null rank result aborts scoring and returns to the event game top after OK.
                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "通信エラー", "通信エラーが発生しました。\nタイトルに戻ります。", null, okAction);
            }

        }, m_NetworkPop);


    }


    //結果保存
    private void SaveResult(int result_score, int total, int interia_point, int avatar_point, float wait)
    {
        // Outside the event period nothing is saved and no result screen is shown.
        if (EventManager.instance.CheckEventPeriod() == false)
        {
            return;
        }
        // Sends the final score and the selected character's item count together with GAME_KEY.
        cEvent.SaveEventGameResult(this, EventManager.instance.NowEntryEvent, EventGameGlobalValue.GAME_KEY, result_score, total, (CIUserEventGameRankInfo save) =>
        {
            if (save != null)
            {
                // イベントランク情報取得(callback:イベントランク情報)
                cEvent.GetEventRankInfo(this, EventManager.instance.NowEntryEvent, (CIUserEventGameRankInfo result) =>
                {
                    //ネットワーク通信終了
                    m_UIPop.OnNetworkConnectionEnd();

                    // A failed rank refetch after a successful save goes to the title scene
                    // instead of the event top.
                    if (result == null)
                    {
                        CheckAPI();
                        return;
                    }

                    //もう束ごと渡す
                    result_2.GetComponent<EventGameResult_2>().SetPopUp_2(result_score, interia_point, avatar_point, result.total_score, result.event_rank, EventManager.instance.GetMainCharacterID(),save.get_money, m_TextList);
                    // Rank figures and the save's get_money are filled into result_2 before the
                    // animation that reveals it starts.
                    StartCoroutine(ShowResultUpdate(total, wait));

                }, m_NetworkPop);         
            }
            else
            {
                // ポップアップの決定ボタン処理
                UICommonButton.ButtonAction okAction = () =>
                {
                    EventManager.instance.ChangeSceneToEventGameTop();
                    return true;
                };

                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "通信エラー", "通信エラーが発生しました。\nタイトルに戻ります。", null, okAction);
            }

        }, m_NetworkPop);
    }

    /// <summary>
    /// 通信エラーを表示してタイトルに戻る
    /// </summary>
    private void CheckAPI()
    {
        UICommonButton.ButtonAction okAction = () =>
        {
            // Unlike the other error paths, this one fades to the title scene with ALLDestory.
            SceneManager.instance.ChangeScene(SceneList.eScene._Title, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
            return true;
        };

        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "通信エラー", "通信エラーが発生しました。\nタイトルに戻ります。", null, okAction);
    }

    /// <summary>
    /// ゲームエンド演出
    /// </summary>
    /// <param name="count">値</param>
    /// <param name="wait">待機時間</param>
    /// <returns></returns>
    IEnumerator ShowResultUpdate(int count, float wait)
    {
        //マスク表示
        result_1.gameObject.SetActive(true);

        //ポップアップフレーム
        iTweenCommon.MoveTo(result_1.GetComponent<RectTransform>(), m_end_pos, m_alpha_frame, iTween.EaseType.easeOutBack);

        //背景マスク生成
        StartCoroutine(MaskAlpha());

        //待機
        yield return new WaitForSeconds(m_alpha_frame);

        //赤パネル表示
        _red_panel.StartAnimation();

        //青パネル表示
        for (int count2 = 0; count2 < 4; count2++)
        {
            // Exactly four blue panels are started, so _blue_panel needs at least four entries;
            // each begins after the delay set in SettingResult.
            _blue_panel[count2].StartAnimation();
        }

        //待機
        yield return new WaitForSeconds(wait);

        //魅力度ボーナス有効確認
        if (EventGameGlobalValue.FEVER_DETAIL.campaign.type == 1)
        {
            // Campaign type 1 switches on the fever animation before result_2 is shown.
            result_2.SetFeverAnimation();
        }

        //リザルト表示
        result_2.gameObject.SetActive(true);

        new CUser().getMainCharacter(this, (CIUserCharacter mainChara) =>
        {
            // Buttons on result_2 are hidden once the event episode is cleared; the flip starts
            // either way.
            if (EventManager.instance.CheckEventEpisodeClear() == true)
            {
                result_2.SetButtonActive(false);
            }

            //アニメーション実行
            StartCoroutine(this.RotationAnimation());

        });


    }

    /// <summary>
    /// マスク追加
    /// </summary>
    /// <returns></returns>
    IEnumerator MaskAlpha()
    {
        //マスク表示
        _back_mask.gameObject.SetActive(true);

        //初期化
        UnityEngine.UI.Image mask = _back_mask.GetComponent<UnityEngine.UI.Image>();
        // Alpha goes from its current value to m_max_mask_alpha over m_alpha_frame seconds,
        // keeping the mask's RGB.
        Color back = mask.color;
        float start = back.a;
        float frame = 0f;

        //透過
        while (frame < m_alpha_frame)
        {
            //フレーム加算
            frame += Time.deltaTime;
            if (frame > m_alpha_frame)
            {
                frame = m_alpha_frame;
            }

            back.a = Mathf.Lerp(start, m_max_mask_alpha, frame / m_alpha_frame);
            mask.color = back;

            yield return null;
        }

    }

    /// <summary>
    /// 回転アニメーション
    /// </summary>
    /// <returns></returns>
    IEnumerator RotationAnimation()
    {
        //初期化
        float frame = 0f;
        Vector3 angle = Vector3.zero;
        float roat = 0f;

        //透過
        while (frame < m_alpha_frame)
        {

            //フレーム加算
            frame += Time.deltaTime;
            if (frame > m_alpha_frame)
            {
                frame = m_alpha_frame;
            }

            // The angle runs from 0 to 180 over m_alpha_frame seconds.
            roat = Mathf.Lerp(0f, 180f, frame / m_alpha_frame);
            angle = new Vector3(0f, roat, 0f);

            //回転
            if (result_1.gameObject.activeInHierarchy == true)
            {
                // result_1 follows the angle while its y stays at most 90, then is hidden at the
                // first check above that, so only the front half of its turn shows.
                if (result_1.transform.eulerAngles.y <= 90f)
                {
                    result_1.transform.eulerAngles = angle;
                }
                else
                {
                    result_1.gameObject.SetActive(false);
                }
            }

            // result_2 is offset by 180, going from 180 to 360 so it ends facing front.
            result_2.transform.eulerAngles = angle + new Vector3(0f, 180f, 0f);

            yield return null;
        }

        // result_2's own animation waits until the flip is complete.
        result_2.StartAnimation();

    }



}
