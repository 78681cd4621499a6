/*
 * Drives one result panel for a character other than the selected one. SetBluePanel loads the
 * sprite, item count, score and timings, and zeroes the score display. StartAnimation then runs
 * CountUp, but only when the count is above zero. CountUp waits m_WaitFrame seconds, counts the
 * score and item numbers up together over m_AnimFrame seconds with a sound every few frames, then
 * grows the count number to a size based on the count and shrinks it back to m_min_size. The three
 * loops share m_Frame, which is reset to 0 between them, so SetBluePanel must run before
 * StartAnimation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core.Sound;

public class EventGameBluePanelManager : EventPanelBase
{
    //塊オブジェクト
    public GameObject _score_counter;     //スコア
    public GameObject _counter;           //カウンター
    /// <summary>
    /// Label text from the scene text list; the number itself is drawn by the UINumberManager on
    /// _score_counter.
    /// </summary>
    public UnityEngine.UI.Text _score;    //得点テキスト
    public UnityEngine.UI.Image _chara;   //キャラクターの画像

    //アニメーションフレーム
    private float m_AnimFrame;

    //ウェイトフレーム
    public float WAIT_FRAME { set { m_WaitFrame = value; } }

    //数字アイテム1つカウントアップ速度
    public float COUNT_UP_WAIT { set { m_CountUpWait = value; } }

    //カウンタ初期化
    public void SetBluePanel(Sprite bChara, int bCount, int bScore, float wait, float count_frame, List<EventTextResource.EventSceneText> list)
    {
        //テキスト初期化
        _score.text = list[(int)EventGameManager.TEXT_ID.SCORE].text;

        //個数
        m_PanelNum = bCount;

        //スコア
        m_Score = bScore;

        //初期化
        UINumberManager number = _score_counter.GetComponent<UINumberManager>();
        // Starts the shown score at 0 so the later count-up begins from nothing.
        number.count = 0;

        //キャラスプライト初期化
        _chara.sprite = bChara;
        _chara.SetNativeSize();

        //ウェイトフレーム
        m_WaitFrame = wait;

        //アニメーションフレーム
        m_AnimFrame = count_frame;

        //1回アニメーションが実行される間のウェイトフレーム
        m_CountUpWait = count_frame / (float)bCount;
        // Per-item interval and score share: count_frame 0.5 and bCount 5 give 0.1 seconds per
        // item, and bScore 1000 gives 200. The divisions are done in float, so bCount 0 does not
        // throw here.
        m_CountUpScore = (int)((float)m_Score / (float)bCount);
    }

    //アニメーション開始
    public void StartAnimation()
    {
        // A character with no items keeps its zeroed display and never animates.
        if (m_PanelNum > 0)
        {
            StartCoroutine(CountUp());
        }
    }


    //回収カウンタコンポーネント取得
    protected override UIShortNumberManager GetHeartCount()
    {
        UIShortNumberManager number = _counter.GetComponent<UIShortNumberManager>();

        return number;
    }

    //カウントアップ
    IEnumerator CountUp()
    {
        //回収カウンタコンポーネント取得
        UIShortNumberManager heartCount = GetHeartCount();

        //得点カウンタコンポーネント取得
        UINumberManager score_counter = _score_counter.GetComponent<UINumberManager>();

        //ウェイト
        yield return new WaitForSeconds(m_WaitFrame);

        //カウントアップする間隔を決める
        heartCount.SetLimit(m_CountUpWait);

        //カウント
        int count = 0;
        int score = 0;

        //フレーム
        float frame = 0f;
        float max = 0f;

        //SE
        int se_count = 0;


        //アニメーション
        while (m_Frame < m_AnimFrame)
        {
            //フレーム加算
            m_Frame += Time.deltaTime;
            // Clamping makes the last pass use exactly 1, so the final values equal m_Score and
            // m_PanelNum.
            if (m_Frame > m_AnimFrame)
            {
                m_Frame = m_AnimFrame;
            }

            //線形保管
            frame = m_Frame / m_AnimFrame;

            //スコア更新
            max = m_Score;
            // The int cast truncates; with m_Score 1000 and frame 0.25 the display shows 250.
            score = (int)Mathf.Lerp(0f, max, frame);
            score_counter.count = score;

            //カウント更新
            max = m_PanelNum;
            count = (int)Mathf.Lerp(0f, max, frame);
            heartCount.count = count;

            //SE再生
            if (se_count > EventGameGlobalValue.COUNT_SE_PLAY)
            {
                se_count = 0;
                SoundManager.instance.sePlay(SEID.tensuu);
            }
            else
            {
                ++se_count;
            }

            yield return null;
        }

        //フレーム初期化
        m_Frame = 0f;

        //Scaleの値を格納
        Vector3 scale = heartCount.transform.localScale;
        float size = scale.x;
        float start = size;
        // Target scale grows 2.0 per 7 items: 7 items give 2.0, 14 give 4.0 which clamps to 3.0,
        // and small counts are raised to m_min_size.
        m_MaxSize = ((float)m_PanelNum / 7.0f) * 2.0f;
        m_MaxSize = Mathf.Clamp(m_MaxSize, m_min_size, 3.0f);


        //数字アイテム拡大
        while (m_Frame < m_scaling_frame)
        {
            //フレーム加算
            m_Frame += Time.deltaTime;
            if (m_Frame > m_scaling_frame)
            {
                m_Frame = m_scaling_frame;
            }

            //線形保管
            size = Mathf.Lerp(start, (float)m_MaxSize, m_Frame / m_scaling_frame);

            //拡縮
            scale = new Vector3(size, size, size);
            heartCount.transform.localScale = scale;

            yield return null;
        }

        //フレーム初期化
        m_Frame = 0f;

        //Scaleの値を格納
        scale = heartCount.transform.localScale;
        // The shrink starts from wherever the grow loop left the scale, normally m_MaxSize.
        size = scale.x;
        start = size;

        //数字アイテム縮小
        while (m_Frame < m_scaling_frame)
        {
            //フレーム加算
            m_Frame += Time.deltaTime;
            if (m_Frame > m_scaling_frame)
            {
                m_Frame = m_scaling_frame;
            }

            //線形保管
            size = Mathf.Lerp(start, m_min_size, m_Frame / m_scaling_frame);

            //拡縮
            scale = new Vector3(size, size, size);
            heartCount.transform.localScale = scale;

            yield return null;
        }


        

    }

}
