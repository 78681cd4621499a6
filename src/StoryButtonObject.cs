/*
 * Drives one story panel button that has an "obtained" image layer and a "not obtained" layer, and
 * can play an acquisition animation that switches from one layer to the other. SetParam fills in
 * the sprites, episode id and obtained flag. SetNonHaveParam then acts on that flag: it either
 * destroys the not-obtained layer, or hides the obtained layer and caches the particle system.
 * StartAnimation runs GetAnimation, which starts the rotation, crossfade and light-sweep
 * coroutines together, waits for the particles to die out, and then destroys the not-obtained
 * layer. CreateLastPanel turns the object into an inert final panel, and PushIcon forwards taps to
 * the side-story manager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Core;

public class StoryButtonObject : MonoBehaviour {
	private enum HAVE_STATE{
		HAVE,
		NOT,
		NUM
	};
	/// <summary>
	/// Indexes both _have_panel and _non_have_panel; loops run to (int)PANEL.NUM, so each array
	/// needs at least three entries in this order.
	/// </summary>
	private enum PANEL{
		PANEL,
		MARK,
		DAIA,
		NUM
	};

	const float m_max_size = 1.2f;		// 拡大サイズ
	const float m_min_size = 0.4f;		// 縮小サイズ
	const float m_time_scale = 0.8f;	// アニメが切り替わるまでのスピード

	/// <summary>
	/// Length in seconds of the rotation and the crossfades, and of the fixed wait in GetAnimation.
	/// </summary>
	const float m_roat_anim_frame = 0.8f;
	const float m_button_anim_frame = 0.17f;

	public Text _name_text;				// 名前表示用
	public Button _button;				// ボタン
	public Image[] _have_panel;			// 獲得した場合
	public Image[] _non_have_panel;		// 通常時パネル
	public GameObject _effect;			// エフェクトプレハブ
	public GameObject _cover;			// 獲得前カバー
	public GameObject _daia_light;		// 先バナー

	public float _effect_width;		// エフェクトの横幅最大値
	public float _effect_frame;		// エフェクトの切り替わる時間
	public float _start_effect_x;	// 切り替わりの初速度
	public float _add_effect_x;		// 切り替わりの速度の加速度
	public float _emission_rate;	// 出る粒子の数
	public Vector2 _effect_rise;	// エフェクトの左右の上がる値
	private SideStampManager _manager;	// サイドストーリーのアルバム管理用

	private ParticleSystem m_Particle;
	private int	m_EpisodeID;		// エピソードのID

	/// <summary>
	/// Set by CreateLastPanel so that ChangeTouchState leaves the disabled button alone.
	/// </summary>
	private bool m_Dummy;			// ダミー判定　A B じゃないときのigai用
	/// <summary>
	/// While true, PushIcon ignores taps; ChangeTouchState clears it and CreateLastPanel sets it.
	/// </summary>
	private bool m_TouchFlag;		// タッチ判定用
	private bool m_HaveFlag;		// 獲得フラグ
	/// <summary>
	/// True while GetAnimation runs; StartAnimation will not start a second run meanwhile.
	/// </summary>
	private bool m_Animation;		// アニメフラグ

	// プロパティ
	public bool ANIMATION { get { return m_Animation; } }
	public bool TOUCH		  // タッチ判定
	{
		get{ return m_TouchFlag;			}
		set{ m_TouchFlag = value;	}
	}
	public int EPISODE_ID {	get{ return m_EpisodeID; } }	// エピソードのID

	public bool HAVE { get { return m_HaveFlag; } }

	// Use this for initialization
	void Awake () {
		m_Animation = false;
		// The effect stays hidden until RoatAnimation and LightMove activate it.
		_effect.SetActive( false );
		m_Particle = null;
	}

	// ボタンパネルのOFFとON設定
	public void ChangeTouchState( bool touch )
	{
		if( _button == null )
			return;
		if( m_Dummy )
			return;

		// Both branches clear TOUCH, so re-enabling the button also lifts any earlier tap block.
		if( touch )
		{
			_button.enabled = true;
			m_TouchFlag = false;
		}
		else
		{
			_button.enabled = false;
			m_TouchFlag = false;
		}
	}

	/**
	*	位置と画像を設定
	*/
	public void SetParam( int list_num, Sprite spr,Sprite mark,Sprite daia_spr, int episode_id,string title,bool have,SideStampManager stamp )
	{
		// 自分の名前をlist番号にしておく
		this.gameObject.name = "Story_Panel_"+list_num.ToString();
		_have_panel[(int)PANEL.PANEL].sprite = spr;
		m_EpisodeID = episode_id;
		_have_panel[(int)PANEL.MARK].sprite = mark;
		_have_panel[(int)PANEL.DAIA].sprite = daia_spr;
		_name_text.text = title;
		// TOUCH and m_Dummy are reset here so a reused object does not keep the last-panel or
		// blocked state.
		m_HaveFlag = have;
		m_TouchFlag = false;
		m_Dummy = false;
		_manager = stamp;
	}

	/// <summary>
	/// Must run after SetParam, because it branches on the obtained flag that SetParam stores.
	/// </summary>
	public void SetNonHaveParam( Sprite mark )
	{
		if( m_HaveFlag )
			ReleaseObject( true );
		else{
			// 透明色設定
			for( int i = 0;i < (int)PANEL.NUM;++i )
			{
				// The obtained images start transparent and disabled; StartAnimation enables them
				// and AlphaUpdate fades them in from this alpha.
				_have_panel[i].color = common.Value.clear_color;
				_have_panel[i].enabled = false;
			}

			// Only this branch sets m_Particle, which LightMove and GetAnimation read, so
			// StartAnimation depends on it having run.
			m_Particle = _effect.GetComponent<ParticleSystem>();
			_non_have_panel[(int)PANEL.MARK].sprite = mark;
		}
	}

	// 最後のパネル生成用
	public void CreateLastPanel( Sprite spr )
	{
		// Only the obtained base image survives; TOUCH true blocks PushIcon and m_Dummy makes
		// ChangeTouchState a no-op.
		_have_panel[(int)PANEL.PANEL].sprite = spr;
		_button.enabled = false;
		m_TouchFlag = true;
		this.gameObject.name = "Last_Panel";		// 名前設定
		// 死ぬ死ぬ
		for( int i=0;i<(int)PANEL.NUM;++i )
			GameObject.Destroy( _non_have_panel[i].gameObject );
		GameObject.Destroy( _have_panel[(int)PANEL.MARK].gameObject );
		GameObject.Destroy( _have_panel[(int)PANEL.DAIA].gameObject );
		GameObject.Destroy( _cover );
		GameObject.Destroy( _name_text.gameObject );
		if( _effect.gameObject != null )
			GameObject.Destroy( _effect.gameObject );
		GameObject.Destroy( _daia_light );
		m_Dummy = true;
	}

	void ReleaseObject( bool have )
	{
		if( have )
		{
			for( int i=0;i<(int)PANEL.NUM;++i ){
				// The null check skips entries that are already gone, so a second release does not
				// touch them.
				if( _non_have_panel[i] != null )
					Destroy( _non_have_panel[i].gameObject );
			}
				
			if( _effect != null )
				Destroy( _effect.gameObject );
		}
	}

	public void StartAnimation()
	{
		if( m_Animation )		// アニメ中かNonだったら強制終了
			return;
		// A panel that is already obtained never replays the animation.
		if( m_HaveFlag )		// 透過を終わらせる
			return;

		// The flag is set before the animation, so HAVE reads true at once.
		m_HaveFlag = true;
		m_Animation = true;		// アニメ中に変更

		for(int i = 0;i < (int)PANEL.NUM;++i )
			_have_panel[i].enabled = true;

		StartCoroutine( GetAnimation() );
	}

	/// <summary>
	/// The light sweep gets m_roat_anim_frame * _effect_frame as its length, e.g. 0.8 * 1.5 = 1.2,
	/// measured on LightMove's accelerated clock.
	/// </summary>
	IEnumerator GetAnimation()
	{
		bool end = false;		// アニメが終了しているか

		StartCoroutine( RoatAnimation() );
		StartCoroutine( LightMove( m_roat_anim_frame * _effect_frame ) );

		// 0.8f秒待つ
		yield return new WaitForSeconds( m_roat_anim_frame );

		// After the fixed 0.8 s wait, the loop below waits only until the particle count reaches
		// zero, which needs LightMove to have stopped emission.
		end = true;

		// 終了フラグ待機
		while( m_Particle.particleCount > 0 || !end )
		{
			yield return null;
		}
		// Release is delayed until the particles are gone, so the effect object is not destroyed
		// mid-sweep.
		ReleaseObject( true );
		m_Animation = false;
	}

	/**
	*	光の演出コルーチン
	*/
	IEnumerator LightMove( float anim_frame )
	{
		_effect.gameObject.SetActive( true );
		m_Particle.emissionRate = _emission_rate;
		Vector2 p_size = _have_panel[(int)PANEL.DAIA].GetComponent<RectTransform>().sizeDelta;

		// frame drives the vertical move and grows by deltaTime * x, where x rises by
		// _add_effect_x every frame; speed_frame drives the horizontal move in real time. The loop
		// ends when frame reaches anim_frame, so the horizontal sweep can stop short of its end.
		float frame = 0,speed_frame = 0;
		float x = _start_effect_x;

		while( frame < anim_frame )
		{
			frame += Time.deltaTime * x;
			speed_frame += Time.deltaTime;
			x += _add_effect_x;

			// 指定した時間
			if( frame > anim_frame )
				frame = anim_frame;
			if( speed_frame > anim_frame )
				speed_frame = anim_frame;

			// The offset is relative to the DAIA image; x goes from -p_size.x*_effect_width to
			// +p_size.x*_effect_width, and y goes from -p_size.y*_effect_rise.x to
			// p_size.y*_effect_rise.y.
			_effect.transform.localPosition = _have_panel[(int)PANEL.DAIA].transform.localPosition
				+ new Vector3( Mathf.Lerp( -p_size.x * _effect_width,p_size.x * _effect_width, speed_frame/anim_frame ),
				               Mathf.Lerp( -p_size.y * _effect_rise.x, p_size.y * _effect_rise.y,frame/anim_frame ),
				                0.0f
				                );
			yield return null;
		}
		// Stopping emission lets the existing particles expire, which ends GetAnimation's wait
		// loop.
		m_Particle.Stop();
	}

	/**
	*	回転アニメーションのコルーチン
	*/
	IEnumerator RoatAnimation()
	{
		_effect.gameObject.SetActive( true );
		float frame = 0;
		// All six images turn from the not-obtained DAIA angle to 360; from a start of 0, they
		// reach 180 degrees at 0.4 s.
		float roat = _non_have_panel[(int)PANEL.DAIA].transform.localEulerAngles.y;
		float start = roat;

		// 画像の切り替わり
		StartCoroutine( AlphaUpdate( _have_panel[(int)PANEL.DAIA],_non_have_panel[(int)PANEL.DAIA],m_roat_anim_frame ) );
		StartCoroutine( AlphaUpdate( _have_panel[(int)PANEL.PANEL],_non_have_panel[(int)PANEL.PANEL],m_roat_anim_frame ) );
		StartCoroutine( AlphaUpdate( _have_panel[(int)PANEL.MARK],_non_have_panel[(int)PANEL.MARK],m_roat_anim_frame ) );

		while( frame < m_roat_anim_frame )
		{
			frame += Time.deltaTime;
			// 指定時間を超えたら
			if( frame > m_roat_anim_frame )
				frame = m_roat_anim_frame;

			roat = Mathf.Lerp( start, 360, frame/m_roat_anim_frame );
			_have_panel[(int)PANEL.DAIA].transform.localEulerAngles = new Vector3(0,roat,0);
			_non_have_panel[(int)PANEL.DAIA].transform.localEulerAngles = new Vector3(0,roat,0);
			_have_panel[(int)PANEL.PANEL].transform.localEulerAngles = new Vector3(0,roat,0);
			_non_have_panel[(int)PANEL.PANEL].transform.localEulerAngles = new Vector3(0,roat,0);
			_have_panel[(int)PANEL.MARK].transform.localEulerAngles = new Vector3(0,roat,0);
			_non_have_panel[(int)PANEL.MARK].transform.localEulerAngles = new Vector3(0,roat,0);
			yield return null;
		}
	}

	/**
	*	指定した時間が経過したらエフェクト止める
	*/
	IEnumerator StopParticle( float stop_frame )
	{
		// Waits stop_frame seconds, then halts emission on the cached particle system.
		yield return new WaitForSeconds( stop_frame );
		m_Particle.Stop();
	}

	/*
	*	màu sắc của pane mark theo thời gian
	*/
	IEnumerator AlphaUpdate( Image main, Image sub, float alpha_frame )
	{
		// main fades linearly to alpha 1 and sub to 0, each from its current alpha. The clamp
		// makes the final step land exactly on those values. Example: with alpha_frame 0.8 and
		// main starting at 0, main is 0.25 at 0.2 s.
		float frame = 0;
		float[] alpha = new float[2];
		float[] a_start = new float[2];
		float[] end = new float[]{ 1,0 };

		alpha[0] = main.color.a;		alpha[1] = sub.color.a;
		a_start[0] = alpha[0];				a_start[1] = alpha[1];

		while( frame < alpha_frame )
		{
			frame += Time.deltaTime;

			if( frame > alpha_frame )
				frame = alpha_frame;

			Color c = main.color;
			alpha[0] = Mathf.Lerp( a_start[0],end[0], frame/alpha_frame );		c.a = alpha[0];		main.color = c;
			c = sub.color;
			alpha[1] = Mathf.Lerp( a_start[1],end[1], frame/alpha_frame );		c.a = alpha[1];		sub.color = c;
			yield return null;
		}
	}

	/**
	* アイコンを押したとき
	*/
	public void PushIcon()
	{
		Core.Sound.SoundManager sound_manager = Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance;
		// The sound plays before the checks, so blocked and multi-finger presses still click.
		sound_manager.sePlay(SEID.BUTTON_OK, false, 0, 1f);
		
		// すでに押されていたら以下の処理ができないようにする
		if( TOUCH ) 
			return;			// 次以下の処理をしないようにする

		// Taps are ignored while more than one finger touches the screen.
		if( Input.touchCount > 1 )
			return;

		_manager.OpenPopup( m_HaveFlag,m_EpisodeID );
	}
}
