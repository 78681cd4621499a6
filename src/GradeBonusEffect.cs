/*
 * Circles a UI particle effect: Start caches the ParticleSystem and RectTransform and starts
 * RotationAnim, which moves the object once per second around its parent's origin at distance
 * _radius. SetEffectEmit turns emission on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GradeBonusEffect : MonoBehaviour {

	private ParticleSystem m_System;
    private bool m_Anim;
	/// <summary>
	/// 回転の中心との距離
	/// </summary>
	//複数個出せるようにpublicにしたが、値が１のときは全てが同じ場所に起こる
	public float _radius=50f;

	private RectTransform m_Rect;

	public void SetEffectEmit(bool flag) 
	{
		// Needs Start to have cached m_System first.
		m_System.enableEmission = flag;
	}

	// Use this for initialization
	void Start () 
	{
        m_Anim = true;
        m_System = GetComponent<ParticleSystem>();
		m_Rect = GetComponent<RectTransform> ();

		StartCoroutine (RotationAnim ());
	}
    #region アニメーションテスト

    private IEnumerator RotationAnim()
    {
        float frame = 0;
        float angle = 0;
        Vector3 pos = Vector3.zero;

        while (m_Anim)
        {
            while (frame < 1)
            {
                frame += Time.deltaTime;
                // frame runs from 0 to 1 over one second, so angle sweeps 0 to 360 degrees; Lerp
                // clamps any overshoot past 1 to 360.
                angle = Mathf.Lerp(0, 360, frame / 1);
                pos = new Vector3(Mathf.Cos(Mathf.Deg2Rad * angle), Mathf.Sin(Mathf.Deg2Rad * angle), 0) * _radius;
                // Negating the offset starts the circle at (-_radius, 0) rather than (_radius, 0).
                m_Rect.localPosition = -pos;
                yield return null;
            }
            frame = 0;
        }
    }
    #endregion
}
