/*
 * Shows one drawn prize: an item sprite that fades in and bobs up and down, a NEW label, and a row
 * of star sprites revealed one by one under a sweeping glow. SetPrise loads the sprite and lays
 * out the stars, and Reset returns the prize to its start pose. StartAnimation runs AlphaUpdate,
 * which chains into ShowRarity and MoveEffect, while Update applies the bobbing once m_FloatFlag
 * is set. Awake looks up both renderers, so it must run before any other method.
 */
using UnityEngine;
using System.Collections;

public class Prise : MonoBehaviour
{
    private enum RARITY_IMAGE
    {
        HAVE,       // 所持
        EMPTY,      // 空
        NUM
    }

    /// <summary>
    /// Horizontal gap between stars: star n sits at rare_pos.x + 0.4 * n, so five stars span 0 to
    /// 1.6 from rare_pos.
    /// </summary>
    private const float m_rarity_space = 0.4f;
    /// <summary>
    /// Total seconds of the glow sweep, which ShowRarity also splits evenly across the stars.
    /// </summary>
    private const float m_ShowFrame = 0.2f;

    /// <summary>
    /// Indexed by RARITY_IMAGE, so it needs at least two entries: the owned star first and the
    /// empty star second.
    /// </summary>
    public Sprite[] _rarity_sprite;

    public float _float_space;
    public float _float_speed = 3.0f;

    public GameObject _sprite_icon;   // アイテム本体
    public GameObject _new_text;      // NEW文字

    public GameObject[] _rarity_object;
    public GameObject _rarity_effect;

    public float _interval;
    public float _interval2;

    public int elemNumber;    //3とか5はここに設定

    private Vector3 m_StartPos;       // 開始位置
    private float m_Frame;            // フレーム数
    private bool m_FloatFlag;         // フロートフラグ
    
    private SpriteRenderer m_NewTextRender;

    private SpriteRenderer m_Render;
    /// <summary>
    /// Activeの切り替え
    /// </summary>
    public void SetActive(bool flag)
    {
        m_Render.enabled = flag;
    }

    /// <summary>
    /// 位置情報のみ取得する.
    /// プライズの画像データを読み込んだ後に設定をする
    /// </summary>
    public void SetPrise(Sprite sprite, bool get, int rarity, float wait, Vector3 rare_pos)
    {
        // The start pose is captured here from the current localPosition, so the caller must place
        // the object first; Reset returns to that pose.
        m_Render.sprite = sprite;
        // 元々の位置情報を保存
        m_StartPos = transform.localPosition;

        // The NEW label is enabled but fully transparent; AlphaUpdate fades it in later together
        // with the item.
        if (get == false)
        {
            m_NewTextRender.color = new Color(1, 1, 1, 0);
            m_NewTextRender.enabled = true;
        }

        // Slots 0 to rarity-1 get the filled star and the rest get the empty one, all hidden until
        // ShowRarity. rarity must not exceed _rarity_object.Length; for example rarity 3 with five
        // slots gives HAVE in slots 0-2 and EMPTY in slots 3-4.
        int count = 0;
        // 星の数だけ保有アニメをさせる.
        for (count = 0; count < rarity; ++count)
        {
            // 取得している位置情報を格納.
            _rarity_object[count].transform.localPosition = rare_pos + new Vector3(m_rarity_space * count, 0, 0);
            _rarity_object[count].GetComponent<SpriteRenderer>().sprite = _rarity_sprite[(int)RARITY_IMAGE.HAVE];
            _rarity_object[count].GetComponent<SpriteRenderer>().enabled = false;
        }

        // 足りない分は何も無いアニメをさせておく.
        for (; count < _rarity_object.Length; ++count)
        {
            _rarity_object[count].transform.localPosition = rare_pos + new Vector3(m_rarity_space * count, 0, 0);
            _rarity_object[count].GetComponent<SpriteRenderer>().sprite = _rarity_sprite[(int)RARITY_IMAGE.EMPTY];
            _rarity_object[count].GetComponent<SpriteRenderer>().enabled = false;
        }
    }

    /// <summary>
    /// 開始位置に持っていく
    /// </summary>
    public void Reset()
    {
        // カメラに映る位置で動くようにする。
        transform.localRotation = Camera.main.transform.localRotation;

        // Clearing both colors keeps the item and the label invisible until AlphaUpdate fades them
        // in.
        m_Render.color = Color.clear;
        m_NewTextRender.color = Color.clear;

        // フレームリセット
        m_Frame = 0;

        // 開始位置まで戻す.
        Vector3 pos = m_StartPos;
        m_StartPos = pos;
        // Restores the position captured by SetPrise; when Reset runs from Awake before SetPrise,
        // m_StartPos is still the zero vector.
        transform.localPosition = pos;

        m_FloatFlag = false;
    }

    /// <summary>
    /// アニメーションを開始する.
    /// </summary>
    public void StartAnimation()
    {
        // Setting this flag starts FloatUpdate on the next Update, so the item bobs while it
        // fades.
        m_FloatFlag = true;
        // フレームリセット
        m_Frame = 0;

        // 開始
        StartCoroutine(AlphaUpdate());
    }

    /// <summary>
    /// アルファ値の変更
    /// </summary>
	private IEnumerator AlphaUpdate()
    {
        // The first phase only waits _interval seconds, copying the starting color (clear after
        // Reset) onto the NEW label while the item itself is unchanged.
        Color color = m_Render.color;
        float start = color.a;
        // アルファを変える
        while (m_Frame < _interval)
        {
            m_Frame += Time.deltaTime;

            if (m_NewTextRender.enabled)
            {
                m_NewTextRender.color = color;
            }
            yield return null;
        }
        if (m_Frame > _interval)
        {
            m_Frame = _interval;
        }
        color = new Color(1, 1, 1, Mathf.Lerp(start, 1.0f, m_Frame / _interval));

        // フレームリセット
        start = color.a;
        // The second phase raises the alpha of the item and the label from 0 to 1 over _interval2
        // seconds; for example, with _interval2 at 0.5, alpha is 0.2 after 0.1 s.
        float alpha = 0;
        m_Frame = 0;
        while (m_Frame < _interval2)
        {
            m_Frame += Time.deltaTime;
            alpha = Mathf.Lerp(0, 1.0f, m_Frame / _interval2);

            color = new Color(1, 1, 1, alpha);
            m_Render.color = color;
            m_NewTextRender.color = color;

            yield return null;
        }
        if (m_Frame > _interval2)
        {
            m_Frame = _interval2;
        }
        // m_Frame was clamped to _interval2, so alpha is 1 here and both renderers end opaque
        // white.
        alpha = Mathf.Lerp(0, 1.0f, m_Frame / _interval2);
        color = new Color(alpha, alpha, alpha, 1);
        m_Render.color = color;
        m_NewTextRender.color = color;

        // The stars start only after the fade-in has finished.
        StartCoroutine(ShowRarity());
    }
    /// <summary>
    /// 発光を動かす.
    /// </summary>
    IEnumerator MoveEffect()
    {
        _rarity_effect.gameObject.SetActive(true);
        Vector3 pos = _rarity_effect.transform.localPosition;
        float start = pos.x;
        // The sweep target is 0.4 times the slot count minus 1, so five slots give 1.0; the sweep
        // starts from the effect's current x.
        float end = m_rarity_space * _rarity_object.Length - 1;
        float frame = 0;

        while (frame < m_ShowFrame)
        {
            // Yielding first gives each step a full frame of deltaTime, and the clamp makes the
            // last step land exactly on end.
            yield return null;
            frame += Time.deltaTime;

            if (frame > m_ShowFrame)
            {
                frame = m_ShowFrame;
            }

            pos.x = Mathf.Lerp(start, end, frame / m_ShowFrame);
            _rarity_effect.transform.localPosition = pos;
        }

        // Stops particle emission when the sweep ends; the object itself stays active.
        _rarity_effect.GetComponent<ParticleSystem>().Stop();
    }
    /// <summary>
    /// レア度を表示させていくコルーチン
    /// </summary>
    IEnumerator ShowRarity()
    {
        StartCoroutine(MoveEffect());
        int count = 0;
        // Spreads the reveals over m_ShowFrame, so five slots give one star every 0.04 s and the
        // last appears as the glow arrives. Empty slots are revealed too.
        float wait = m_ShowFrame / _rarity_object.Length;
        while (count < _rarity_object.Length)
        {
            yield return new WaitForSeconds(wait);
            _rarity_object[count].GetComponent<SpriteRenderer>().enabled = true;
            ++count;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
	private void Awake()
    {
        // Both renderers come from child objects and every other method uses them.
        m_Render = _sprite_icon.GetComponent<SpriteRenderer>();
        m_NewTextRender = _new_text.GetComponent<SpriteRenderer>();
        // 位置情報を取得
        Reset();

        m_Render.color = Color.clear;

        m_NewTextRender.enabled = false;
        // The item stays hidden until gScene calls SetActive(true) in its burst phase.
        m_Render.enabled = false;
    }
	void Update()
    {
        if (m_FloatFlag)
        {
            FloatUpdate();
        }
    }
    /// <summary>
    /// 浮かせて動く処理
    /// </summary>
    void FloatUpdate()
    {
        // ちょっとづつ上下に動く
        Vector3 pos = _sprite_icon.transform.localPosition;
        // Sets y outright rather than offsetting it, so the icon swings between -_float_space and
        // +_float_space; a speed of 3 gives a period of about 2.1 s.
        pos.y = _float_space * Mathf.Sin(Time.time * _float_speed);
        _sprite_icon.transform.localPosition = pos;
    }
}
