/*
 * Shows a timed fever banner on the event my page. Create must run first: it resets the position,
 * the balloon scale and the text, then starts the countdown and the slide-in side by side. The
 * character moves between the two positions in _character_move_pos, and then the balloon grows.
 * When the countdown reaches zero, the balloon shrinks while the character moves back.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Base;

public class EventMyPageFever : MonoBehaviour {

	enum SIZE {
		MAX,
		MIN,
		NUM
	}
	
	const float m_ScaleFrame = 0.3f;

	public Sprite[] _character_spr;
	public Image _character_img;
	/// <summary>
	/// キャラクター移動位置 
	/// </summary>
	public Vector3[] _character_move_pos = new Vector3[] {
		new Vector3( 430.0f, -190.0f, 0.0f ),
		new Vector3( 20.0f, -20.0f, 0.0f ),
	};
	/// <summary>
	/// 移動時間
	/// </summary>
	public float _move_frame = 0.7f;
	/// <summary>
	/// 吹き出し
	/// </summary>
	public Image _balloom_img;
	/// <summary>
	/// テキスト
	/// </summary>
	public Text _faver_text;

	private readonly float[] m_max_min_size = new float[]{ 1.0f, 0.0f };
	private string m_FeverText;
	private int m_FeverBonus;

	public void Create( TimeSpan les_time, string text, int bonus ) {
		// Integer division drops the remainder, so a bonus of 250 shows as 2; negative values are
		// clamped to 0.
		m_FeverBonus = bonus / 100;
		if( m_FeverBonus < 0 ) {
			m_FeverBonus = 0;
		}

		CEvent cEvent = new CEvent();
		cEvent.GetEventMainCharacter( this, CachedMonoSingleton<EventManager>.instance.NowEntryEvent, ( CIUserCharacterEvent res ) => {
			if( res != null ) {
				// Character ids count from 1, so id 1 picks the first sprite.
				_character_img.sprite = _character_spr[ res.character_id - 1 ];
			}
			else {
				Debug.LogError( "ユーザー情報がありません" );
			}
		} );
		_faver_text.text = string.Empty;
		m_FeverText = text;
		_balloom_img.rectTransform.localScale = Vector3.zero;
		GetComponent<RectTransform>().localPosition = _character_move_pos[ 0 ];

		StartCoroutine( TimerUpdate( les_time ) );
		StartCoroutine( InAnimation() );
	}

	IEnumerator InAnimation() {
		Vector2 to = _character_move_pos[ 1 ];
		iTweenCommon.MoveTo( GetComponent<RectTransform>(), to, _move_frame, iTween.EaseType.easeInOutQuad, true );
		yield return new WaitForSeconds( _move_frame );
		StartCoroutine( Scaling( true ) );
	}

	IEnumerator TimerUpdate( TimeSpan les_time ) {
		double les = les_time.TotalSeconds;
		while( les > 0.0 ) {
			// Counts down by frame time and clamps at zero, so the last text shows 00:00:00 before
			// the exit animation starts.
			les -= Time.deltaTime;
			if( les < 0.0 ) {
				les = 0.0;
			}
			SetTimeText( les );
			yield return null;
		}
		StartCoroutine( OutAnimation() );
	}

	double GetLasTime() {
		return 8.0;
	}
	
	void SetTimeText( double time ) {
		TimeSpan span = TimeSpan.FromSeconds( time );
		// m_FeverText receives the bonus as {0} and the time as {1}; 3725 seconds gives 01:02:05.
		_faver_text.text = string.Format( m_FeverText, m_FeverBonus, string.Format( "{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds ) );
	}

	IEnumerator OutAnimation() {
		StartCoroutine( Scaling( false ) );
		Vector2 to = _character_move_pos[ 0 ];
		iTweenCommon.MoveTo( GetComponent<RectTransform>(), to, _move_frame, iTween.EaseType.easeInOutQuad, true );
		yield return new WaitForSeconds( _move_frame );
	}

	IEnumerator Scaling( bool flag ) {
		float frame = 0f;
		float scale = _balloom_img.rectTransform.localScale.x;
		while( frame < m_ScaleFrame ) {
			frame += Time.deltaTime;
			if( flag ) {
				// Lerp clamps its factor to 1, so the frame that passes m_ScaleFrame lands exactly
				// on full or hidden scale; 0.15 s into a scale-in the balloon is at 0.5.
				scale = Mathf.Lerp( m_max_min_size[ 1 ], m_max_min_size[ 0 ], frame / m_ScaleFrame );
			}
			else {
				scale = Mathf.Lerp( m_max_min_size[ 0 ], m_max_min_size[ 1 ], frame / m_ScaleFrame );
			}
			_balloom_img.rectTransform.localScale = new Vector3( scale, scale, 0f );
			yield return null;
		}
	}
}
