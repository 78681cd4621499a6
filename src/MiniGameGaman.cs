/*
 * Runs the mini-game result screen. Ball counts and scores are added up per character during play,
 * then totalled, multiplied by bonus rates read from master tables, saved to the server and shown
 * through animated panels. MiniGameManager drives this through a chain of callbacks: rank info,
 * closet and room counts, mission count, save, then rank info again. It hands timings to the red
 * panel for the chosen character and to blue panels for the other four. The red panel stores its
 * inputs first, plays them later and passes stored progress data to MiniGameProgressBar, which
 * fills the title bar and swaps title names as thresholds are passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Base;
using Core.Sound;
using Core.Scene;
using LitJson;
using Drasavio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Keeps tallies for five characters in arrays indexed by character id minus one, and owns the
/// result sequence. AddScore is called during play and TotalScore once at the end.
/// </summary>
public class MiniGameManager : MonoBehaviour
{
    private enum RANK
    {
        ONE,
        TWO,
        THREE,
        FOUR,
        FIVE,
        SIX,
        SEVEN,
        EIGHT,
        NINE,
        TEN,
        NUM
    }

    /// <summary>
    /// Alpha the background mask reaches at the end of its 0.55 second fade in MaskAlpha.
    /// </summary>
    public float m_max_mask_alpha = 0.4f;

    private const float m_red_panel_frame = 1f;

    private const float m_blue_panel_frame = 0.5f;

    private const float m_last_wait_frame = 0.4f;

    private const float m_alpha_frame = 0.55f;

    /// <summary>
    /// Anchored position that result_1 slides to when the result screen opens.
    /// </summary>
    private readonly Vector2 m_end_pos = new Vector2(0f, 363f);

    /// <summary>
    /// Master offset tables store rates scaled by this value, and the same 10000 divisor is written
    /// inline, so an offset of 1500 becomes 0.15, a 15 percent bonus.
    /// </summary>
    private const float _offset_persent = 10000f;

    private const float _persent = 100f;

    private const int _max_load_count = 3;

    /// <summary>
    /// ShowResultUpdate starts four of these, one for each character other than the chosen one.
    /// </summary>
    public MiniGameBluePanelManager[] _blue_panel;

    public MiniGameRedPanelManager _red_panel;

    public GameObject _back_mask;

    public GameObject result_1;

    public MiniGameResult_2 result_2;

    public TumuTumuManager tumuManager;

    public Text m_btn_text;

    public GameObject resultPopUp;

    private CMiniGame cGame;

    private List<CIMstScenarioInfo> scenarioInfoList;

    private List<CIMstEpisode> episodeList;

    private int[] panel_count;

    private int[] total_score;

    private int[] max_count;

    private UINetworkPopup m_UIPop;

    private NetworkTemplate.NonBasePopUp m_NetworkPop;

    private const float m_scaling_frame = 0.15f;

    private const float m_max_size = 1.3f;

    private const float m_rotation_wait = 1f;


    /// <summary>
    /// Allocates the three five-slot tallies. cGame is used later by SaveResult, and the popup
    /// helpers are passed to every network call.
    /// </summary>
    void Start()
    {
        m_NetworkPop = new NetworkTemplate.NonBasePopUp();
        m_UIPop = new UINetworkPopup();
        cGame = new CMiniGame();
        int chara_num = 5;
        total_score = new int[chara_num];
        max_count = new int[chara_num];
        panel_count = new int[chara_num];
        for (int i = 0; i < chara_num; i++)
        {
            total_score[i] = 0;
            max_count[i] = 0;
            panel_count[i] = 0;
        }
    }

    /// <summary>
    /// Adds a batch to a character's tallies. Ids 1 to 5 map to slots 0 to 4, and an id of 0 also
    /// lands in slot 0 because only positive ids are decremented.
    /// </summary>
    public void AddScore(int charaID, int ballCount, int score)
    {
        int index = charaID;
        if (index > 0)
        {
            index--;
        }
        max_count[index] += ballCount;
        total_score[index] += score;
    }

    /// <summary>
    /// Entry point after play ends; every later step of the result flow runs from callbacks started
    /// here.
    /// </summary>
    public void TotalScore(int character_id)
    {
        SettingResult(character_id, 0);
    }

    /// <summary>
    /// Fetches rank info, then computes the chosen character's title progress and bonus-scaled
    /// score and configures all panels. Nested callbacks then add the avatar and room bonuses
    /// before saving. The network indicator started here is ended in SaveResult's second rank
    /// fetch.
    /// </summary>
    private void SettingResult(int character_id, int num)
    {
        CMiniGame cMiniGame = new CMiniGame();
        m_UIPop.OnNetworkConnectionStart();
        cMiniGame.GetRankInfo(this, delegate (CIUserGameRankInfo result)
        {
            // A null result skips all scoring and offers a popup that returns to the mini-game top
            // scene.
            if (result != null)
            {
                List<CIMstGameAppellation> masterGameAppellation = DataControllerBase.GetMasterGameAppellation(this);
                CCharacter cCharacter = new CCharacter();
                CIUserCharacter characterInfo = cCharacter.getCharacterInfo(character_id);
                CCloset cCloset = new CCloset();
                string rank_name = string.Empty;
                string next_exe = string.Empty;
                float value = 0f;
                int total_count = 0;
                int score = 0;
                int now_rank = 0;
                int next_rank = 0;
                int rank_range = 0;
                int max_rank = 0;
                // Raw score of the chosen character before any bonus; character_id must be 1 to 5
                // here.
                float chara_score = total_score[character_id - 1];
                // total_count is the ball count over all five characters. It sets the count-up
                // step size and decides whether an extra delay is added when nobody scored.
                for (int i = 0; i < 5; i++)
                {
                    total_count += max_count[i];
                }
                // now_rank counts titles whose threshold the stored value reaches, and next_rank
                // counts those reached after adding this game's balls. The walk stops at the first
                // threshold the new total misses. Example: thresholds 0, 100, 300, stored 80, this
                // game 50 give now_rank 1 and next_rank 2.
                for (int i = 0; i < masterGameAppellation.Count; i++)
                {
                    if (characterInfo.game_unit_value >= masterGameAppellation[i].unit_value)
                    {
                        now_rank++;
                    }
                    if (characterInfo.game_unit_value + max_count[character_id - 1] >= masterGameAppellation[i].unit_value)
                    {
                        next_rank++;
                        continue;
                    }
                    break;
                }
                max_rank = masterGameAppellation.Count;
                // next_rank is a count, so next_rank minus one is the title just reached; the
                // first threshold must be met for this index to be valid.
                rank_name = masterGameAppellation[next_rank - 1].name;
                int remaining = 0;
                // Past the last title there is nothing left to count toward, so the remaining
                // label shows dashes.
                if (next_rank >= max_rank)
                {
                    next_exe = "--";
                }
                else
                {
                    // Remaining units to the following title. With the example above, the range is
                    // 300 - 100 = 200 and progress is 130 - 100 = 30, leaving 170.
                    rank_range = masterGameAppellation[next_rank].unit_value - masterGameAppellation[next_rank - 1].unit_value;
                    remaining = rank_range - (characterInfo.game_unit_value + max_count[character_id - 1] - masterGameAppellation[next_rank - 1].unit_value);
                    next_exe = remaining.ToString();
                }
                int kare_point = 0;
                int kare_index = 0;
                float kare_offset = 0f;
                float rank_offset = 0f;
                // The callback stores the closet count in kare_point, which selects the bonus row
                // from the type 2 offset table below.
                cCloset.countCloset(this, 2, 2, delegate (int res)
                {
                    kare_point = res;
                });
                int offset_id = 2;
                List<CIMstGameScoreOffset> masterGameScoreOffset = DataControllerBase.GetMasterGameScoreOffset(this, "type = " + offset_id);
                // Counts rows whose value the point reaches, then steps back one, selecting the
                // last row not above the point. A point below every row keeps index 0. Example:
                // values 0, 10, 20 with point 15 select the row with value 10.
                for (int i = 0; i < masterGameScoreOffset.Count; i++)
                {
                    if (kare_point >= masterGameScoreOffset[i].value)
                    {
                        kare_index++;
                        continue;
                    }
                    break;
                }
                if (kare_index > 0)
                {
                    kare_index--;
                }
                float offset = masterGameScoreOffset[kare_index].offset;
                kare_offset = offset / 10000f;
                offset_id = 1;
                List<CIMstGameScoreOffset> rankScoreOffset = DataControllerBase.GetMasterGameScoreOffset(this, "type = " + offset_id);
                // Turns the title count into a zero-based index into the type 1 rank offset table.
                if (next_rank > 0)
                {
                    next_rank--;
                }
                rank_offset = rankScoreOffset[next_rank].offset;
                rank_offset /= 10000f;
                // The two bonuses multiply in turn: a score of 1000 with rank offset 1500 and
                // closet offset 500 gives 1000 × 1.15 × 1.05 = 1207.5, stored as 1207.
                value = rank_offset;
                value += 1f;
                chara_score *= value;
                value = kare_offset;
                value += 1f;
                chara_score *= value;
                float wait = 0f;
                // The red panel counts up over one second, and its start delay is wait, which is 0
                // at this point.
                _red_panel.COUNT_FRAME = 1f;
                // The rank and closet rates are passed as percentages, so 0.15 is shown as 15.
                _red_panel.SetRedPanel(character_id, max_count[character_id - 1], (int)chara_score, total_count, wait, rank_offset * 100f, kare_offset * 100f, next_exe, rank_name);
                _red_panel.SetExpAnimation(wait + 0.55f, characterInfo.game_unit_value, max_count[character_id - 1], now_rank, masterGameAppellation, max_rank);
                // Writes the bonus-scaled score back so the grand total below uses it instead of
                // the raw value.
                total_score[character_id - 1] = (int)chara_score;
                // Each panel with balls to count delays the next one: one second for the chosen
                // character and half a second for each other character, so the panels animate in
                // sequence. The accumulated wait later delays the second result screen.
                if (max_count[character_id - 1] > 0)
                {
                    wait += 1f;
                }
                int panel_index = 0;
                // Blue panels are filled in character order, skipping the chosen one, so
                // _blue_panel needs at least four entries.
                for (int i = 0; i < 5; i++)
                {
                    if (character_id != i + 1)
                    {
                        _blue_panel[panel_index].SetBluePanel(i + 1, max_count[i], total_score[i], wait, 0.5f);
                        if (max_count[i] > 0)
                        {
                            wait += 0.5f;
                        }
                        panel_index++;
                    }
                }
                for (int i = 0; i < 5; i++)
                {
                    score += total_score[i];
                }
                // With no balls at all no count-up runs, so a short pause is added instead.
                if (total_count <= 0)
                {
                    wait += 0.4f;
                }
                int week_best_score = result.week_best_score;
                int get_money = result.get_money;
                int result_score = score;
                // The avatar bonus uses the type 3 table and the room bonus the type 4 table. Both
                // lookups use a strict greater-than, so a point equal to a row value selects the
                // row below it, unlike the closet lookup above.
                cCloset.countCloset(this, 1, 0, delegate (int point)
                {
                    float avatar_point = point;
                    int avatar_index = 0;
                    offset_id = 3;
                    List<CIMstGameScoreOffset> avatarScoreOffset = DataControllerBase.GetMasterGameScoreOffset(this, "type = " + offset_id);
                    for (int i = 0; i < avatarScoreOffset.Count; i++)
                    {
                        if ((int)avatar_point > avatarScoreOffset[i].value)
                        {
                            avatar_index++;
                            continue;
                        }
                        break;
                    }
                    if (avatar_index > 0)
                    {
                        avatar_index--;
                    }
                    avatar_point = avatarScoreOffset[avatar_index].offset;
                    CRoom cRoom = new CRoom();
                    cRoom.getTotalSense(this, delegate (int interia)
                    {
                        float interia_point = interia;
                        int interia_index = 0;
                        offset_id = 4;
                        List<CIMstGameScoreOffset> interiaScoreOffset = DataControllerBase.GetMasterGameScoreOffset(this, "type = " + offset_id);
                        for (int i = 0; i < interiaScoreOffset.Count; i++)
                        {
                            if ((int)interia_point > interiaScoreOffset[i].value)
                            {
                                interia_index++;
                                continue;
                            }
                            break;
                        }
                        if (interia_index > 0)
                        {
                            interia_index--;
                        }
                        interia_point = interiaScoreOffset[interia_index].offset;
                        // The grand score is the sum of all five totals times (1 + avatar rate)
                        // times (1 + room rate). The rates are then turned into whole percentages
                        // for display.
                        avatar_point /= 10000f;
                        interia_point /= 10000f;
                        value = score;
                        float avatar_rate = avatar_point;
                        float interia_rate = interia_point;
                        avatar_rate += 1f;
                        value *= avatar_rate;
                        interia_rate += 1f;
                        value *= interia_rate;
                        result_score = (int)value;
                        avatar_point *= 100f;
                        interia_point *= 100f;
                        // Raises the weekly best locally when this game beats it, so the popup
                        // shows the new best.
                        if (result_score > week_best_score)
                        {
                            week_best_score = result_score;
                        }
                        // One more second before the second result screen appears.
                        wait += 1f;
                        // The mission count call runs first, and the save starts only from its
                        // callback.
                        CachedMonoSingleton<DailyMissionManager>.instance.SetPrevUserMissionCount(MISSION_TYPE.GAME_MISSION, delegate
                        {
                            SaveResult(result_score, max_count[character_id - 1], (int)interia_point, (int)avatar_point, week_best_score, get_money, wait, 0, character_id);
                        });
                    });
                });
            }
            else
            {
                UICommonButton.ButtonAction action = delegate
                {
                    CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MiniGame_Top, ChangeSceneManager.eChangeType.Fade);
                    return true;
                };
                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "通信エラー", "通信エラーが発生しました。\nタイトルに戻ります。", null, action);
            }
        }, m_NetworkPop);
    }

    /// <summary>
    /// Saves the score and ball count, reloads the header, then re-reads rank info to get the
    /// weekly rank. It fills the second result popup and starts the reveal. A null response at
    /// either step offers a popup back to the mini-game top scene.
    /// </summary>
    private void SaveResult(int result_score, int total, int interia_point, int avatar_point, int week_best, int money, float wait, int load_num, int character_id)
    {
        cGame.SaveGameResult(this, MiniGameGlobalValue.GAME_KEY, result_score, total, delegate (CIUserGameRankInfo save)
        {
            if (save != null)
            {
                MiniGameGlobalValue.UI_HEADER.Reload();
                CMiniGame cMiniGame = new CMiniGame();
                cMiniGame.GetRankInfo(this, delegate (CIUserGameRankInfo result)
                {
                    m_UIPop.OnNetworkConnectionEnd();
                    if (result == null)
                    {
                        UICommonButton.ButtonAction errorAction = delegate
                        {
                            CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MiniGame_Top, ChangeSceneManager.eChangeType.Fade);
                            return true;
                        };
                        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "通信エラー", "通信エラーが発生しました。\nタイトルに戻ります。", null, errorAction);
                        return;
                    }
                    CCharacter cCharacter = new CCharacter();
                    // Best score across all five characters, taken from each character's stored
                    // maximum.
                    int high_score = 0;
                    for (int i = 0; i < 5; i++)
                    {
                        if (high_score < cCharacter.getCharacterInfo(i + 1).game_max_point)
                        {
                            high_score = cCharacter.getCharacterInfo(i + 1).game_max_point;
                        }
                    }
                    // The money shown comes from the save response, and the character shown comes
                    // from MiniGameGlobalValue.CHARA_ID.
                    result_2.GetComponent<MiniGameResult_2>().SetPopUp_2(result_score, interia_point, avatar_point, week_best, high_score, result.week_rank, save.get_money, MiniGameGlobalValue.CHARA_ID, total);
                    StartCoroutine(ShowResultUpdate(total, wait));
                }, m_NetworkPop);
            }
            else
            {
                UICommonButton.ButtonAction action = delegate
                {
                    CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MiniGame_Top, ChangeSceneManager.eChangeType.Fade);
                    return true;
                };
                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "通信エラー", "通信エラーが発生しました。\nタイトルに戻ります。", null, action);
            }
        }, m_NetworkPop);
    }

    /// <summary>
    /// Shows the same error popup as the other failures, but its OK button leads to the title scene
    /// instead of the mini-game top.
    /// </summary>
    private void CheckAPI()
    {
        UICommonButton.ButtonAction action = delegate
        {
            CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Title, ChangeSceneManager.eChangeType.Fade);
            return true;
        };
        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "通信エラー", "通信エラーが発生しました。\nタイトルに戻ります。", null, action);
    }

    /// <summary>
    /// Opens the first result card, fades in the mask and starts the title bar. After the 0.55
    /// second slide it starts every panel's count-up. After the accumulated wait it shows the
    /// second result and flips the cards.
    /// </summary>
    private IEnumerator ShowResultUpdate(int count, float wait)
    {
        result_1.gameObject.SetActive(true);
        m_btn_text.text = "閉じる";
        iTweenCommon.MoveTo(result_1.GetComponent<RectTransform>(), m_end_pos, 0.55f, iTween.EaseType.easeOutBack, true, iTween.LoopType.none);
        StartCoroutine(MaskAlpha());
        _red_panel.StartExpAnimation();
        yield return new WaitForSeconds(0.55f);
        _red_panel.StartAnimation();
        for (int i = 0; i < 4; i++)
        {
            _blue_panel[i].StartAnimation();
        }
        yield return new WaitForSeconds(wait);
        // The fever animation is set only for a campaign of type 1; a missing fever detail skips
        // it.
        if (MiniGameGlobalValue.FEVER_DETAIL != null && MiniGameGlobalValue.FEVER_DETAIL.campaign.type == 1)
        {
            result_2.SetFeverAnimation();
        }
        result_2.gameObject.SetActive(true);
        // A main character with a non-zero story status hides the button on the second result. The
        // flip starts in either case once the callback supplies the character.
        new CUser().getMainCharacter(this, delegate (CIUserCharacter mainChara)
        {
            if (mainChara.story_status != 0)
            {
                result_2.SetButtonActive(false);
            }
            StartCoroutine(RotationAnimation());
        });
    }

    /// <summary>
    /// Fades the mask alpha from its current value to m_max_mask_alpha over 0.55 seconds. frame is
    /// clamped so the last step lands exactly on the target.
    /// </summary>
    private IEnumerator MaskAlpha()
    {
        _back_mask.gameObject.SetActive(true);
        Image mask = _back_mask.GetComponent<Image>();
        Color c = mask.color;
        float start = c.a;
        float frame = 0f;
        while (frame < 0.55f)
        {
            frame += Time.deltaTime;
            if (frame > 0.55f)
            {
                frame = 0.55f;
            }
            c.a = Mathf.Lerp(start, m_max_mask_alpha, frame / 0.55f);
            mask.color = c;
            yield return null;
        }
    }

    /// <summary>
    /// Turns both cards about Y over 0.55 seconds. result_1 goes from 0 toward 180 and is hidden
    /// once its angle passes 90. result_2 is offset by 180 and ends facing front at 360, so it
    /// appears to flip into view. Its own animation starts after the turn.
    /// </summary>
    private IEnumerator RotationAnimation()
    {
        float frame = 0f;
        Vector3 angle = Vector3.zero;
        float roat = 0f;
        while (frame < 0.55f)
        {
            frame += Time.deltaTime;
            if (frame > 0.55f)
            {
                frame = 0.55f;
            }
            roat = Mathf.Lerp(0f, 180f, frame / 0.55f);
            angle = new Vector3(0f, roat, 0f);
            if (result_1.gameObject.activeInHierarchy)
            {
                if (result_1.transform.eulerAngles.y <= 90f)
                {
                    result_1.transform.eulerAngles = angle;
                }
                else
                {
                    result_1.gameObject.SetActive(false);
                }
            }
            result_2.transform.eulerAngles = angle + new Vector3(0f, 180f, 0f);
            yield return null;
        }
        result_2.StartAnimation();
    }
}
/// <summary>
/// Pause menu whose two buttons are found by child name on first access and cached afterwards.
/// </summary>
public class MiniGamePause : ScrollText
{
    private UICommonButton mBackToTop;

    private UICommonButton mBackMiniGame;

    public UICommonButton BackToTop
    {
        get
        {
            if (mBackToTop == null)
            {
                mBackToTop = base.transform.FindChild("BackToTop").GetComponent<UICommonButton>();
            }
            return mBackToTop;
        }
    }

    public UICommonButton BackMiniGame
    {
        get
        {
            if (mBackMiniGame == null)
            {
                mBackMiniGame = base.transform.FindChild("BackMiniGame").GetComponent<UICommonButton>();
            }
            return mBackMiniGame;
        }
    }

    /// <summary>
    /// Height is the content height plus the absolute height of the scroll rect's size delta.
    /// </summary>
    public override float ContentHeight
    {
        get
        {
            Vector2 sizeDelta = Content.sizeDelta;
            return sizeDelta.y + Mathf.Abs(Scroll.GetComponent<RectTransform>().sizeDelta.y);
        }
    }

    /// <summary>
    /// Checked every frame. Above 700 units the scrollbar and scrolling are on. Otherwise both are
    /// off and the content is snapped back to its origin so it is not left scrolled out of view.
    /// </summary>
    private void Update()
    {
        if (ContentHeight > 700f)
        {
            Scrollbar.gameObject.SetActive(true);
            Scroll.enabled = true;
        }
        else
        {
            Scrollbar.gameObject.SetActive(false);
            Scroll.enabled = false;
            Content.anchoredPosition = Vector2.zero;
        }
    }
}
/// <summary>
/// Shows progress toward the next title as a slider plus a remaining count, and animates it across
/// title changes.
/// </summary>
public class MiniGameProgressBar : MonoBehaviour
{
    public Text _slider_rank;

    public Text _slider_next_counter;

    private readonly Vector3 m_fade_scale = new Vector3(1.5f, 1.5f, 0f);

    private const float m_exp_frame = 2f;

    private const float m_fade_frame = 0.3f;


    /// <summary>
    /// Starts with a placeholder: the label shows 9000 and the bar is empty.
    /// </summary>
    void Start()
    {
        SetProgressBar(15000, 9000, 0);
    }

    /// <summary>
    /// rank is the number of titles already held, so rank_number is the zero-based current title
    /// and next_rank indexes the next one; rank must be at least 1. now_point is the stored unit
    /// value and add_point is this game's gain, eased in over two seconds after wait.
    /// </summary>
    public IEnumerator ExpAnimation(float wait, int now_point, int add_point, int rank, List<CIMstGameAppellation> list, int max_rank)
    {
        int rank_number = rank - 1;
        int next_rank = rank;
        if (next_rank >= max_rank)
        {
            next_rank = max_rank;
        }
        _slider_rank.text = list[rank_number].name;
        // Already at the top title, so the bar shows dashes and is full.
        if (next_rank >= max_rank)
        {
            SetProgressBar(0, 0, 0);
        }
        else
        {
            // Progress is measured within the current title band. Example: thresholds 0, 100, 300,
            // now 80, rank 1 give a band of 100, progress 80 and remaining 20, so the bar is 80
            // percent full with label 20.
            float frame = 0f;
            int prev = list[rank_number].unit_value;
            int next = list[next_rank].unit_value - prev;
            int add = add_point;
            int point_ = now_point - prev;
            int point = next - point_;
            SetProgressBar(next, point, point_);
            yield return new WaitForSeconds(wait);
            while (frame < 2f)
            {
                frame += Time.deltaTime;
                if (frame > 2f)
                {
                    frame = 2f;
                }
                // Eases the gain in linearly: with add 50, at one second the progress is 80 + 25 =
                // 105 against a band start of 0.
                point_ = now_point + (int)Mathf.Lerp(0f, add, frame / 2f) - prev;
                point = next - point_;
                // When the remaining count reaches zero the next title is taken: its name
                // animation starts and the band moves to the next thresholds. Progress recomputed
                // for the new band shows from the next frame, and at most one title is crossed per
                // frame.
                if (point <= 0)
                {
                    rank_number++;
                    StartCoroutine(RankAnimation(list[rank_number].name));
                    next_rank++;
                    // Reaching the last title stops the animation with the bar full and dashed.
                    if (rank_number >= max_rank - 1)
                    {
                        rank_number = max_rank;
                        SetProgressBar(0, 0, 0);
                        break;
                    }
                    prev = list[rank_number].unit_value;
                    next = list[next_rank].unit_value - prev;
                }
                SetProgressBar(next, point, point_);
                yield return null;
            }
        }
    }

    /// <summary>
    /// Fades the title text out over 0.3 seconds, then swaps in the new name at full alpha and 1.5
    /// scale and shrinks it back to 1 over another 0.3 seconds.
    /// </summary>
    private IEnumerator RankAnimation(string name)
    {
        float frame = 0f;
        Color c = _slider_rank.color;
        float start = c.a;
        while (frame < 0.3f)
        {
            frame += Time.deltaTime;
            if (frame > 0.3f)
            {
                frame = 0.3f;
            }
            c.a = Mathf.Lerp(start, 0f, frame / 0.3f);
            _slider_rank.color = c;
            yield return null;
        }
        _slider_rank.transform.localScale = m_fade_scale;
        _slider_rank.text = name;
        c.a = 1f;
        _slider_rank.color = c;
        frame = 0f;
        Vector3 sc = m_fade_scale;
        float size = sc.x;
        start = m_fade_scale.x;
        while (frame < 0.3f)
        {
            frame += Time.deltaTime;
            if (frame > 0.3f)
            {
                frame = 0.3f;
            }
            size = Mathf.Lerp(start, 1f, frame / 0.3f);
            _slider_rank.transform.localScale = new Vector3(size, size, 0f);
            yield return null;
        }
    }

    /// <summary>
    /// The label shows nowPoint, which callers pass as the remaining count, and the fill is
    /// nowPoint_ divided by nextLevelPoint. A non-positive band shows dashes and a full bar. The
    /// Slider must sit on the same object.
    /// </summary>
    public void SetProgressBar(int nextLevelPoint, int nowPoint, int nowPoint_)
    {
        string label = string.Empty;
        float rate = 0f;
        if (nextLevelPoint <= 0)
        {
            label = "--";
            rate = 1f;
        }
        else
        {
            label = nowPoint.ToString();
            rate = (float)nowPoint_ / (float)nextLevelPoint;
        }
        _slider_next_counter.text = label;
        base.gameObject.GetComponent<Slider>().value = rate;
    }
}
/// <summary>
/// Panel for the chosen character. SetRedPanel and SetExpAnimation store values, and
/// StartExpAnimation and StartAnimation play them later from ShowResultUpdate.
/// </summary>
public class MiniGameRedPanelManager : panel_base
{
    private enum TEXT
    {
        COUNTER_TITLE,
        NEXT_COUNT_TITLE,
        PERCENT_TITLE1,
        PERCENT_TITLE2,
        SCORE,
        NUM
    }

    public MiniGameProgressBar _exp_bar;

    public Image _card_head;

    public GameObject _heart_counter;

    public GameObject _score_counter;

    public Text _percent_1;

    public Text _percent_2;

    public Text[] _text;

    private float m_CountFrame;

    private List<CIMstGameAppellation> m_GameList;

    private float m_ExeWait;

    private int m_NowPoint;

    private int m_AddPoint;

    private int m_Rank;

    private int m_MaxRank;

    /// <summary>
    /// Write-only setters for the start delay and count-up length used by CountUp.
    /// </summary>
    public float WAIT_FRAME
    {
        set
        {
            m_WaitFrame = value;
        }
    }

    public float COUNT_FRAME
    {
        set
        {
            m_CountFrame = value;
        }
    }

    /// <summary>
    /// Resets the score display to 0, stores the score and ball count to count toward, and sets the
    /// face and bonus percentages. It splits the delay and score into per-ball steps; rank and
    /// avatar arrive already as percentages.
    /// </summary>
    public void SetRedPanel(int rChara, int rCount, int rScore, int total_count, float wait, float rank, float avatar, string next_exe, string rank_name)
    {
        UINumberManager component = _score_counter.GetComponent<UINumberManager>();
        component.count = 0.0;
        m_Score = rScore;
        m_PanelNum = rCount;
        _card_head.sprite = LoadCharaImage.LoadCharaSprite(LoadCharaImage.TYPE.MiniCharaFace, rChara);
        _percent_1.text = $"{rank}%";
        _percent_2.text = $"{avatar}%";
        _text[0].text = "称号";
        _text[1].text = "次の称号まであと";
        _text[2].text = "称号ボーナス";
        _text[3].text = "彼アバターボーナス";
        _text[4].text = "Score";
        m_WaitFrame = wait;
        m_CountUpWait = m_WaitFrame / (float)total_count;
        m_CountUpScore = (int)((float)m_Score / (float)total_count);
    }

    /// <summary>
    /// Panels with no balls skip the count-up and keep the zeroed display.
    /// </summary>
    public void StartAnimation()
    {
        if (m_PanelNum > 0)
        {
            StartCoroutine(CountUp());
        }
    }

    /// <summary>
    /// Hands the values stored by SetExpAnimation to the progress bar, running the coroutine on
    /// this panel, so SetExpAnimation must be called first.
    /// </summary>
    public void StartExpAnimation()
    {
        StartCoroutine(_exp_bar.ExpAnimation(m_ExeWait, m_NowPoint, m_AddPoint, m_Rank, m_GameList, m_MaxRank));
    }

    public void SetExpAnimation(float wait, int now_point, int add_point, int rank, List<CIMstGameAppellation> list, int max_rank)
    {
        m_ExeWait = wait;
        m_NowPoint = now_point;
        m_AddPoint = add_point;
        m_Rank = rank;
        m_GameList = list;
        m_MaxRank = max_rank;
    }

    protected override UIShortNumberManager GetHeartCount()
    {
        UIShortNumberManager component = _heart_counter.GetComponent<UIShortNumberManager>();
        return component;
    }

    /// <summary>
    /// After the start delay, eases the score and heart count from 0 to their targets over
    /// m_CountFrame. It then pulses the heart counter up and back down to scale 1.
    /// </summary>
    private IEnumerator CountUp()
    {
        UIShortNumberManager heartCount = _heart_counter.GetComponent<UIShortNumberManager>();
        UINumberManager score_counter = _score_counter.GetComponent<UINumberManager>();
        heartCount.SetLimit(m_CountUpWait);
        yield return new WaitForSeconds(m_WaitFrame);
        int count = 0;
        int score = 0;
        float frame = 0f;
        float max = 0f;
        int se_count = 0;
        while (m_Frame < m_CountFrame)
        {
            m_Frame += Time.deltaTime;
            if (m_Frame > m_CountFrame)
            {
                m_Frame = m_CountFrame;
            }
            frame = m_Frame / m_CountFrame;
            max = m_Score;
            score = (int)Mathf.Lerp(0f, max, frame);
            score_counter.count = score;
            max = m_PanelNum;
            count = (int)Mathf.Lerp(0f, max, frame);
            heartCount.count = count;
            // A sound plays once se_count exceeds COUNT_SE_PLAY, then the counter restarts at 0;
            // with COUNT_SE_PLAY 3 the sound plays on every fifth frame.
            if (se_count > MiniGameGlobalValue.COUNT_SE_PLAY)
            {
                se_count = 0;
                MonoSingleton<SoundManager>.instance.sePlay(SEID.tensuu);
            }
            else
            {
                se_count++;
            }
            yield return null;
        }
        m_Frame = 0f;
        Vector3 localScale = heartCount.transform.localScale;
        float size = localScale.x;
        float start = size;
        // Pulse size grows with the ball count: 7 balls give 2, and 14 balls give 4, which is
        // clamped to 3.
        m_MaxSize = m_PanelNum / 7f * 2f;
        m_MaxSize = Mathf.Clamp(m_MaxSize, m_min_size, 3f);
        while (m_Frame < m_scaling_frame)
        {
            m_Frame += Time.deltaTime;
            if (m_Frame > m_scaling_frame)
            {
                m_Frame = m_scaling_frame;
            }
            size = Mathf.Lerp(start, m_MaxSize, m_Frame / m_scaling_frame);
            localScale = new Vector3(size, size, size);
            heartCount.transform.localScale = localScale;
            yield return null;
        }
        // The second phase shrinks from the pulse size back to 1 over the same time.
        m_Frame = 0f;
        localScale = heartCount.transform.localScale;
        size = localScale.x;
        start = size;
        while (m_Frame < m_scaling_frame)
        {
            m_Frame += Time.deltaTime;
            if (m_Frame > m_scaling_frame)
            {
                m_Frame = m_scaling_frame;
            }
            size = Mathf.Lerp(start, 1f, m_Frame / m_scaling_frame);
            localScale = new Vector3(size, size, size);
            heartCount.transform.localScale = localScale;
            yield return null;
        }
    }
}
