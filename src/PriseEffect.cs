/*
 * Animates one prize particle. It is placed at a start point with a sprite chosen from the global
 * reward sprites, moves along a named iTween path while fading toward a target alpha, and is then
 * destroyed. PriseEffectManager creates the instances and calls SettingiTween, then activates each
 * one and calls StartMove. When a fade ends it sets gScene.endFlag to 1, which lets gScene accept
 * the click that leaves the scene.
 */
using System.Collections;
using UnityEngine;

public class PriseEffect : FloatBase
{
    private const float m_fade_interval = 1.0f;
    public int _frame;
    public float _end_alpha;

    private SpriteRenderer m_Render;
    private Vector3 m_StartPos;
    private string m_PathName;
    private float m_EndAlpha;
    private float m_Frame;
    private bool m_FloatFlag;

    /// <summary>
    /// プライズの実体を作る.
    /// </summary>
    public void SetPrise()
    {
    }
    /// <summary>
    /// アルファ値をリセットする.
    /// </summary>
    public void Reset()
    {
        if (m_Render == null)
        {
            m_Render = GetComponent<SpriteRenderer>();
        }
        // フレームを0にリセット.
        m_Frame = 0;
        m_EndAlpha = _end_alpha;
        // アルファ値を0.9にする
        Color color = m_Render.color;
        // 0.9 is the starting alpha for the next fade.
        color.a = 0.9f;
        m_Render.color = color;

        m_FloatFlag = false;

        // Stop deactivates the object, so after Awake an instance stays hidden until
        // PriseEffectManager.StartAnimation activates it.
        Stop();
    }
    /// <summary>
    /// 停止処理を行う関数
    /// </summary>
    public void Stop()
    {
        // iTween停止
        iTween.Stop(gameObject);
        // 初期位置を取得
        transform.localPosition = m_StartPos;

        gameObject.SetActive(false);
    }
    /// <summary>
    /// パスの設定とかをしていく.
    /// </summary>
    public void SettingiTween(string path, Vector3 pos, int number)
    {
        // パス名を設定
        m_PathName = path;
        m_StartPos = pos;
        // 座標を設定する
        transform.localPosition = m_StartPos;
        // number must be below the length of GACHA_EFFECT_SPRITE_NUMBER (five). When no reward
        // sprites are loaded, the prefab's own sprite is kept.
        if (Gacha.GachaGlobalValue.GACHA_REWARD_SPRIT.Count > 0)
        {
            m_Render.sprite = Gacha.GachaGlobalValue.GACHA_REWARD_SPRIT[Gacha.GachaGlobalValue.GACHA_EFFECT_SPRITE_NUMBER[number]];
        }
    }
    /// <summary>
    /// 移動開始
    /// </summary>
    public void StartMove()
    {
        // フレームを0にリセット.
        m_Frame = 0;
        // iTween moves along the named path at _frame units per second, slowing toward the end
        // with easeOutQuint, while the fade below runs at the same time.
        iTween.MoveTo(gameObject, iTween.Hash(
            "path", iTweenPath.GetPath(m_PathName)
            , "speed", _frame, "easetype", iTween.EaseType.easeOutQuint));

        StartAlpha(_end_alpha);
    }
    /// <summary>
    /// アルファ値の開始
    /// </summary>
    public void StartAlpha(float alpha)
    {
        m_EndAlpha = alpha;
        StartCoroutine(AlphaUpdate());
    }
    /// <summary>
    /// アルファ値の変更
    /// </summary>
	private IEnumerator AlphaUpdate()
    {
        m_Frame = 0.0f;
        Color color = GetComponent<SpriteRenderer>().color;
        float start = color.a;

        // Fades over one second from the current alpha to m_EndAlpha; for example, going from 0.9
        // to 0 gives 0.45 at half a second.
        while (m_Frame < m_fade_interval)
        {
            m_Frame += Time.deltaTime;
            color.a = Mathf.Lerp(start, m_EndAlpha, m_Frame / m_fade_interval);
            m_Render.color = color;

            yield return null;
        }

        if (m_Frame > m_fade_interval)
        {
            m_Frame = m_fade_interval;
        }

        color.a = Mathf.Lerp(start, m_EndAlpha, m_Frame / m_fade_interval);
        m_Render.color = color;
        m_FloatFlag = true;
        // This flag is static and shared, so the first effect to finish is enough to set it.
        gScene.endFlag = 1;

        // Once destroyed, the manager's array slot for this effect tests as null.
        Destroy(this.gameObject);
    }

    /// <summary>
    /// アルファ値の調整をする.
    /// </summary>
	private void Awake()
    {
        // Clears iTween's global tween list, which affects every tween and not only this object's.
        iTween.tweens.Clear();
        m_Render = GetComponent<SpriteRenderer>();
        Reset();
        m_FloatFlag = false;
    }
    private void Update()
    {
        if (!m_FloatFlag)
        {
            return;
        }
        FloatUpdate();
    }
}
