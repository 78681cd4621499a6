// アニメーション

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameResultFever : MonoBehaviour
{
	private enum NUMBER{
		ZERO,
		ONE,
		TWO,
		THREE,
		FOUR,
		FIVE,
		SIZ,
		SEVEN,
		EIGHT,
		NINE,
		PLUS,
		PERSENT,
		NUM,
	};

	private enum PARENT{
		FONT,
		NUMBER,
		NUM,
	};


	[SerializeField]
	public List<Sprite> _num_spr_list;            //数字の画像リスト
	[SerializeField]
	public List<Image> _font_img_list;            // フォント画像リスト

	[SerializeField]
	public float _anim_pace;                      // 各文字が回転する感覚時間
	[SerializeField]
	public float _anim_frame;                     // 回転にかかる時間
	[SerializeField]
	public GameObject[] _parent_obj;                     // 子オブジェクトの数

	[SerializeField]
	public bool TestFlg;

	/// <summary>
	/// Holds the running total of finished spins over all font images; EndObject compares it with
	/// the image count.
	/// </summary>
	private int m_EndAnimNum;                   // アニメーション終了フラグ
	private float m_FadeFrame;                  // フェード時間
	/// <summary>
	/// Set in Start to 3.5 minus _anim_frame and clamped at 0. Example: _anim_frame 1.0 gives a 2.5
	/// second pause between spins.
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
		// Only _font_img_list is checked; with no font images the object destroys itself before
		// any coroutine starts.
		if (_font_img_list.Count <= 0)
		{
			Debug.LogError("アニメーションさせる子オブジェクトがありません");
			Destroy(this.gameObject);
			return;
		}
		m_Animation = false;

		// ループ間隔
		m_LoopPace = 3.5f - _anim_frame;
		m_FadeFrame = 0.2f;
		if (m_LoopPace < 0)
		{
			m_LoopPace = 0;
		}

		// 初期化
		for (int number = 0; number < _font_img_list.Count; number++)
		{
			// Images start transparent and are faded in one by one by StartAnimation.
			_font_img_list[number].color = new Color(1, 1, 1, 0);        // 初期化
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
		for (int number = 0; number < _font_img_list.Count; number++)
		{
			FlashButton Btn =FlashButton.Create(_font_img_list[number].transform, FlashButton.Type.GLOSS, -1, false);
			// When TestFlg is set, each created flash is reconfigured through ReSetGLOSSAct with
			// the fixed values shown.
			if (TestFlg) {
				Btn.ReSetGLOSSAct(2.5f,0.1f,0.1f);
			}
			// The flashes are staggered by 0.2 seconds per image.
			yield return new WaitForSeconds(0.2f);
		}
	}
	//---------------------------------
	// アニメーション開始
	//---------------------------------
	IEnumerator StartAnimation()
	{
		m_Animation = true;
		for (int number = 0; number < _font_img_list.Count; number++)
		{
			// The first image also waits _anim_pace, so nothing shows until that delay passes.
			yield return new WaitForSeconds(_anim_pace);

			StartCoroutine(FadeAnimation(_font_img_list[number]));     // フェード
			StartCoroutine(Animation(_font_img_list[number]));						// 回転
		}

	}

	//-------------------------------
	// 画像を表示
	// 
	//-------------------------------
	IEnumerator FadeAnimation(Image img)
	{
		float frame = 0.0f;
		float alpha = img.color.a;

		while (frame < m_FadeFrame)
		{
			frame += Time.deltaTime;

			if (frame > m_FadeFrame)
			{
				frame = m_FadeFrame;
			}
			// Alpha goes from 0 to 1 over 0.2 seconds, and the clamp above makes the final step
			// reach exactly 1.
			alpha = Mathf.Lerp(0, 1, frame / m_FadeFrame);
			img.color = new Color(1, 1, 1, alpha);      // αフェードアウト

			yield return null;
		}
	}

	//---------------------------------
	// アニメーション
	//---------------------------------
	IEnumerator Animation(Image img)
	{
		float frame = 0;
		float roat = 0;

		// The loop checks ANIM only between cycles, so clearing it ends each image after its
		// current spin and pause.
		while (m_Animation)
		{
			while (frame < _anim_frame)
			{
				frame += Time.deltaTime;

				if (frame > _anim_frame)
				{
					frame = _anim_frame;
				}
				roat = Mathf.Lerp(0, 360, frame / _anim_frame);
				// 回転
				img.GetComponent<RectTransform>().eulerAngles = new Vector3(0, roat, 0);
				yield return null;
			}
			// This is one shared count for all images, not one per image.
			m_EndAnimNum++; // カウント

			frame = 0;

			yield return new WaitForSeconds(m_LoopPace);

		}

	}

	//---------------------------------
	// オブジェクト削除
	//---------------------------------
	public void DestroyObj()
	{
		StartCoroutine(EndObject());
	}
	IEnumerator EndObject()
	{
		// アニメーションの終了を確認
		while (m_EndAnimNum < _font_img_list.Count)
		{
			yield return null;
		}

		// The spins go on during this pause because m_Animation is left true.
		yield return new WaitForSeconds(0.8f);

		// アニメーション終了
		int number = 0;
		float fade = 0.4f;
		while (number < _font_img_list.Count)
		{
				// Every image fades out at the same time over 0.4 seconds.
				StartCoroutine(FadeOutAnimation(_font_img_list[number], fade));
				number++;
		}
		yield return new WaitForSeconds(fade);

		// Destroying the object also ends every coroutine it still runs.
		Destroy(this.gameObject);
	}

	//-------------------------------
	// 画像FadeOut
	// 
	//-------------------------------
	IEnumerator FadeOutAnimation(Image img, float fade_frame)
	{
		float frame = 0.0f;
		float alpha = img.color.a;

		while (frame < fade_frame)
		{
			frame += Time.deltaTime;

			if (frame > fade_frame)
			{
				frame = fade_frame;
			}
			// The fade always runs from 1 to 0, whatever the image's current alpha.
			alpha = Mathf.Lerp(1, 0, frame / fade_frame);
			img.color = new Color(1, 1, 1, alpha);      // αフェードアウト

			yield return null;
		}
	}

}
