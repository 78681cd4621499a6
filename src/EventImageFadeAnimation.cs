/*
 * Animates a horizontally or vertically filled Image on the parent and moves a particle along its
 * fill edge. After SetUse(true), each frame advances NowPosition toward MaxPosition at MoveSpeed
 * per second, writes its x as the fill amount and thins the particle emission as the position
 * grows. When both axes are reached, IsEnd turns false and the particle stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventImageFadeAnimation : MonoBehaviour
{
	public float rate;

	public float MoveSpeed = 1f;

	public Vector2 NowPosition = new Vector2(0f, 0f);

	public Vector2 MaxPosition = new Vector2(0f, 0f);

	public float over_horizon;

	public ParticleSetEndColor particle;

	private Image mParamentImage;

	private RectTransform myRect;

	private float m_EmissionRate;

	private bool m_End;

	private Vector3 m_StartPos;

	private Image ParamentImage
	{
		get
		{
			if (mParamentImage == null)
			{
				mParamentImage = base.transform.parent.GetComponent<Image>();
			}
			return mParamentImage;
		}
	}

	public bool IsEnd => m_End;

	public void SetUse(bool isUse)
	{
		particle.IsUse = isUse;
		m_End = isUse;
		particle.IsUse = isUse;
		particle.gameObject.SetActive(isUse);
	}

	public void Reset()
	{
		m_StartPos = base.transform.localPosition;
	}

	private void Start()
	{
		particle.IsUse = false;
		myRect = base.GetComponent<RectTransform>();
		m_StartPos = base.transform.localPosition;
		m_End = false;
		particle.IsUse = false;
		m_EmissionRate = particle.PARTICLE.emissionRate;
		particle.gameObject.SetActive(value: false);
	}

	private void Update()
	{
		if (!particle.IsUse)
		{
			return;
		}
		// Without a filled horizontal or vertical parent Image there is no fill to drive, so the
		// component disables itself.
		if (ParamentImage == null || ParamentImage.type != Image.Type.Filled || (ParamentImage.fillMethod != Image.FillMethod.Horizontal && ParamentImage.fillMethod != Image.FillMethod.Vertical))
		{
			base.enabled = false;
			return;
		}
		bool horizonMoving = true;
		bool verticalMoving = true;
		// Horizontal runs first so the vertical step reads this frame's fill amount.
		horizonMoving = HoraizonUpdate();
		verticalMoving = VerticalUpdate();
		if (horizonMoving || verticalMoving)
		{
			myRect.anchorMin = NowPosition;
			myRect.anchorMax = NowPosition;
			myRect.anchoredPosition = new Vector2(0f, 0f);
			// Emission falls as the position moves out: base rate 50, rate 1.5 and NowPosition
			// (0.6, 0.8), magnitude 1, give 25; below 0 it is held at 0.
			float emissionRate = m_EmissionRate * (rate - NowPosition.magnitude);
			if (emissionRate < 0f)
			{
				emissionRate = 0f;
			}
			particle.PARTICLE.emissionRate = emissionRate;
		}
		else
		{
			m_End = false;
			particle.PARTICLE.Stop();
			particle.IsUse = false;
		}
	}

	private bool HoraizonUpdate()
	{
		if (MoveSpeed < 0.01f)
		{
			MoveSpeed = 0.01f;
		}
		if (NowPosition.x < MaxPosition.x)
		{
			NowPosition.x += MoveSpeed * Time.deltaTime;
			ParamentImage.fillAmount = Mathf.Clamp01(NowPosition.x);
			// Places the particle at the fill edge, scaled by over_horizon.
			particle.transform.localPosition = new Vector3(over_horizon * Mathf.Lerp(0f, MaxPosition.x, ParamentImage.fillAmount / 1f), particle.transform.localPosition.y, 0f);
			return true;
		}
		return false;
	}

	private bool VerticalUpdate()
	{
		if (NowPosition.y < MaxPosition.y)
		{
			if (NowPosition.x < MaxPosition.x)
			{
				// While x still moves, y follows the same fraction of MaxPosition.y as the fill;
				// once x is done, y keeps rising at MoveSpeed.
				NowPosition.y = Mathf.Lerp(0f, MaxPosition.y, ParamentImage.fillAmount / 1f);
			}
			else
			{
				NowPosition.y += MoveSpeed * Time.deltaTime;
			}
			return true;
		}
		return false;
	}
}
