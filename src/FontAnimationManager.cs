// アニメーション

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FontAnimationManager : MonoBehaviour
{


	[SerializeField]
	public float _anim_pace;                      // 各文字が回転する感覚時間
	[SerializeField]
	public float _anim_frame;                     // 回転にかかる時間
	[SerializeField]
	public List<Image> _img_list;                 // 子オブジェクトの数
	/// <summary>
	/// Derived in Start as 3.5 minus _anim_frame, clamped at 0, so one spin plus its pause lasts
	/// 3.5 seconds. Example: _anim_frame 0.5 gives a 3.0 second pause.
	/// </summary>
	private float m_LoopPace;                 // アニメーション毎に生じる間周期

	private bool m_Animation;                       // アニメーションフラグ

	public bool ANIM
	{
		get
		{
			return m_Animation;
		}
		set
		{
			m_Animation = value;
		}
	}

	//-------------------------------
	// Use this for initialization
	void Start()
	{
		// With no images the whole object is destroyed and neither coroutine starts.
		if (_img_list.Count <= 0)
		{
			Debug.LogError("アニメーションさせる子オブジェクトがありません");
			Destroy(this.gameObject);
			return;
		}

		// ループ間隔
		m_LoopPace = 3.5f - _anim_frame;
		if (m_LoopPace < 0)
		{
			m_LoopPace = 0;
		}
		StartCoroutine(CreateFlash());
		StartCoroutine(StartAnimation());
	}

	//-------------------------------
	// 光る演出
	// 
	//-------------------------------
	IEnumerator CreateFlash()
	{
		for (int number = 0; number < _img_list.Count; number++)
		{
			// Each image gets its gloss effect 0.2 seconds after the previous one.
			FlashButton.Create(_img_list[number].transform, FlashButton.Type.GLOSS, -1, false);
			yield return new WaitForSeconds(0.2f);
		}
	}
	//---------------------------------
	// アニメーション開始
	//---------------------------------
	IEnumerator StartAnimation()
	{
		m_Animation = true;
		// Each image starts spinning _anim_pace seconds after the previous one, so the spins
		// ripple along the list.
		for (int number = 0; number < _img_list.Count; number++)
		{
			yield return new WaitForSeconds(_anim_pace);

			StartCoroutine(Animation(_img_list[number]));
		}

	}

	//---------------------------------
	// アニメーション
	//---------------------------------
	IEnumerator Animation(Image img)
	{
	float frame = 0;
	float roat = 0;
	// Setting ANIM to false stops each image's loop only after its current spin and pause finish.
	while (m_Animation)
	{
		while (frame < _anim_frame)
		{
			frame += Time.deltaTime;

			// Clamping makes the last step land exactly on 360 degrees.
			if (frame > _anim_frame)
			{
				frame = _anim_frame;
			}
			roat = Mathf.Lerp(0, 360, frame / _anim_frame);

			// 回転
			img.GetComponent<RectTransform>().eulerAngles = new Vector3(0, roat, 0);
			yield return null;
		}
		frame = 0;

		yield return new WaitForSeconds(m_LoopPace);

	}


}

}
