/*
 * Stretches a particle effect into a line between two objects. SetShape stores the two endpoints,
 * a vertical offset and a colour, and places the effect once. Update re-places it each frame once
 * m_Timer reports its end. PositionUpdate moves the effect to the midpoint, turns it about Z
 * toward the end, and sets its Y scale from the distance. StopEffect halts emission and freezes
 * placement, and ACTIVE turns false once no particles remain.
 */
using UnityEngine;

public class line_light : Core.Base.CachedMonoBehaviour {
	//生存時間
	private Timer			m_Timer;

	// 参照オブジェクト
	private GameObject		m_StartObject;
	private GameObject		m_EndObject;

	//高さの調整
	private float			m_OffsetY;

	//毎フレーム更新フラグ
	private bool			m_PosUpdateFlag;
	private bool			m_StopFlag;

	//エフェクトの管理用フラグ（ACTIVE==falseが消しても良いタイミング）
	private bool			m_Active;

	private ParticleSystem	m_System;

	public bool ACTIVE {
		get{ return m_Active; }
	}

	public bool STOP {
		get{ return m_StopFlag; }
	}

	//----------------------------------------------------------------------
	// 演出を停止させる（生存時間をキャンセルして剰りの寿命で死んで下さいと言う事）
	//----------------------------------------------------------------------
	public void StopEffect() {
		// After the effect is already inactive, a stop has nothing to do.
		if( !m_Active ) return;

		m_PosUpdateFlag	= false;
		m_StopFlag		= true;
		m_System.Stop();
	}

	//----------------------------------------------------------------------
	// どこからどこに伸びる演出かを決める
	// _start,_end は、毎フレーム位置を追従させる
	//----------------------------------------------------------------------
	public void SetShape( GameObject _start, GameObject _end, float offset_y, Color color ) {
		m_StartObject	= _start;
		m_EndObject		= _end;
		m_OffsetY		= offset_y;
		m_System.startColor = color;

		//初回時の位置セット
		PositionUpdate();
	}

	// ベクトル方向を計算する
	private float MathVecAngle( Vector2 start, Vector2 end ) {
		Vector2 vec = end - start;
		// The direction in degrees plus 90; an end directly to the right of the start gives 0 + 90
		// = 90.
		float sita = Mathf.Atan2 (vec.y, vec.x);
		sita *= Mathf.Rad2Deg;
		sita += 90;
		return( sita );
	}
	
	private float MathVecAngle( Vector3 start, Vector3 end ) {
		Vector3 vec = end - start;
		float sita = Mathf.Atan2 (vec.y, vec.x);
		sita *= Mathf.Rad2Deg;
		sita += 90;
		return( sita );
	}

	void Awake () {
		m_Active		= true;
		m_PosUpdateFlag	= true;
		m_StopFlag		= false;
		m_Timer			= new Timer(0.1f);
		m_System = GetComponent<ParticleSystem>();
	}

	//----------------------------------------------------------------------
	// 開始
	//----------------------------------------------------------------------
	void Update () {
		if( !m_Active ) return;

		m_Timer.Update(Time.deltaTime);
		// Nothing happens until the timer ends; after that, placement and the particle count are
		// checked each frame.
		if( m_Timer.IsEnd() ) {
			//毎フレーム、位置情報を更新する
			PositionUpdate();

			// パーティクル個数が０個になったら非アクティブへ移行
			if( m_System.particleCount <= 0 ) {
				// Once emission has stopped and the last particle is gone, the owner may remove
				// the effect.
				m_Active = false;
			}
		}
	}

	//----------------------------------------------------------------------
	// 初回時の位置セット
	//----------------------------------------------------------------------
	private void PositionUpdate() {
		if( !m_PosUpdateFlag ) return;

		//オブジェクトの中央に座標を合わせた座標に直す
		Vector3 start = m_StartObject.transform.localPosition;
		// The start point's z is fixed at -5, while the end keeps its own z.
		Vector3 tmp_start = new Vector3( start.x, m_StartObject.transform.localPosition.y + m_OffsetY, -5f );

		Vector3 end = m_EndObject.transform.localPosition;
		Vector3 tmp_end = new Vector3( end.x, m_EndObject.transform.localPosition.y + m_OffsetY, end.z );

		//エフェクトを現在の座標に設定する（始点と終点の距離を出して、その半分の位置を座標にセットする）
		Vector2 vec_pos = new Vector2(tmp_end.x, tmp_end.y) - new Vector2( tmp_start.x, tmp_start.y );

		//幅は決定しておく
		{
			Vector3 scale	= this.transform.localScale;
			scale.x			= 0.1f;
			// Y scale is twice the 2D distance: endpoints 3 apart give 6, while the width stays
			// 0.1.
			scale.y			= vec_pos.magnitude * 2;
			this.transform.localScale = scale;
		}

		//まず始点と終点の角度情報からZ軸の回転情報をセットする
		this.transform.eulerAngles = new Vector3( 0, 0, MathVecAngle( tmp_start, tmp_end ) );

		//次に始点と終点の中間座標を算出し、座標を決める
		{
			// Start (0,0) and end (4,2) place the effect at (2,1).
			Vector3 posae	= (tmp_end - tmp_start) * 0.5f + tmp_start;
			this.transform.localPosition = posae;
		}
	}
}
