/*
 * Shows a character review-request popup that swings open and shut by rotating around its Y axis.
 * Awake and ShowReviewPopup both run the opening animation, which first fills in the texts and
 * character sprites. TapCloseButton runs the closing animation, which deactivates the object at
 * the end. OPEN and ANIMATION expose the flags that the animation updates.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


public class ReviewPopup : MonoBehaviour {

	//アニメーション　タイム
	private const float m_animation_frame				= 0.3f;

	private enum TEXT{
		EXPLAIN,
		SEND,
		NUM
	}

	//スプライト
	public Sprite[]		_chara_spr;

	//キャラクターImage
	public Image[] 		_chara_image;

	//テキスト
	public Text[]		_text;

	//OKButton
	public Button       _review_button;

	private bool m_OpenAnimation;
	private bool m_OpenFlag;
	private bool m_NameSet;
	
	/// <summary>
	/// Indexed in step with _chara_image, as is m_sprite_number, so both need at least as many
	/// entries as _chara_image.
	/// </summary>
	public Vector3[] m_chara_position = new Vector3[] 
	{
		new Vector3(115f, -195f, 0f), //アメリ
		new Vector3( -5f, -175f, 0f), //クゥ
		new Vector3(-130f, -185f, 0f), //ナノハ
		new Vector3( 75f, -290f, 0f), //ふみかん
		new Vector3(-67f, -290f, 0f), //ルイエル

	};

    private readonly int[] m_sprite_number = new int[]
    {
        0,
        1,
        2,
        3,
        4,
    };

    //プロパティ
    public Button REVIEW_BUTTON{
		get{ 
			return _review_button;
		}
	}

	public bool OPEN{
		get{
			return m_OpenFlag;
		}
	}

	public bool ANIMATION{
		get{
			return m_OpenAnimation;
		}
	}

	// Use this for initialization
	void Awake () {
		m_OpenFlag = false;
        m_OpenAnimation = false;

        Window(true);
    }

	public void ShowReviewPopup()
	{
		m_OpenFlag = true;

		Window (true);
	}

	void Window(bool show)
	{
		m_OpenAnimation = true;
        StartCoroutine(WindowAnimation(show));
	}

	/// <summary>
	/// Moves the Y angle from its current value to 0 (show) or 90 (hide) over 0.3 s. The elapsed
	/// time is clamped, so the last frame lands exactly on the target; hiding from 0 gives 45 at
	/// 0.15 s. Hiding also clears m_OpenFlag and deactivates the object.
	/// </summary>
	IEnumerator WindowAnimation(bool show)
	{
		float frame = 0f;
		float roat = transform.eulerAngles.y;
		float start = roat;
		float end=0f;
        
        if (show){
            SetInfo();
        }

        if (!show)
        {
			end = 90f;
		}

		while( frame < m_animation_frame ){
	
			frame += Time.deltaTime;

			if( frame > m_animation_frame ){
				frame = m_animation_frame;
			}

			//start から end まで frame / m_animation_frame　に応じて変化
			roat = Mathf.Lerp(start, end, frame / m_animation_frame);
			transform.localEulerAngles = new Vector3(0f,roat,0f);

			yield return null;
		}

		if (!show) {
			m_OpenFlag = false;
			gameObject.SetActive (false);
		}
		m_OpenAnimation = false;
	}

	void SetInfo()
	{
		//キャラ画像 
		SetText();
		SetCharacterImage();
	}

	void SetText()
	{		
		_text[(int)TEXT.EXPLAIN].text = "お願いしたいことがあるんだ。\n★５レビューを書いて欲しい。\nずっとお前と恋愛ができるように……\nこれからももっと、期待していて欲しいな。";
		_text[(int)TEXT.SEND].text    = "レビューを書く";
	}

	void SetCharacterImage()
	{
		for (int i = 0; i < _chara_image.Length; i++) 
		{
			if (_chara_image[i] == null) 
			{
				continue;
			}

            if (_chara_spr[m_sprite_number[i]] != null)
            {
                _chara_image[i].sprite = _chara_spr[m_sprite_number[i]];
            }

            _chara_image[i].transform.localPosition = m_chara_position[i];

			// The index suffix is added only on the first fill, so reopening the popup does not
			// keep lengthening the names.
			if (!m_NameSet)
			{
				_chara_image[i].gameObject.name += i.ToString();
			}
		}
		m_NameSet = true;
	}
	
	public void TapCloseButton()
	{
        // Taps are ignored when more than one touch is down or while a swing is running, so a
        // close cannot start over an opening animation.
        if (Input.touchCount > 1)
        {
            return;
        }

        if (m_OpenAnimation) 
		{
			return;
		}

        Window(false);
	}
}
