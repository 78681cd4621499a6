using UnityEngine;

/// <summary>
/// 画面を覆う色のフェード. StartFadeで色を出して(FADE_IN)覆ったまま待ち(FADE_WAIT)、
/// もう一度StartFadeでWAIT_INTERVAL秒後に消す(FADE_OUT). COLORのアルファは無視して0～1を動かす.
/// </summary>
public class Fade : MonoBehaviour
{
	public enum STATE
	{
		NONE,
		FADE_IN,
		FADE_WAIT,
		FADE_OUT,
	}

	public SpriteRenderer _render;

	private Color m_Color = Color.black;
	private float m_Time;

	public Color COLOR
	{
		get { return m_Color; }
		set { m_Color = value; SetAlpha(_render.color.a); }
	}
	// フェードにかける秒数
	public float INTERVAL { get; set; }
	// 覆ったまま待つ秒数
	public float WAIT_INTERVAL { get; set; }
	public STATE FADE_STATE { get; private set; }

	public void Reset()
	{
		FADE_STATE = STATE.NONE;
		m_Time = 0f;
		SetAlpha(0f);
	}

	public void StartFade()
	{
		m_Time = 0f;
		FADE_STATE = FADE_STATE == STATE.FADE_WAIT ? STATE.FADE_OUT : STATE.FADE_IN;
	}

	void Update()
	{
		if (FADE_STATE != STATE.FADE_IN && FADE_STATE != STATE.FADE_OUT)
		{
			return;
		}
		m_Time += Time.deltaTime;
		if (FADE_STATE == STATE.FADE_IN)
		{
			SetAlpha(INTERVAL > 0f ? Mathf.Clamp01(m_Time / INTERVAL) : 1f);
			if (m_Time >= INTERVAL)
			{
				FADE_STATE = STATE.FADE_WAIT;
			}
		}
		else if (m_Time >= WAIT_INTERVAL)
		{
			float t = m_Time - WAIT_INTERVAL;
			SetAlpha(INTERVAL > 0f ? 1f - Mathf.Clamp01(t / INTERVAL) : 0f);
			if (t >= INTERVAL)
			{
				FADE_STATE = STATE.NONE;
			}
		}
	}

	private void SetAlpha(float alpha)
	{
		_render.color = new Color(m_Color.r, m_Color.g, m_Color.b, alpha);
	}
}
